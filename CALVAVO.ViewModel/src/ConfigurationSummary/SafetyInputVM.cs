/*
 * Builds the summary table for one safety input and keeps it current. The constructor subscribes
 * to the input's update event, and each update reruns Refresh. Refresh clears the table and
 * refills it with a bold signal row, the input's summary properties and a final row listing the
 * affected safety outputs. The label and the affected-outputs list for that last row are created
 * once and reused in every refill.
 */
using System.Linq;
using System.Windows;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.Text;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
    public class SafetyInputVM : ViewModelBase
    {
        private readonly bool _isConfirmDialog;
        private readonly SafetyInput _safetyInput;
        /// <summary>
        /// Captured once at construction. Unlike the table, it is not reread when the input raises
        /// an update.
        /// </summary>
        private readonly ElementType _elementType;
        private readonly TableVM _table = new TableVM();
        private readonly TextVM _safetyOutputsAffectedLabel;
        private readonly AffectedSafetyOutputsListVM _safetyOutputsAffectedValue;

        public SafetyInputVM(SafetyInput safetyInput, bool isConfirmDialog)
        {
            _safetyInput = safetyInput;
            _isConfirmDialog = isConfirmDialog;
            _elementType = safetyInput.Type;
            _safetyOutputsAffectedLabel = TextVM.FromTextKey(TextKey.Safety_outputs_affected);
            _safetyOutputsAffectedValue = new AffectedSafetyOutputsListVM(safetyInput);

            Base.UpdatedEventInfo.WeakSubscribe(_safetyInput, this, (t, s, e) => t.safetyInput_Updated(s, e));

            // Fills the table before any update event arrives.
            Refresh();
        }

        private void safetyInput_Updated(object sender, System.EventArgs e)
        {
            Refresh();
        }

        public bool ShowIcon
        {
            get { return _isConfirmDialog; }
        }

        public CircuitType CircuitType
        {
            // Read live from the model on each get, and no change notification is raised for it
            // here.
            get { return _safetyInput.Properties.Circuit.CircuitValue.Type; }
        }

        public ElementType ElementType
        {
            get { return _elementType; }
        }

        protected void Refresh()
        {
            var kvpInfos = KVPInfo.FromProperties(_safetyInput.Properties, KVPInfo.KVPLocation.Summary).ToList();

            var signalLabel = new KeyTextVM(TextKey.Signal);
            var elementTypeText = TextVM.FromElementType(_safetyInput.Type);

            // Clearing first means repeated refreshes rebuild the rows instead of appending to
            // them.
            _table.Clear();
            _table.AddKVP(new KVPInfo(signalLabel, elementTypeText, null), FontWeights.Bold);
            foreach (var item in kvpInfos)
            {
                _table.AddKVP(item, null);
            }
            _table.AddNameValue(_safetyOutputsAffectedLabel, _safetyOutputsAffectedValue);
        }

        public TableVM Table { get { return _table; } }
    }
}
