/*
 * Supplies the I/O modules node of the tree, with one ModuleNode child for each module in the
 * project. The children are built the first time they are read and then cached. Unlike the other
 * summary nodes, this one starts expanded.
 */
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.InputTracking;
using CALVAVO.ViewModel.Text;


namespace CALVAVO.ViewModel.Tree
{
    public class ModuleSummaryNode : ViewModelBase, ITreeNodeVM
    {
        private readonly Project _project;
        private IBulkObservableCollection<ITreeNodeVM> _children;
        private bool _isExpanded;
        private bool _isSelected;

        private TextVM _displayName = new KeyTextVM(TextKey.iOModules);
        public ModuleSummaryNode(Project project)
        {
            _project = project;
            IsExpanded = true;
        }

        public TextVM DisplayName => _displayName;

        public IBulkObservableCollection<ITreeNodeVM> Children
        {
            get
            {
                // Created once and cached, so every later read returns the same collection
                // instance.
                if (_children == null)
                {
                    // Each module becomes a ModuleNode, and the second delegate returns the
                    // existing node unchanged. The cast view exposes the nodes as ITreeNodeVM, and
                    // its reverse cast throws for items that are not a ModuleNode.
                    var children = _project.Modules
                        .CreateTransform(m => new ModuleNode(_project, m),
                                         (m, e) => e)
                        .CreateCastFromTo<ModuleNode, ITreeNodeVM>(mn => mn, o => (ModuleNode)o);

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
