/*
 * Serves as the abstract base for summary item view models: subclasses supply the table, icon
 * flags, element type and optional circuit type, and the helpers append a colon to a label text or
 * to a key-value info's name.
 */
namespace CALVAVO.ViewModel.ConfigurationSummary
{
    public abstract class SummaryItemBase : ViewModelBase
    {
        public abstract TableVM Table { get; }

        public abstract bool ShowIcon { get; }
        public abstract bool ShowIconCircuit { get; }
        public abstract bool ShowIconElement { get; }

        public abstract Model.ElementType ElementType { get; }
        public abstract Model.CircuitType? CircuitType { get; }

        public Text.TextVM ColonText(Text.TextVM original)
        {
            return new Text.FormatTextVM(new Text.StringTextVM("{0}:"), original);
        }
        public Info.KVPInfo ColonKVP(Info.KVPInfo orig)
        {
            return new Info.KVPInfo(ColonText(orig.Name), orig.Value, orig.Help);
        }
    }
}
