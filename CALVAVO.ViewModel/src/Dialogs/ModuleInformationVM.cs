/*
 * Shows the base module and each expansion module reported by ReadModelInformationService, and
 * builds a table of description and firmware versions for the selected module. Modules and
 * TableContents are lazy iterators, so they read the service again each time they are enumerated.
 * Changing SelectedModule raises a change for TableContents, so the view rebuilds the table.
 */
using System.Collections.Generic;
using System.Linq;

using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.Common.Collections;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.Info;

using KeyText = CALVAVO.Language.TextKey;
using CALVAVO.Device;
using System.Windows.Input;

namespace CALVAVO.ViewModel.Dialogs
{
    public class ModuleInformationVM : DialogBase
    {
        private readonly ReadModelInformationService _service;
        private ModuleInformation _selectedModule;

        public ModuleInformationVM(ReadModelInformationService service)
        {
            _service = service;
        }

        /// <summary>
        /// Yields the base module first, then the expansion modules, so the list is never empty.
        /// </summary>
        public IEnumerable<ModuleInformation> Modules
        {
            get
            {
                yield return _service.BaseModuleInformation;

                foreach (var item in _service.ExpansionModules)
                {
                    yield return item;
                }
            }
        }

        public ModuleInformation SelectedModule
        {
            // With nothing selected this falls back to the base module, so the getter does not
            // return null on first display.
            get { return _selectedModule ?? Modules.First(); }
            set
            {
                Set(() => SelectedModule, ref _selectedModule, value);
                // TableContents is derived from SelectedModule and has no change event of its own,
                // so the view is told here.
                RaisePropertyChanged(()=>TableContents);
            }
        }

        public IEnumerable<KVPInfo> TableContents
        {
            get
            {
                var result = SelectedModule;
                yield return new KVPInfo(TextVM.FromTextKey(KeyText.Module_Description), new StringTextVM(result.ModuleDescriptor.TextID));
                yield return new KVPInfo(TextVM.FromTextKey(KeyText.Module_MicroA_Version), new StringTextVM(result.MicroAVersion.AsText));
                yield return new KVPInfo(TextVM.FromTextKey(KeyText.Module_MicroB_Version), new StringTextVM(result.MicroBVersion.AsText));

                // Extra rows come from versions the service holds itself, not from the module. For
                // example, HasEthernet true, HasDisplay false and MicroE BuildCode 0 give four
                // rows: the description, the A, B and C versions.
                if (SelectedModule.ModelIndex == 0)
                {
                    if (SelectedModule.ModuleDescriptor.HasEthernet)
                    {
                        yield return new KVPInfo(TextVM.FromTextKey(KeyText.Module_MicroC_Version), new StringTextVM(_service.MicroCVersion.AsText));
                    }
                    if (SelectedModule.ModuleDescriptor.HasDisplay)
                    {
                        yield return new KVPInfo(TextVM.FromTextKey(KeyText.Module_MicroD_Version), new StringTextVM(_service.MicroDVersion.AsText));
                    }
                    // Both E rows appear together, and only when Ethernet is present and the build
                    // code is nonzero.
                    if (SelectedModule.ModuleDescriptor.HasEthernet && _service.MicroEVersion.BuildCode != 0)
                    {
                        yield return new KVPInfo(TextVM.FromTextKey(KeyText.Module_MicroE_Version), new StringTextVM(_service.MicroEVersion.AsText));
                        yield return new KVPInfo(TextVM.FromTextKey(KeyText.Module_MicroE2_Version), new StringTextVM(_service.MicroEVersion2.AsText));
                    }
                }
            }
        }

        public StandardCommand CloseCommand
        {
            get
            {
                if (null == _closeCommand)
                {
                    _closeCommand = new StandardCommand(Close);
                    _closeCommand.Label = TextVM.FromTextKey(KeyText.BUTTON_CLOSE);
                }

                return _closeCommand;
            }
        }

        /// <summary>
        /// Closing with the system close button or Escape simply closes the dialog.
        /// </summary>
        public override System.Windows.Input.ICommand CancelCloseCommand { get { return CloseCommand; } }

        private StandardCommand _closeCommand;
    }
}
