/*
 * Supplies the tree node that groups a project's function blocks, with one ElementNode child for
 * each entry in the project's FunctionBlocksOrder. The children are built the first time they are
 * read and then cached. The node itself is not focusable, has no icon and starts collapsed.
 */
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Tree
{
    public class FunctionBlocksNode : ViewModelBase, ITreeNodeVM
    {
        private readonly Project _project;
        private IBulkObservableCollection<ITreeNodeVM> _children;

        private bool _isExpanded;
        private bool _isSelected;
        private TextVM _displayName = new KeyTextVM(TextKey.FunctionBlocks2); 
        public FunctionBlocksNode(Project project)
        {
            _project = project;
            // Assigning false to a field that already holds false should leave it unchanged, so
            // the node simply starts collapsed.
            IsExpanded = false;
        }

        public TextVM DisplayName => _displayName;

        public IBulkObservableCollection<ITreeNodeVM> Children
        {
            get
            {
                // Built once per node and then kept; the getter never rebuilds it, so every reader
                // gets the same collection instance.
                if (_children == null)
                {
                    // Each function block is wrapped in an ElementNode, and the second delegate
                    // returns the existing node unchanged. The cast view exposes the nodes as
                    // ITreeNodeVM, and its reverse cast throws for any item that is not an
                    // ElementNode.
                    var children = _project.FunctionBlocksOrder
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
