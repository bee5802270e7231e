/*
 * Lists every module of a project as a two-column table: a label such as "M0:" and the module
 * type's full name. It listens for bulk changes to the project's module list and attaches or
 * detaches its Updated handler on added and removed modules. Any such change, and any module
 * update, rebuilds the whole table. When the second module is EtherCAT, that module gets an empty
 * label and later modules are numbered one lower.
 */
using log4net;
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Device;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
  public class ModuleSummaryItemVM : SummaryItemBase
  {
    private readonly Project _project;
    private readonly IBulkObservableCollection<Module> _modules;

    private readonly TableVM _table = new TableVM();

    public ModuleSummaryItemVM(Project project)
    {
      _project = project;
      _modules = project.Modules;
      _modules.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.modules_CollectionChangedBulk(s, e));

      // Modules present at construction are hooked here, since the bulk-change handler only sees
      // later additions and removals.
      foreach (var module in _modules)
      {
        module.Updated += module_Updated;
      }
      Refresh();
    }

    private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "FeatureID")
      {
        Refresh();
      }
    }



    private void modules_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.NewItems != null)
      {
        foreach (var m in e.NewItems.OfType<Module>())
        {
          m.Updated += module_Updated;
        }
      }
      if (e.OldItems != null)
      {
        foreach (var m in e.OldItems.OfType<Module>())
        {
          m.Updated -= module_Updated;
        }
      }
      Refresh();
    }

    private void module_Updated(object sender, EventArgs e)
    {
      Refresh();
    }

    private void Refresh()
    {
      _table.Clear();
      foreach (var mod in _modules)
      {
        // The row is the module's position in the list, so rows follow list order.
        int idx = _modules.IndexOf(mod);
        if (HasEtherCat())
        {
          if (mod.Descriptor.ModuleType == ModuleType.ETHERCAT)
          {
            _table[idx, 0] = new StringTextVM("");
          }
          else
          {
            // Example with four modules [A, EtherCAT, B, C]: the labels are "M0:", empty, "M1:",
            // "M2:".
            _table[idx, 0] = idx > 1 ? new FormatTextVM(new StringTextVM("M{0}:"), new StringTextVM((idx - 1).ToString())) :
              new FormatTextVM(new StringTextVM("M{0}:"), new StringTextVM(idx.ToString()));
          }
        }
        else
        {
          _table[idx, 0] = new FormatTextVM(new StringTextVM("M{0}:"), new StringTextVM(idx.ToString()));
        }

        // The second column always holds the full-form module type name, even for the unlabelled
        // EtherCAT row.
        _table[idx, 1] = TextVM.FromModuleType(mod.ModuleType, shortform: false);
      }
    }

    private bool HasEtherCat()
    {
      //is second module hecat?
      return _modules.Count > 1 && _modules[1].ModuleType == ModuleType.ETHERCAT;
    }

    public override TableVM Table
    {
      get { return _table; }
    }

    public override bool ShowIcon
    {
      get
      {
        return false;
      }
    }

    public override bool ShowIconCircuit
    {
      get { return false; }
    }

    public override bool ShowIconElement
    {
      get { return false; }
    }

    public override Model.CircuitType? CircuitType
    {
      get { return null; }
    }

    public override ElementType ElementType
    {
      get { return ElementType.Order; }
    }
  }

}
