/*
 * Tree node view models for the project summary tree. ElementNode, BuildEntryNode, ProjectNode and
 * ModuleNode derive from TreeNodeBase and supply label, icon data and children through the Calc
 * overrides. Only ModuleNode builds children, grouping a module's inputs and outputs under four
 * collapsed sub-nodes. BuildEntriesNode implements ITreeNodeVM directly, merging the project's
 * errors and warnings into one live child list while its label counts errors only.
 */
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.CheckList;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Functional;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace CALVAVO.ViewModel.Tree
{
    public class ElementNode : TreeNodeBase<Project, Base>, ITreeNodeVM
    {
        public ElementNode(Project project,Base element) : base(project,element)
        {
            
        }

        protected override TextVM DisplayNameCalc()
        {
            return new StringTextVM(this.Model.FullName);
        }

        /// <summary>
        /// Elements are leaves; null means no child collection.
        /// </summary>
        protected override IBulkObservableCollection<ITreeNodeVM> ChildrenCalc()
        {
            return null;
        }

        protected override object IconDataCalc()
        {
            return this.Model.Type;
        }
        #region EditCommand
        private ICommand _editCommand;

        /// <summary>
        /// Created lazily once; EditModeCommand gets the messenger together with OnEdit.
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                if (this._editCommand == null)
                    this._editCommand = new CALVAVO.ViewModel.Command.EditModeCommand(this.MessengerInstance, this.OnEdit);
                return this._editCommand;
            }
        }

        private void OnEdit()
        {
            // Editing is requested by message; the second argument is passed as null.
            this.MessengerInstance.Send(new EditObjectMessage(this.Model, null));
        }
        #endregion
    }

    public class BuildEntriesNode : ViewModelBase, ITreeNodeVM
    {
        /// <summary>
        /// _buildErrors is kept apart from _children because the label counts errors only, while
        /// _children holds errors and warnings.
        /// </summary>
        readonly IBulkObservableCollection<ITreeNodeVM> _children;
        private  readonly IBulkObservableCollection<BuildEntryNode> _buildErrors;

        public BuildEntriesNode(Project project)
        {
            // Each error and warning is wrapped in a BuildEntryNode. The union joins both
            // transformed lists, and the cast view exposes it as ITreeNodeVM with a cast back for
            // the reverse direction.
            _buildErrors = project.BuildErrors.CreateTransform(bi => new BuildEntryNode(project, bi));
            var _buildWarnings = project.BuildWarnings.CreateTransform(bi => new BuildEntryNode(project, bi));
            var _buildEntries = new UnionBulkObservableCollection<BuildEntryNode>(_buildErrors, _buildWarnings);
            _children = _buildEntries.CreateCastFromTo(bn => (ITreeNodeVM)bn, bn => (BuildEntryNode)bn);

            // Initial label from null arguments; afterwards it is rebuilt on each bulk change of
            // the error list, so warning changes leave the count as it was.
            SetDisplayName(null, null);
            _buildErrors.CollectionChangedBulk += this.SetDisplayName;
        }

        private void SetDisplayName(object sender, EventArgs e)
        {
            // Example: with three errors the label is the localized build-error text followed by
            // "(3)".
            this.DisplayName = new FormatTextVM(new StringTextVM("{0} ({1})"),
            new KeyTextVM(TextKey.TEXT_VIEW_TREE_BUILD_ERROR),
            new StringTextVM(_buildErrors.Count.ToString()));
    }

        public TextVM DisplayName
        {
            get { return this._displayName; }
            set { this.Set(() => this.DisplayName, ref this._displayName, value); }
        }

        private TextVM _displayName;

        /// <summary>
        /// No icon data and never focusable; expansion and selection are plain notifying
        /// properties.
        /// </summary>
        public object IconData
        {
            get { return null; }
        }

        public IBulkObservableCollection<ITreeNodeVM> Children
        {
            get { return this._children; }
        }

        public bool IsExpanded
        {
            get { return this._isExpanded; }

            set { this.Set(() => this.IsExpanded, ref this._isExpanded, value); }
        }

        public bool IsSelected
        {
            get { return this._isSelected; }

            set { this.Set(() => this.IsSelected, ref this._isSelected, value); }
        }


        public bool Focusable
        {
            get { return false; }
        }

        private bool _isExpanded;
        private bool _isSelected;
    }

    public class BuildEntryNode : TreeNodeBase<Project, Entry>, ITreeNodeVM
    {
        public BuildEntryNode(Project project, Entry entry) : base(project, entry)
        {
            
        }

        protected override IBulkObservableCollection<ITreeNodeVM> ChildrenCalc()
        {
            return null;
        }

        /// <summary>
        /// Built from the entry on the first request; the same TextVM is returned from then on.
        /// </summary>
        TextVM _label;
        protected override TextVM DisplayNameCalc()
        {
            if (_label == null)
            {
                _label = TextVM.FromBuildEntry(this.Model);
            }
            return _label;
        }

        protected override object IconDataCalc()
        {
            return this.Model.EntryType;
        }
    }

    public class ProjectNode : TreeNodeBase<Project, Project>, ITreeNodeVM
    {
        readonly TextVM _label;

        /// <summary>
        /// The project is both context and model. OnModelPropertyChanged runs after _label is
        /// assigned, and DisplayNameCalc returns that field.
        /// </summary>
        public ProjectNode(Project project, TextVM label) : base(project,project)
        {
            this._label = label;
            OnModelPropertyChanged();
        }

        protected override object IconDataCalc()
        {
            return null;
        }

        protected override TextVM DisplayNameCalc()
        {
            return this._label;
        }

        protected override IBulkObservableCollection<ITreeNodeVM> ChildrenCalc()
        {
            return null;
        }
    }

    public class ModuleNode : TreeNodeBase<Project, Module>, ITreeNodeVM
    {
        public ModuleNode(Project project, Module module) : base(project, module)
        {
        }

        protected override object IconDataCalc()
        {
            return this.Model.ModuleType;
        }

        protected override TextVM DisplayNameCalc()
        {
            // Example: slot 2 gives "M2: " followed by the module type's name.
            return new StringTextVM(string.Format("M{0}: {1}", this.Model.SlotNumber, this.Model.ModuleType.ToString()));
        }

        /// <summary>
        /// Builds four collapsed groups in fixed order. Each group's children are a filtered copy
        /// of a project or module list, mapped to ElementNode and cast to ITreeNodeVM.
        /// </summary>
        protected override IBulkObservableCollection<ITreeNodeVM> ChildrenCalc()
        {
            var componentList = new BulkObservableCollection<ITreeNodeVM>();

            var inputList = this.Model.Inputs;

            // Module inputs with category SAFETY_INPUT. The transform's second function returns
            // the existing node unchanged.
            var nodeInputsSafe = new TreeNode<Project, Module>(this.Project, this.Model)
            {
                DisplayName = new KeyTextVM(TextKey.TEXT_VIEW_TREE_PRODUCKEY_INPUT),
                IsExpanded = false,
                Children = inputList.CreateFilteredCopy(p => p.Category == CategoryType.SAFETY_INPUT).
                    CreateTransform<Model.Element.Input, ElementNode>(si => new ElementNode(Project, si),
                    (si, ex) => ex).CreateCastFromTo(i => (ITreeNodeVM)i, o => (ElementNode)o)
            };
            componentList.Add(nodeInputsSafe);

            // Module inputs with category NON_SAFETY_INPUT.
            var nodeInputsTest = new TreeNode<Project, Module>(this.Project, this.Model)
            {
                DisplayName = new KeyTextVM(TextKey.TEXT_VIEW_TREE_PRODUCKEY_INPUT_TEST),
                IsExpanded = false,
                Children = inputList.CreateFilteredCopy(p => p.Category == CategoryType.NON_SAFETY_INPUT).
                    CreateTransform<Model.Element.Input, ElementNode>(si => new ElementNode(Project, si),
                    (si, ex) => ex).CreateCastFromTo(i => (ITreeNodeVM)i, o => (ElementNode)o)
        };
            componentList.Add(nodeInputsTest);

            // Unlike the input groups, this draws on the project-wide SafetyOutputs and keeps
            // those whose ParentModule is this module.
            var nodeOutputsSafe = new TreeNode<Project, Module>(this.Project, this.Model)
            {
                DisplayName = new KeyTextVM(TextKey.TEXT_VIEW_TREE_PRODUCKEY_SAFETY_OUTPUT),
                IsExpanded = false,
                Children = Project.SafetyOutputs.CreateFilteredCopy(p => p.ParentModule == this.Model).
                    CreateTransform<Model.Element.SafetyOutput, ElementNode>(si => new ElementNode(Project, si),
                    (si, ex) => ex).CreateCastFromTo(i => (ITreeNodeVM)i, o => (ElementNode)o)
            };
            componentList.Add(nodeOutputsSafe);

            // Filled from module inputs with category VIRTUAL_NON_SAFETY_INPUT.
            var nodeOutputsTest = new TreeNode<Project, Module>(this.Project, this.Model)
            {
                DisplayName = new KeyTextVM(TextKey.TEXT_VIEW_TREE_PRODUCKEY_OUTPUT_TEST),
                IsExpanded = false,
                Children = inputList.CreateFilteredCopy(p => p.Category == CategoryType.VIRTUAL_NON_SAFETY_INPUT).
                    CreateTransform<Model.Element.Input, ElementNode>(si => new ElementNode(Project, si),
                    (si, ex) => ex).CreateCastFromTo(i => (ITreeNodeVM)i, o => (ElementNode)o)
            };
            componentList.Add(nodeOutputsTest); 

            return componentList;
        }
    }

}
