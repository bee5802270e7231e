/*
 * Leaf tree node for one input-tracking entry. Its label is the status output's full name and the
 * tracked input's full name, joined by a hyphen.
 */
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.InputTracking;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Tree
{
    public class InputGroupEntryVM : TreeNodeBase<Project, GroupEntry>, ITreeNodeVM
    {
        private TextVM _label;

        public InputGroupEntryVM(GroupEntry entry, Project project)
            : base(project, entry)
        {}

        protected override IBulkObservableCollection<ITreeNodeVM> ChildrenCalc()
        {
            return null;
        }

        protected override TextVM DisplayNameCalc()
        {
            // The base constructor makes the first call. After that the cached label is returned,
            // so later model updates reuse the same text.
            if (_label == null)
            {
                _label = new StringTextVM($"{Model.StatusOutput.FullName}-{Model.TrackedInput.FullName}");
            }

            return _label;
        }
    }
}
