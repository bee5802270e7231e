/*
 * Represents a ladder branch as an element that wraps a whole Rung, has no model element behind
 * it, and takes its grid width from that rung.
 */
namespace CALVAVO.Model.LadderLogic
{
    public class Branch : Element
    {
        protected Rung _BranchRung;
        public Branch(Rung branchRung) : base(null)
        {
            _BranchRung = branchRung;
        }
        public Rung BranchRung
        {
            get { return _BranchRung; }
        }
        public override int GridWidths
        {
            get { return _BranchRung.GridWidths; }
        }
    }
}
