/*
 * Shows a picker for adding something to one grid cell of a page. It offers either a new
 * functional block, grouped by category, or a reference to an existing element's output node. The
 * constructor asks the project what can be added and builds the categories. Choosing a block opens
 * a property editor, and the block is only created when that editor's callback runs. Choosing a
 * reference adds it at once. Either path then sends a SelectItemMessage for the new item and
 * closes this dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.Model.Query;
using CALVAVO.ViewModel.Text;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.Language;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// Keeps the target page, row and column so that both selection handlers place their result at
    /// the same cell.
    /// </summary>
    public class AddFunctionalElementVM : IconSelectorVM
    {
        public override TextVM HeaderText
        {
            get { return TextVM.FromTextKey(TextKey.CFG_ADD_FUNC_ELEM); }
        }

        /// <summary>
        /// Page, row and column are fixed at construction; OnSelect and OnSelectReference both
        /// build their GridPlacement from them.
        /// </summary>
        private Page _page;
        public Page Page
        {
            get { return _page; }
        }

        private int _rowIndex;
        public int RowIndex
        {
            get { return _rowIndex; }
        }

        private int _columnIndex;
        public int ColumnIndex
        {
            get { return _columnIndex; }
        }

        private readonly Project _project;
        public Project Project
        {
            get { return _project; }
        }

        /// <summary>
        /// Builds the block categories first and the reference category last, so the reference
        /// category's index equals the number of block categories.
        /// </summary>
        public AddFunctionalElementVM(Project project, Page page, int rowIndex, int columnIndex)
        {
            _project = project;

            _page = page;
            _rowIndex = rowIndex;
            _columnIndex = columnIndex;


            // Materialized once so that the Distinct pass and each per-category Where pass filter
            // the same query results.
            Result<BlockElementDescriptor>[] avail = project.QueryAddableFunctionalElements().ToArray();

            // One category per distinct CategoryType, kept in the order each type first appears in
            // the query results.
            foreach (var cat in avail.Select(ele => ele.Value.CategoryType).Distinct().ToList())
            {
                IconSelectorCategoryVM category = new IconSelectorCategoryVM();
                category.MiscText = TextVM.FromCategoryNRemaining(cat, _project, null);
                category.Header = new IconSelectorCategoryHeaderVM(cat);
                // The canExecute lambda returns the captured fer.IsAvailable, so unavailable
                // descriptors are still listed but their select command cannot run.
                category.Elements.AddRange(avail
                    .Where(fer => fer.Value.CategoryType == cat)
                    .Select(fer => new DescriptorIconVM(fer.Value, OnSelect, ed => fer.IsAvailable)));

                Categories.Add(category);
            }

            // References are queried for this exact cell, unlike block descriptors, which do not
            // depend on position.
            var referenceResults = project.QueryAddableFunctionalReferences(page, rowIndex, columnIndex);

            var outputNodeCategory = new IconSelectorReferenceCategoryVM();
            outputNodeCategory.Header = new IconSelectorReferenceHeaderVM();
            // Sorted by the full name of the element that owns each output node, so entries from
            // the same element sit together.
            outputNodeCategory.Elements.AddRange(referenceResults
                .Select(res => new ReferenceIconVM(res.Value, OnSelectReference, icon => res.IsAvailable))
                .OrderBy(ri => ri.OutputNode.Owner.Parent.FullName));

            // Added even when no references are addable, so this category can be present with no
            // entries.
            Categories.Add(outputNodeCategory);
        }

        /// <summary>
        /// Builds default properties for the chosen descriptor at the picked cell, then hands them
        /// to EditPropertiesVM.
        /// </summary>
        private void OnSelect(DescriptorIconVM di)
        {
            GridPlacement initialLocation = new GridPlacement();
            initialLocation.Page = Page;
            initialLocation.Row = RowIndex;
            initialLocation.Column = ColumnIndex;

            var props = Project.CreateDefaultBlockProperties((BlockElementDescriptor)di.ElementDescriptor, initialLocation);
            var vm = new EditPropertiesVM(Project, props,
                p =>
                {
                    // Block creation happens only inside this callback, so nothing is added to the
                    // project until EditPropertiesVM invokes it.
                    Block block = _project.AddNewFunctionalBlock((BlockElementDescriptor)di.ElementDescriptor, props);
                    // Parent can only be linked here, because the properties were created before
                    // the block existed.
                    props.Parent = block;
                    SetBlockSpecificInformation(block, initialLocation);
                    MessengerInstance.Send<SelectItemMessage>(new SelectItemMessage(block));
                },
                di.ElementDescriptor.ElementType);

            ShowDialog(vm);
            // Runs after ShowDialog returns, whether or not the callback ran.
            RequestCloseCommand.Execute(null);
        }

        /// <summary>
        /// Of the block types, only PressControl carries its own grid Location; any other block is
        /// left unchanged.
        /// </summary>
        private void SetBlockSpecificInformation(Block block, GridPlacement initialLocation)
        {
            if (block is PressControl)
            {
                (block as PressControl).Location = initialLocation;
            }
        }

        /// <summary>
        /// Adds the reference directly, with no property step, then selects it as an
        /// ElementReference bound to this page.
        /// </summary>
        private void OnSelectReference(ReferenceIconVM icon)
        {

            var placement = new GridPlacement
            {
                Page = Page,
                Row = RowIndex,
                Column = ColumnIndex
            };

            Project.AddReferenceToPage(icon.OutputNode, placement);

            SelectItemMessage msg = new SelectItemMessage(new ElementReference(icon.OutputNode, Page));
            MessengerInstance.Send<SelectItemMessage>(msg);

            RequestCloseCommand.Execute(null);
        }

        private StandardCommand _infoCommand;
        public StandardCommand InfoCommand
        {
            get
            {
                if (_infoCommand == null)
                {
                    _infoCommand = new StandardCommand(OnInfo);
                    _infoCommand.Label = TextVM.FromTextKey(TextKey.CMD_INFO);
                }
                return _infoCommand;
            }
        }

        /// <summary>
        /// Help depends on the selected tab position: indices 0 to 2 map to fixed topics, and any
        /// other index shows no help.
        /// </summary>
        private void OnInfo()
        {
            switch (SelectedCategoryIndex)
            {
                case 0:
                    RootVM.ShowHelp(HelpTopic.LOGIC_BLOCKS);
                    break;
                case 1:
                    RootVM.ShowHelp(HelpTopic.FUNCTION_BLOCKS);
                    break;
                case 2:
                    RootVM.ShowHelp(HelpTopic.NON_SAFETY_INPUT_DEVICES);
                    break;
            }
        }
    }

    /// <summary>
    /// One selectable entry for an existing element's output node, labelled with the owner's name
    /// plus a suffix for the node kind.
    /// </summary>
    public class ReferenceIconVM : IconSelectorElement
    {
        private readonly OutputNode _outputNode;
        private readonly Action<ReferenceIconVM> _onExecute;
        private readonly Func<ReferenceIconVM, bool> _canExecute;

        public ReferenceIconVM(OutputNode outputNode, Action<ReferenceIconVM> onExecute, Func<ReferenceIconVM, bool> canExecute)
        {
            _outputNode = outputNode;
            _onExecute = onExecute;
            _canExecute = canExecute;

            // The label text comes from the node kind, while the icon uses Element, which is the
            // node owner's parent.
            var elementName = GetFullName(outputNode);
            Content = new ElementLabelVM(Element, new StringTextVM(elementName));
            SelectCommand = new StandardCommand<ReferenceIconVM>(onExecute, canExecute);
        }

        /// <summary>
        /// Builds a suffix from the node type, and PressControl parents get their own variant. For
        /// an element named E1, a primary node gives "E1", or "E1:U" when E1 is a PressControl. A
        /// secondary node gives "E1:AUX" or "E1:D". High and low nodes give "E1:H" and "E1:L". Any
        /// other node type yields null.
        /// </summary>
        private string GetFullName(OutputNode outputNode)
        {
            string result = null;
            if (outputNode is OutputNodePrimary)
            {
                result = outputNode.Owner.Parent.FullName;
                if (outputNode.Owner.Parent is PressControl)
                    result = outputNode.Owner.Parent.FullName + ":U";
            }
            else if (outputNode is OutputNodeSecondary)
            {
                result = outputNode.Owner.Parent.FullName + ":AUX";
                if (outputNode.Owner.Parent is PressControl)
                    result = outputNode.Owner.Parent.FullName + ":D";
            }
            else if (outputNode is OutputNodeHigh)
            {
                result = outputNode.Owner.Parent.FullName + ":H";
            }
            else if (outputNode is OutputNodeLow)
            {
                result = outputNode.Owner.Parent.FullName + ":L";
            }

            return result;
        }

        /// <summary>
        /// The element that owns the node, reached through the node's owner.
        /// </summary>
        public CALVAVO.Model.Element.Base Element
        {
            get { return _outputNode.Owner.Parent; }
        }

        public OutputNode OutputNode
        {
            get { return _outputNode; }
        }
    }

    /// <summary>
    /// One selectable entry for a block type that can be added, labelled by the descriptor's
    /// element type.
    /// </summary>
    public class DescriptorIconVM : IconSelectorElement
    {
        private readonly ElementDescriptor _descriptor;
        private readonly Action<DescriptorIconVM> _onExecute;
        private readonly Func<DescriptorIconVM, bool> _canExecute;

        public DescriptorIconVM(ElementDescriptor descriptor, Action<DescriptorIconVM> onExecute, Func<DescriptorIconVM, bool> canExecute)
        {
            _descriptor = descriptor;
            _onExecute = onExecute;
            _canExecute = canExecute;

            Content = new ElementTypeLabelVM(descriptor.ElementType, TextVM.FromElementType(descriptor.ElementType));
            SelectCommand = new StandardCommand<DescriptorIconVM>(onExecute, canExecute);
        }

        public CALVAVO.Model.ElementDescriptor ElementDescriptor
        {
            get { return _descriptor; }
        }

        /// <summary>
        /// True only for virtual non-safety input descriptors.
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                return ElementDescriptor is VirtualNonSafetyInputDescriptor;
            }
        }
    }
}
