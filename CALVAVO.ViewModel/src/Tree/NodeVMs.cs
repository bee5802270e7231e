/*
 * Provides the node view models behind the tree: a leaf with a fixed label, a plain node whose
 * properties are all set from outside, and an abstract base that derives its label, children and
 * icon from a model object. The base subscribes to the model's change events and recomputes all
 * three on each event. It keeps its selection in step through the messenger: it sends
 * SelectItemMessage when it becomes selected and updates itself from SelectionChangedMessage.
 */
using System;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Tree
{
    /// <summary>
    /// Leaf with a label fixed at construction and no children. Only its icon, expansion and
    /// selection can change afterwards.
    /// </summary>
    public class StaticLeafNode : ViewModelBase, ITreeNodeVM
    {
        private readonly TextVM _displayName;

        public StaticLeafNode(TextVM displayName)
        {
            _displayName = displayName;
        }

        public TextVM DisplayName => _displayName;

        public IBulkObservableCollection<ITreeNodeVM> Children => null;

        bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Set(() => IsExpanded, ref _isExpanded, value); }
        }
        bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(() => IsSelected, ref _isSelected, value); }
        }

        public bool Focusable => false;
        object _iconData;
        public object IconData
        {
            get { return _iconData; }
            set { Set(() => IconData, ref _iconData, value); }
        }
    }

    /// <summary>
    /// Node whose label, children, focusability and icon are all assigned by the caller. The model
    /// is fixed at construction.
    /// </summary>
    public class TreeNode<TProject, TModel> : ViewModelBase, ITreeNodeVM
    {
        private TextVM _displayName;
        private IBulkObservableCollection<ITreeNodeVM> _children;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _focusable;
        private object _iconData;
        private TModel _model;
        private TProject _project;

        public TreeNode(TProject project, TModel model) {
            _model = model;
            _project = project;
        }

        public TModel Model { get { return _model; } }

        public TextVM DisplayName
        {
            get { return _displayName; }
            set { Set(() => DisplayName, ref _displayName, value); }
        }
        
        public IBulkObservableCollection<ITreeNodeVM> Children
        {
            get { return _children; }
            set { Set(() => Children, ref _children, value); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Set(() => IsExpanded, ref _isExpanded, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(() => IsSelected, ref _isSelected, value); }
        }

        public bool Focusable
        {
            get { return _focusable; }
            set { Set(() => Focusable, ref _focusable, value); }
        }

        public object IconData
        {
            get { return _iconData; }
            set { Set(() => IconData, ref _iconData, value); }
        }
    }

    /// <summary>
    /// Subclasses supply DisplayNameCalc and ChildrenCalc and may override IconDataCalc. Returning
    /// null from ChildrenCalc leaves the node without children.
    /// </summary>
    public abstract class TreeNodeBase<TProject, TModel> : ViewModelBase, ITreeNodeVM
    {
        protected abstract TextVM DisplayNameCalc();
        protected abstract IBulkObservableCollection<ITreeNodeVM> ChildrenCalc();
        protected virtual object IconDataCalc()
        {
            return null;
        }

        private readonly TProject _project;
        private readonly TModel _model;
        public TreeNodeBase(TProject project, TModel model)
        {
            _project = project;
            _model = model;
            // A model that both implements INotifyPropertyChanged and is a Base is subscribed on
            // both events, and either event triggers a full recompute.
            if (_model is System.ComponentModel.INotifyPropertyChanged)
            {
                ((System.ComponentModel.INotifyPropertyChanged)_model).PropertyChanged += Model_PropertyChanged;
            }
            if (_model is CALVAVO.Model.Element.Base)
            {
                (_model as CALVAVO.Model.Element.Base).Updated += Model_PropertyChanged;
            }

            // The Calc methods run here, in the base constructor, before any derived constructor
            // body has run. At this point they can rely only on the project, the model and field
            // initializers.
            DisplayName = DisplayNameCalc();
            Children = ChildrenCalc();
            IconData = IconDataCalc();

            MessengerInstance.Register<CALVAVO.ViewModel.Messages.SelectionChangedMessage>
                                    (this, OnSelectionChanged);
        }

        private void OnSelectionChanged(CALVAVO.ViewModel.Messages.SelectionChangedMessage message)
        {
            // The node is selected exactly when its model object is among the message's selected
            // items.
            var amNowSelected = message.SelectedItems.Contains(this.Model);
            // Writes the field through Set rather than through the IsSelected setter. A selection
            // that arrives by message is therefore not sent back out as a SelectItemMessage.
            Set(() => IsSelected, ref _isSelected, amNowSelected);
        }

        protected TProject Project { get { return _project; } }
        protected TModel Model { get { return _model; } }

        private void Model_PropertyChanged(object sender, EventArgs e)
        {
            OnModelPropertyChanged();
        }

        /// <summary>
        /// Replaces the label, the children collection and the icon as a whole on every model
        /// change. A subclass that overrides this decides which of them are refreshed.
        /// </summary>
        protected virtual void OnModelPropertyChanged()
        {
            DisplayName = DisplayNameCalc();
            Children = ChildrenCalc();
            IconData = IconDataCalc();
        }

        TextVM _displayName;
        public TextVM DisplayName
        {
            get { return _displayName; }
            protected set { Set(() => DisplayName, ref _displayName, value); }
        }

        object _iconData;
        public object IconData
        {
            get { return _iconData; }
            set { Set(() => IconData, ref _iconData, value); }
        }

        IBulkObservableCollection<ITreeNodeVM> _children;
        public IBulkObservableCollection<ITreeNodeVM> Children
        {
            get { return _children; }
            protected set { Set(() => Children, ref _children, value); }
        }
        
        bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Set(() => IsExpanded, ref _isExpanded, value); }
        }

        bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The guard turns a repeated assignment of the same value into a no-op, so no
                // duplicate SelectItemMessage is sent.
                if (IsSelected != value)
                {
                    Set(() => IsSelected, ref _isSelected, value);
                    // Only becoming selected is announced; clearing the selection sends no
                    // message.
                    if (_isSelected)
                    {
                        MessengerInstance.Send(new CALVAVO.ViewModel.Messages.SelectItemMessage(Model));
                    }
                }
            }
        }

        /// <summary>
        /// Model-backed nodes can take focus, while the fixed group and summary nodes return false.
        /// </summary>
        public bool Focusable { get { return true; } }
    }
}
