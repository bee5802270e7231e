/*
 * Presents one block as a summary table: a bold row with the block's element type, then one row
 * per property that the KVP helper picks for the summary location. The table is rebuilt whenever
 * the block raises Updated, and also when any block connected to its input or output nodes raises
 * it. Each rebuild also renews those subscriptions, so the set of watched elements follows the
 * block's current connections. Icons depend only on whether the item belongs to the confirm
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
    public class BlockSummaryItemVM : SummaryItemBase
    {
        private readonly CALVAVO.Model.Element.Block _block;
        private readonly bool _isConfirmDialog;
        private readonly CALVAVO.Model.ElementType _elementType;
        private readonly TableVM _table = new TableVM();
        /// <summary>
        /// Subscription scopes taken by the latest Refresh, one per element yielded by
        /// DependentElements, kept so the next pass can dispose them.
        /// </summary>
        private readonly List<Scope> _refreshScopes = new List<Scope>();

        public BlockSummaryItemVM(CALVAVO.Model.Element.Block block, bool isConfirmDialog)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));
            this._block = block;
            this._isConfirmDialog = isConfirmDialog;
            // ElementType returns this captured value rather than reading the block again.
            this._elementType = block.Type;
            // Builds the first table and takes the first subscriptions; later rebuilds come only
            // through block_Updated.
            this.Refresh();
        }

        private void block_Updated(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void Refresh()
        {
            List<KVPInfo> list = KVPInfo.FromProperties(this._block.Properties, KVPInfo.KVPLocation.Summary).ToList<KVPInfo>();
            // Clearing first keeps rows from an earlier pass out of the new table, whose first row
            // is always the bold element-type header.
            this._table.Clear();
            this._table.AddKVP(this.ColonKVP(new KVPInfo(new KeyTextVM(CALVAVO.Language.TextKey.SummaryBaseElement), CALVAVO.ViewModel.Text.TextVM.FromElementType(this._block.Type), null)), new FontWeight?(FontWeights.Bold));
            foreach (KVPInfo kvpInfo in list)
                this._table.AddKVP(this.ColonKVP(kvpInfo));
            // Old scopes are disposed before new ones are taken, so the list holds only the
            // current pass's scopes and an element no longer connected is not subscribed again.
            foreach (Scope refreshScope in this._refreshScopes)
                refreshScope.Dispose();
            this._refreshScopes.Clear();
            foreach (CALVAVO.Model.Element.Base element in this.DependentElements())
            {
                // The handler reaches the item through its first argument t instead of capturing
                // this.
                Scope scope = CALVAVO.Model.Element.Base.UpdatedEventInfo.WeakSubscribe(element, this, (t, s, e) => t.block_Updated(s, e));
                this._refreshScopes.Add(scope);
            }
        }

        /// <summary>
        /// Yields the block itself, then the parent of the owner at the far end of every input and
        /// output connection; a node with no owner, or an owner with no parent, is skipped. The
        /// same element can be yielded more than once, for example when two connections lead to one
        /// block, and each yield gets its own subscription.
        /// </summary>
        private IEnumerable<CALVAVO.Model.Element.Base> DependentElements()
        {
            yield return this._block;
            foreach (InputNode inputNode in this._block.Properties.InputNodes)
            {
                foreach (InputNode.Source source in inputNode.ConnectedSources)
                {
                    OutputNode node = source.Node;
                    if (node.Owner != null && node.Owner.Parent != null)
                        yield return node.Owner.Parent;
                }
            }
            foreach (OutputNode outputNode in this._block.Properties.OutputNodes)
            {
                foreach (InputNode destination in outputNode.Destinations)
                {
                    if (destination.Owner != null && destination.Owner.Parent != null)
                        yield return destination.Owner.Parent;
                }
            }
        }

        public override TableVM Table
        {
            get
            {
                return this._table;
            }
        }

        public override bool ShowIcon
        {
            get
            {
                return this._isConfirmDialog;
            }
        }

        public override bool ShowIconElement
        {
            get
            {
                return this.ShowIcon;
            }
        }

        public override CALVAVO.Model.ElementType ElementType
        {
            get
            {
                return this._elementType;
            }
        }

        /// <summary>
        /// Blocks offer only the element icon; the circuit icon and CircuitType always stay empty.
        /// </summary>
        public override bool ShowIconCircuit
        {
            get
            {
                return false;
            }
        }

        public override CircuitType? CircuitType
        {
            get
            {
                return new CALVAVO.Model.CircuitType?();
            }
        }
    }
}
