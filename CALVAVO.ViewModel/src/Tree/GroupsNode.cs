/*
 * Builds the input-tracking branch of the tree. A summary node holds one group node for each
 * tracking group in the project, and each group lists its entries as InputGroupEntryVM leaves.
 * Group nodes raise a property-changed notification whenever their entry list changes in bulk. The
 * summary shows only groups whose Children collection is non-empty.
 */
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.InputTracking;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Tree
{
    public class InputGroupVM : ViewModelBase, ITreeNodeVM
    {
        private readonly TextVM _label;
        private readonly IBulkObservableCollection<GroupEntry> _group;
        private readonly Project _project;
        private readonly IBulkObservableCollection<ITreeNodeVM> _children;

        public InputGroupVM(IBulkObservableCollection<GroupEntry> group, TextVM label, Project project)
        {
            _group = group;
            _label = label;
            _project = project;
            // Each GroupEntry becomes an InputGroupEntryVM, and the second delegate keeps the
            // existing view model unchanged. The reverse cast requires every item to be an
            // InputGroupEntryVM.
            _children = group.CreateTransform(si => new InputGroupEntryVM(si, _project), (si, ex) => ex)
                .CreateCastFromTo<InputGroupEntryVM, ITreeNodeVM>(i => i, o => (InputGroupEntryVM)o);

            _children.CollectionChangedBulk += children_CollectionChangedBulk;
        }

        void children_CollectionChangedBulk(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Notifies with an empty property name on every bulk change of the entries. This is
            // the signal a parent that reacts to property changes, such as the filtered list in
            // InputGroupSummaryVM, receives when the entry count may have changed.
            RaisePropertyChanged("");
        }
                
        public TextVM DisplayName => _label;

        public object IconData => null;

        public IBulkObservableCollection<ITreeNodeVM> Children => _children;

        bool _isExpanded;
        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(() => IsExpanded, ref _isExpanded, value);
        }
        bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(() => IsSelected, ref _isSelected, value);
        }

        public bool Focusable => false;
    }

    public class InputGroupSummaryVM : ViewModelBase, ITreeNodeVM
    {
        private readonly Project _project;
        private BulkObservableCollection<ITreeNodeVM> _children = new BulkObservableCollection<ITreeNodeVM>();

        public InputGroupSummaryVM(Project project)
        {
            _project = project;
            // The set of groups is read once, here. Each group's label comes from its Type, and
            // its Entries collection is handed to the group node.
            foreach (Group group in project.InputTrackingGroups)
            {
                _children.Add(new InputGroupVM(group.Entries, TextVM.FromInputTrackingGroup(group.Type), project));
            }
            // Keeps only groups with a non-null, non-empty Children collection. For example, a
            // group with zero entries stays out of Children until an entry is added and that group
            // raises its notification.
            _visibleChildren = _children.CreateFilteredCopyOnPropertyChanged(c => c.Children != null && c.Children.Count > 0);
            _visibleChildren.CollectionChangedBulk += visibleChildren_CollectionChangedBulk;
        }

        void visibleChildren_CollectionChangedBulk(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("");
        }

        /// <summary>
        /// A new KeyTextVM is created on each read.
        /// </summary>
        public TextVM DisplayName => new KeyTextVM(TextKey.Groups);

        public object IconData => null;

        private IBulkObservableCollection<ITreeNodeVM> _visibleChildren;
        public IBulkObservableCollection<ITreeNodeVM> Children => _visibleChildren;

        bool _isExpanded;
        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(() => IsExpanded, ref _isExpanded, value);
        }
        
        bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(() => IsSelected, ref _isSelected, value);
        }

        public bool Focusable => false;
    }
}
