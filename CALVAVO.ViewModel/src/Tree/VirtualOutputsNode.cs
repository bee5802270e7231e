/*
 * Supplies the virtual outputs node of the tree, with one ElementNode child for each entry in the
 * project's VirtualStatusOutputs. The node starts collapsed, is not focusable and has no icon. Its
 * children are built the first time they are read and then cached.
 */
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Tree
{
    public class VirtualOutputsNode : ViewModelBase, ITreeNodeVM
    {
        private readonly Project _project;
        private IBulkObservableCollection<ITreeNodeVM> _children;

        private bool _isExpanded;
        private bool _isSelected;
        private TextVM _displayName = new KeyTextVM(TextKey.VirtualOutputs); 
        public VirtualOutputsNode(Project project)
        {
            _project = project;
            IsExpanded = false;
        }

        public TextVM DisplayName => _displayName;

        public IBulkObservableCollection<ITreeNodeVM> Children
        {
            get
            {
                // Built once and kept, so every reader gets the same collection instance.
                if (_children == null)
                {
                    // Each virtual status output is wrapped in an ElementNode, and the second
                    // delegate returns the existing node unchanged. The reverse cast throws for
                    // any item that is not an ElementNode.
                    var children = _project.VirtualStatusOutputs
                        .CreateTransform(fb => new ElementNode(_project, fb),
                                         (m, e) => e)
                        .CreateCastFromTo<ElementNode, ITreeNodeVM>(mn => mn, o => (ElementNode)o);

                    _children = children;
                }

                return _children;
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(() => IsExpanded, ref _isExpanded, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(() => IsSelected, ref _isSelected, value);
        }

        public bool Focusable => false;

        public object IconData => null;
    }
}
