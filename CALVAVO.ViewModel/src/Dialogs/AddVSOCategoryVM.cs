/*
 * Builds one category tab of the add-virtual-status-output dialog from the descriptors that
 * `AddVSOVM` passes in. A null category means the tab shows every descriptor instead of one
 * category's. `Descriptors` holds every matching descriptor and `DescriptorsAllowed` holds only
 * the available ones; the select command is enabled only for the second set. Picking a descriptor
 * builds default properties and fills in the parent's preset number and Profinet location. It then
 * closes the parent dialog and sends a message that opens the property editor, whose callback adds
 * the new output to the project and selects it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using log4net;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Query;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
	
	public class AddVSOCategoryVM : ViewModelBase
	{
		#region Constructors

		public AddVSOCategoryVM(AddVSOVM parent, CategoryType? category, Result<VirtualElementDescriptor>[] addableVirtualElements)
		{
			_parent = parent;
			_category = category;

			// Example: results A (category X, available), B (X, unavailable) and C (Y, available).
			// With category X, Descriptors is {A, B} and DescriptorsAllowed is {A}. With a null
			// category they are {A, B, C} and {A, C}.
			if (_category.HasValue)
			{
				Descriptors = addableVirtualElements
							.Where(r => r.Value.CategoryType == category)
							.Select(r => r.Value)
							.ToArray();

				DescriptorsAllowed = addableVirtualElements
							.Where(r => r.IsAvailable && r.Value.CategoryType == category)
							.Select(r => r.Value)
							.ToArray();
			}
			else
			{
				Descriptors = addableVirtualElements
							.Select(r => r.Value)
							.ToArray();

				DescriptorsAllowed = addableVirtualElements
							.Where(cc => cc.IsAvailable)
							.Select(r => r.Value)
							.ToArray();
			}
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Always uses the virtual status output category, whatever `_category` is, and builds a
		/// new text on every read.
		/// </summary>
		public TextVM MiscText
		{
			get { return TextVM.FromCategoryNRemaining(CategoryType.VIRTUAL_STATUS_OUTPUT, RootVM.Model); }
		}

		public AddVSOVM Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// Built anew on every read, and may carry a null category.
		/// </summary>
		public CategoryTypeTextVM Header
		{
			get {return new CategoryTypeTextVM(_category); }
		}

		public IEnumerable<VirtualElementDescriptor> Descriptors { get; private set; }

		public IEnumerable<VirtualElementDescriptor> DescriptorsAllowed { get; private set; }

		#region Commands
		public ICommand DescriptorSelectedCommand
		{
			get
			{
				if (_decscriptorSelectedCommand == null)
				{
					// Created on first access and reused afterwards; d is the descriptor that was
					// picked.
					_decscriptorSelectedCommand = new StandardCommand<VirtualElementDescriptor>(d => 
					{
						Owner properties = _parent.Project.CreateDefaultVirtualStatusOutputProperties(d);


						// The parent's preset values replace the defaults only when they exist;
						// otherwise the defaults from the project stay.
						if (_parent.VSONumber != null)
						{
							properties.VirtualStatusOutputNumber.Value = _parent.VSONumber.Value;
						}

						if (_parent.ProfinetLocation != null)
						{
							properties.ProfinetLocation.Value = _parent.ProfinetLocation.Value;
						}

						// The parent dialog is closed before the editor opens.
						_parent.RequestCloseCommand.Execute(null);

						// The editor gets a callback that adds the output from d and the edited
						// properties p. It then sends a `SelectItemMessage` so the new element
						// gets selected.
						ShowDialogMessage message = new ShowDialogMessage(new EditPropertiesVM(_parent.Project, properties, p =>
						{
							VirtualStatusOutput vso = _parent.Project.AddNewVirtualStatusOutput(d, p);
							MessengerInstance.Send(new SelectItemMessage(vso));
						}, d.ElementType));
						MessengerInstance.Send(message);
					}, d => DescriptorsAllowed.Contains(d));
				}
				return _decscriptorSelectedCommand;
			}
		}
		#endregion Commands

		#endregion Public Properties

		#region Data

		private readonly AddVSOVM _parent;
		private readonly CategoryType? _category;
		private ICommand _decscriptorSelectedCommand;

		#endregion Data
	}
}
