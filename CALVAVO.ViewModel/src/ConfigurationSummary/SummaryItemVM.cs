/*
 * Builds the summary table for a single non-block element: a bold element-type header row, then
 * the element's summary properties. Safety inputs also get two extra rows listing the outputs and
 * safety outputs they affect. Status outputs are kept in their own field and refreshed only on
 * Updated, while other elements are refreshed on both Updated and PropertyChanged. Each
 * notification rebuilds the whole table. A block passed in is stored nowhere and gets no
 * subscription or rows. Icon and circuit properties come from the stored element and from whether
 * the item belongs to the confirm dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.InputTracking;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
    public class SummaryItemVM : SummaryItemBase
    {
        /// <summary>
        /// At most one of _element and _status_element is ever set: status outputs use
        /// _status_element, blocks use neither, and all other elements use this field.
        /// </summary>
        private readonly CALVAVO.Model.Element.Base _element;
        private readonly CALVAVO.Model.Element.Base _status_element;
        /// <summary>
        /// The four affected-output fields are created only for safety inputs and stay null
        /// otherwise; Refresh reads them only in that case.
        /// </summary>
        private readonly TextVM _safetyOutputsAffectedLabel;
        private readonly CALVAVO.ViewModel.Text.AffectedSafetyOutputsListVM _safetyOutputsAffectedValue;
        private readonly TextVM _outputsAffectedLabel;
        private readonly DirectConnectionsListVM _outputsAffectedValue;
        private readonly bool _isConfirmDialog;
        private readonly CALVAVO.Model.ElementType _elementType;
        private readonly TableVM _table = new TableVM();
        /// <summary>
        /// element must not be null, because its Type is read before any check.
        /// </summary>
        public SummaryItemVM(CALVAVO.Model.Element.Base element, bool isConfirmDialog)
        {
            this._isConfirmDialog = isConfirmDialog;
            this._elementType = element.Type;
            if (element is CALVAVO.Model.Element.SafetyInput)
            {
                this._safetyOutputsAffectedLabel = CALVAVO.ViewModel.Text.TextVM.FromTextKey(CALVAVO.Language.TextKey.SafetyOutputsAffected);
                this._safetyOutputsAffectedValue = new CALVAVO.ViewModel.Text.AffectedSafetyOutputsListVM(element);
                this._outputsAffectedLabel = CALVAVO.ViewModel.Text.TextVM.FromTextKey(CALVAVO.Language.TextKey.OutputsAffected);
                this._outputsAffectedValue = new CALVAVO.ViewModel.Text.DirectConnectionsListVM(element);
            }
            if (element is CALVAVO.Model.Element.StatusOutput)
            {
                this._status_element = element;
                // Status outputs subscribe only to Updated, not to PropertyChanged.
                CALVAVO.Model.Element.Base.UpdatedEventInfo.WeakSubscribe(this._status_element, this, (t, s, e) => t.element_Updated(s, e));
                this.Refresh();
            }
            else
            {
                // A block returns before any subscription or Refresh, leaving the table empty and
                // _element null.
                if (element is CALVAVO.Model.Element.Block)
                    return;
                this._element = element;
                CALVAVO.Model.Element.Base.UpdatedEventInfo.WeakSubscribe(this._element, this, (t, s, e) => t.element_Updated(s, e));
                // Both Updated and PropertyChanged lead to the same full rebuild.
                element.PropertyChangedWeakSubscribe(this, (t, s, e) => t.element_Updated(s, e));
                this.Refresh();
            }
        }

        public override bool ShowIcon
        {
            get
            {
                // Requires the confirm dialog and a stored safety input or block; for status
                // outputs _element is null, so the result is false.
                if (this._isConfirmDialog && (this._element is CALVAVO.Model.Element.SafetyInput || this._element is CALVAVO.Model.Element.Block))
                    return true;
                return false;
            }
        }

        public override bool ShowIconCircuit
        {
            get
            {
                // A confirm-dialog safety input that implements IPhysicalElement gets the circuit
                // icon, and that in turn rules out the element icon below.
                if (this.ShowIcon && this._element is IPhysicalElement)
                    return true;
                return false;
            }
        }

        public override bool ShowIconElement
        {
            get
            {
                if (this.ShowIcon && !this.ShowIconCircuit && this._element is CALVAVO.Model.Element.Block)
                    return true;
                return false;
            }
        }

        public override CALVAVO.Model.ElementType ElementType
        {
            get
            {
                return this._elementType;
            }
        }

        public override CircuitType? CircuitType
        {
            get
            {
                // The type comes from the element's Circuit property value; status outputs and
                // non-physical elements give null.
                if (this._element != null && this._element is IPhysicalElement)
                    return new CALVAVO.Model.CircuitType?(this._element.Properties.Circuit.CircuitValue.Type);
                return new CALVAVO.Model.CircuitType?();
            }
        }

        private void element_Updated(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void Refresh()
        {
            if (this._element != null)
            {
                // OutputNodePrimary properties are dropped before the KVP helper picks the summary
                // rows.
                List<KVPInfo> list = KVPInfo.FromProperties(this._element.Properties.Where<CALVAVO.Model.Property.Base>(p => !(p is OutputNodePrimary)), KVPInfo.KVPLocation.Summary).ToList<KVPInfo>();
                KeyTextVM name = new KeyTextVM(CALVAVO.Language.TextKey.SummaryBaseElement);
                TextVM elementType = CALVAVO.ViewModel.Text.TextVM.FromElementType(this._element.Type);
                this._table.Clear();
                this._table.AddKVP(ColonKVP(new KVPInfo(name, elementType, null)), new FontWeight?(FontWeights.Bold));
                foreach (KVPInfo kvpInfo in list)
                    this._table.AddKVP(ColonKVP(kvpInfo));
                // Outputs affected is added before safety outputs affected; both value objects
                // were built in the constructor, so every rebuild reuses the same instances.
                if (this._element is CALVAVO.Model.Element.SafetyInput)
                {
                    this._table.AddNameValue(ColonText(this._outputsAffectedLabel), this._outputsAffectedValue);
                    this._table.AddNameValue(ColonText(this._safetyOutputsAffectedLabel), this._safetyOutputsAffectedValue);
                }
            }
            // Only one branch does work, because the constructor never sets both fields; the
            // status branch clears and rebuilds on its own.
            if (this._status_element == null)
                return;
            // Unlike the element branch, status-output properties are not filtered.
            List<KVPInfo> statusList = KVPInfo.FromProperties(this._status_element.Properties, KVPInfo.KVPLocation.Summary).ToList<KVPInfo>();
            KeyTextVM statusName = new KeyTextVM(CALVAVO.Language.TextKey.SummaryBaseElement);
            TextVM statusElementType = CALVAVO.ViewModel.Text.TextVM.FromElementType(this._status_element.Type);
            this._table.Clear();
            this._table.AddKVP(ColonKVP(new KVPInfo(statusName, statusElementType, null)), new FontWeight?(FontWeights.Bold));
            foreach (KVPInfo kvpInfo in statusList)
                this._table.AddKVP(ColonKVP(kvpInfo));
        }

        public override TableVM Table
        {
            get
            {
                return this._table;
            }
        }

        /// <summary>
        /// Returns the same table instance as Table.
        /// </summary>
        public TableVM TimeTable
        {
            get
            {
                return this._table;
            }
        }
    }
}
