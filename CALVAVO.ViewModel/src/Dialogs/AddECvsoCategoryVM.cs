/*
 * Presents one category of virtual element descriptors in the dialog for adding a virtual status
 * output, and turns a pick into a new element. The constructor splits the parent's result array
 * into all descriptors of the category and the subset marked available, and the selection command
 * runs only for that subset. Running it closes the parent dialog and then requests a property
 * editor. The editor's confirmation callback adds the element to the project and asks for it to be
 * selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Dialogs
{
    public class AddECvsoCategoryVM:ViewModelBase
    {
        private readonly AddECvsoVM _parent;
        private readonly CategoryType? _category;

        private ICommand _decscriptorSelectedCommand;

        /// <summary>
        /// A null category means no filter, so every descriptor in the array appears; otherwise
        /// only those whose CategoryType equals it are kept. Descriptors is what the page lists,
        /// while DescriptorsAllowed decides what may be executed.
        /// </summary>
        public AddECvsoCategoryVM(AddECvsoVM parent, CategoryType? category, Model.Query.Result<VirtualElementDescriptor>[] addableVirtualElements)
        {
            _parent = parent;
            _category = category;

            if (_category != null)
            {
                this.Descriptors = (from r in addableVirtualElements
                                    where r.Value.CategoryType == category
                                    select r.Value).ToArray();
                this.DescriptorsAllowed = (from r in addableVirtualElements
                                           where r.IsAvailable && r.Value.CategoryType == category
                                           select r.Value).ToArray();
            }
            else
            {
                this.Descriptors = (from r in addableVirtualElements
                                    select r.Value).ToArray();

                this.DescriptorsAllowed = (from cc in addableVirtualElements
                                           where cc.IsAvailable
                                           select cc.Value).ToArray();
            }
        }

        public CALVAVO.ViewModel.Text.TextVM MiscText
        {
            get
            {
                // Built anew on each read, and always for the virtual status output category,
                // whatever category this page holds.
                return CALVAVO.ViewModel.Text.TextVM.FromCategoryNRemaining(CategoryType.VIRTUAL_STATUS_OUTPUT, this.RootVM.Model, null);
            }
        }

        public AddECvsoVM Parent { get { return _parent; } }

        /// <summary>
        /// A new text object is created on every read; a null category is passed through unchanged.
        /// </summary>
        public CategoryTypeTextVM Header { get { return new CategoryTypeTextVM(_category); } }

        public IEnumerable<VirtualElementDescriptor> Descriptors { get; private set; }

        public IEnumerable<VirtualElementDescriptor> DescriptorsAllowed { get; private set; }

        public ICommand DescriptorSelectedCommand
        {
            get {
                // Created on the first read and reused afterwards. Its can-execute test is
                // Contains on DescriptorsAllowed, so a descriptor that is listed but not available
                // is shown yet cannot be chosen.
                return this._decscriptorSelectedCommand
                    ?? (this._decscriptorSelectedCommand
                     = new StandardCommand<VirtualElementDescriptor>((VirtualElementDescriptor d) =>
                     {
                         var po = Parent.Project.CreateDefaultVirtualStatusOutputProperties(d);
                         // The parent's number and location replace the defaults only when they
                         // are set; otherwise the values from
                         // CreateDefaultVirtualStatusOutputProperties stay.
                         if (Parent.VSONumber != null)
                         {
                             po.VirtualStatusOutputNumber.Value = (ushort)Parent.VSONumber;

                         }
                         if (Parent.Location != null)
                         {
                             po.EthercatLocation.Value = (uint)Parent.Location;
                         }

                         // The parent closes before the editor dialog is requested. The element is
                         // added only inside the editor's callback, so nothing reaches the project
                         // unless that callback runs.
                         this.Parent.RequestCloseCommand.Execute(null);

                         var msg = new ShowDialogMessage(new EditPropertiesVM(Parent.Project, po, p =>
                         {
                             var e = Parent.Project.AddNewVirtualStatusOutput(d, p);
                             // select it, so that also categorny shows. The last added element is NOT the element selected in the category.
                             MessengerInstance.Send(new SelectItemMessage(e));
                         }, d.ElementType));
                         MessengerInstance.Send(msg);
                     }, d => this.DescriptorsAllowed.Contains(d)));
            }
        }
    }
}
