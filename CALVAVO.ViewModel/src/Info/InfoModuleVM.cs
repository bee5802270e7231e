/*
 * Drives the info panel for an equipment module: slot number, module type, full flag, counts of
 * remaining terminals, and quick-view property rows. The constructor weakly subscribes to the
 * module's update event and runs the handler once so the values exist before any event fires. Each
 * run recounts the terminals and rebuilds the rows from scratch. The slot number decides which
 * command applies: only slot 0 can be edited, and every other slot can be deleted. Editing works
 * on a copy of the properties, which is written back only through the dialog's save callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Info
{
    public class InfoModuleVM : InfoviewBase<Model.Module>, IInfoView
    {
        #region Constructors

        public InfoModuleVM(Model.Module module, Project project)
            : base(module, project)
        {
            CALVAVO.Common.WeakEvents.Extensions.WeakSubscribe<Model.Module, InfoModuleVM, EventArgs>(
                Model.Module.UpdatedInfo, module, this, (t, s, e) => t.module_PropertyChanged(s, e));

            module_PropertyChanged(null, null);
        }

        void module_PropertyChanged(object sender, EventArgs e)
        {
            //Equipment module properties
            ReadOnlyBulkObservableCollection<Model.Terminals.Terminal> terminals = this._model.AvailableTerminals;

            // Both counts come from AvailableTerminals only. For example, 3 free convertible
            // terminals and 5 free input terminals give 3 and 5.
            this.ConvertibleTerminalsRemaining = terminals.Where(t => t.Type == Model.TerminalType.CONVERTIBLE_SSO).Count();
            this.InputTerminalsRemaining = terminals.Where(t => t.Type == TerminalType.INPUT).Count();

            this.IsFull = this._model.IsFull;
            this.SlotNumber = this._model.SlotNumber;
            this.ModuleType = this._model.ModuleType;

            var propertiesList = new List<KVPInfo>(KVPInfo.FromProperties(this._model.Properties, KVPInfo.KVPLocation.QuickView));

            // The test uses AllTerminals, not only the available ones. A module with such
            // terminals that are all in use still shows the two rows, with "0".
            if (this._model.AllTerminals().Any(t => (t.Type == TerminalType.CONVERTIBLE_SSO || t.Type == TerminalType.INPUT)))
            {
                propertiesList.Add(new KVPInfo(TextVM.FromTextKey(TextKey.AvailableConvertableTerminals), new StringTextVM(ConvertibleTerminalsRemaining.ToString())));
                propertiesList.Add(new KVPInfo(TextVM.FromTextKey(TextKey.AvailableInputTerminals), new StringTextVM(InputTerminalsRemaining.ToString())));
            };

            // A new list is built on every run, so Set sees a different reference and raises
            // PropertyChanged each time.
            this.Properties = propertiesList;

            // Delete availability depends on SlotNumber, which was just refreshed above.
            if (this._deleteCommand != null)
                this._deleteCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Public Properties

        IEnumerable<KVPInfo> _properties;
        public IEnumerable<KVPInfo> Properties
        {
            get { return this._properties; }
            private set { this.Set(() => this.Properties, ref this._properties, value); }
        }

        ModuleType _moduleType;
        public ModuleType ModuleType
        {
            get { return this._moduleType; }
            private set { this.Set(() => this.ModuleType, ref this._moduleType, value); }
        }

        int _convertableTerminalsRemaining;
        public int ConvertibleTerminalsRemaining
        {
            get { return this._convertableTerminalsRemaining; }
            private set { this.Set(() => this.ConvertibleTerminalsRemaining, ref this._convertableTerminalsRemaining, value); }
        }

        int _inputTerminalsRemaining;
        public int InputTerminalsRemaining
        {
            get { return this._inputTerminalsRemaining; }
            private set { this.Set(() => this.InputTerminalsRemaining, ref this._inputTerminalsRemaining, value); }
        }

        bool _isFull;
        public bool IsFull
        {
            get { return this._isFull; }
            private set { this.Set(() => this.IsFull, ref this._isFull, value); }
        }

        int _slotNumber;
        public int SlotNumber
        {
            get { return this._slotNumber; }
            private set { this.Set(() => this.SlotNumber, ref this._slotNumber, value); }
        }

         EditModeCommand _deleteCommand;
        public override ICommand DeleteCommand
        {
            get
            {
                if (this._deleteCommand == null)
                {
                    this._deleteCommand = new EditModeCommand(this.MessengerInstance, OnDelete, CanDelete);
                    this._deleteCommand.Label = TextVM.FromTextKey(TextKey.Delete);
                }
                return this._deleteCommand;
            }
        }

        private void OnDelete()
        {
            _project.DeleteEquipmentModule(_model);
            
            MessengerInstance.Send<UnselectItemMessage>(new UnselectItemMessage(_model));
        }

        private bool CanDelete()
        {
            // Any slot except 0 can be deleted. This is the exact complement of CanEdit, so a
            // module offers either edit or delete, never both.
            return this.SlotNumber != 0;
        }

        EditModeCommand _editCommand;
        public EditModeCommand EditCommand
        {
            get
            {
                if (this._editCommand == null)
                {
                    this._editCommand = new EditModeCommand(this.MessengerInstance, OnEdit, CanEdit);
                    this._editCommand.Label = TextVM.FromTextKey(TextKey.Edit);
                }

                return this._editCommand;
            }
        }

        private void OnEdit()
        {
            // The dialog edits a copy. The module's own properties change only when the save
            // callback passes the edited owner to UpdateModuleProperties.
            Model.Property.Owner props = this._model.Properties.CreateCopy();

            var vm = new Dialogs.EditProperties.EditPropertiesVM(_project, props,
                    (savedProps) => _project.UpdateModuleProperties(this._model,savedProps), ElementType.MODULE);
            
            MessengerInstance.Send<ShowDialogMessage>(new ShowDialogMessage(vm));
        }

        private bool CanEdit()
        {
            return this.SlotNumber == 0; //only the core module can be edited
        }

        #endregion
    }
}
