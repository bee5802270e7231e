/*
 * Tracks the module at one fixed position in a bulk-observable module list and exposes that
 * module's inputs as summary items with a heading. Each bulk change to the list calls SetModule,
 * which selects the module at the index, or null when the list is too short. The Module setter
 * then tears down the old item collection and event handler and builds new ones. HasItems mirrors
 * whether the transformed collection has any items, and the heading number is shifted down by one
 * for an EtherCAT module when the second module is EtherCAT.
 */
using log4net;
using System;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
  public class ModuleInputsVM : ViewModelBase
  {

    private readonly IBulkObservableCollection<Module> _modules;

    private readonly int _moduleIndex;

    private readonly bool _isConfirmationDialog;
    private bool _isEthercatAdded;

    public ModuleInputsVM(IBulkObservableCollection<Module> modules, int moduleIndex, bool isConfirmationDialog)
    {
      _modules = modules;
      _moduleIndex = moduleIndex;
      _isConfirmationDialog = isConfirmationDialog;
      _modules.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.SetModule(s, e));
      SetModule(null, null);
    }

    private void SetModule(object sender, EventArgs e)
    {
      // An index past the end, e.g. index 3 with three modules, clears Module instead of throwing.
      if (_modules.Count > this._moduleIndex)
      {
        this.Module = _modules[_moduleIndex];
      }
      else
      {
        this.Module = null;
      }
    }

    public int ModuleIndex
    {
      get
      {
        return this._moduleIndex;
      }
    }

    private Module _module;
    public Module Module
    {
      get
      {
        return this._module;
      }
      private set
      {
        if (value != this._module)
        {
          // The old collection is disposed before the field is replaced, and the handler is
          // removed from the old module so it no longer rewrites this heading.
          if ((this._module != null) && (this.SummaryItems != null))
          {
            this.SummaryItems.Dispose();
            this.SummaryItems = null;
          }
          if (this._module != null)
          {
            this._module.PropertyChanged -= _module_PropertyChanged;
          }
          _module = value;
          if (_module != null)
          {
            // The filter accepts every input, so the copy holds all of the module's inputs; each
            // is wrapped in an InputItemVM carrying the confirmation-dialog flag.
            IBulkObservableCollection<Input> input = _module.Inputs.CreateFilteredCopy(i => true);
            this.SummaryItems = input.CreateTransform<Input, InputItemVM>(
                        (i) => new InputItemVM(i, this._isConfirmationDialog), (p, e) => e);
            this.SummaryItems.CollectionChangedBulk += (s, e) => this.HasItems = this.SummaryItems.Count > 0;
            this.HasItems = this.SummaryItems.Count > 0;
            _module.PropertyChanged += _module_PropertyChanged;
            // Example: with modules [A, EtherCAT, ...] and index 1 the heading number is 0; any
            // other combination uses the index as it is.
            if ((_module.ModuleType == ModuleType.ETHERCAT) && HasEtherCat())
            {
              this.Heading = new FormatTextVM(new KeyTextVM(TextKey.TXT_MODULE_LINE),
                                                  new StringTextVM((_moduleIndex - 1).ToString()),
                                                  new StringTextVM(this.RootVM.ModuleName(_module)));

            }
            else
            {

              this.Heading = new FormatTextVM(new KeyTextVM(TextKey.TXT_MODULE_LINE),
                                                  new StringTextVM(_moduleIndex.ToString()),
                                                  new StringTextVM(this.RootVM.ModuleName(_module)));
            }
          }
          this.RaisePropertyChanged(() => this.Module);
        }
      }
    }

    /// <summary>
    /// True only when at least two modules exist and the one at position 1 is EtherCAT.
    /// </summary>
    private bool HasEtherCat()
    {
      //is second module hecat?
      return _modules.Count > 1 && _modules[1].ModuleType == ModuleType.ETHERCAT;
    }

    private void _module_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // A ModuleType change rebuilds the heading with _moduleIndex, unchanged, as the number.
      if (e != null && e.PropertyName == "ModuleType")
      {
        this.Heading = new FormatTextVM(new KeyTextVM(TextKey.TXT_MODULE_LINE),
                                                            new StringTextVM(_moduleIndex.ToString()),
                                                            new StringTextVM(this.RootVM.ModuleName(_module)));
      }
    }

    private TransformedBulkObservableCollection<Input, InputItemVM> _summaryItems;
    public TransformedBulkObservableCollection<Input, InputItemVM> SummaryItems
    {
      get
      {
        return this._summaryItems;
      }
      set
      {
        this.Set(() => this.SummaryItems, ref _summaryItems, value);
      }
    }

    private bool _hasItems;
    public bool HasItems
    {
      get
      {
        return this._hasItems;
      }
      set
      {
        this.Set(() => this.HasItems, ref _hasItems, value);
      }
    }

    private TextVM _heading;
    public TextVM Heading
    {
      get
      {
        return _heading;
      }
      set
      {
        this.Set(() => this.Heading, ref _heading, value);
      }
    }

  }
}
