/*
 * A bindable item that holds a name, a node type and a set of boolean function-state flags for one
 * ISD entry. Each setter goes through MvvmLight's Set, which stores the value and raises
 * PropertyChanged only when the new value differs from the old one. Setting On also raises a
 * notification under the name "OnOffReset".
 */
using GalaSoft.MvvmLight;

using CALVAVO.Model;

namespace CALVAVO.ViewModel
{
  public class IsdItem3 : ViewModelBase
  {
    #region Construction

    /// <summary>
    /// Only Type is assigned here, to NONE. Name stays null and every flag stays false.
    /// </summary>
    public IsdItem3()
    {
      _Type = IsdNodeType.NONE;
    }

    /// <summary>
    /// The name is stored without checks, so null is accepted. Fields are written directly, so no
    /// change notification is raised during construction.
    /// </summary>
    public IsdItem3(string name, IsdNodeType type)
    {
      _Name = name;
      _Type = type;
    }

    #endregion

    #region Properties

    #region Name

    public string Name
    {
      get { return _Name; }
      // The property name passed to Set comes from the lambda, not the backing field.
      set { Set(() => Name, ref _Name, value); }
    }

    private string _Name;

    #endregion

    #region Type

    public IsdNodeType Type
    {
      get { return _Type; }
      set { Set(() => Type, ref _Type, value); }
    }

    private IsdNodeType _Type;

    #endregion

    #region On

    /// <summary>
    /// Function state is on.
    /// </summary>
    public bool On
    {
      get { return _On; }
      set
      {
        Set(() => On, ref _On, value);
        // Raised on every assignment, even when Set found the value unchanged, so bindings on
        // "OnOffReset" are refreshed each time On is written.
        RaisePropertyChanged( "OnOffReset");
      }
    }

    private bool _On;

    #endregion

    #region Reset

    /// <summary>
    /// Function state is reset.
    /// </summary>
    public bool Reset
    {
      get { return _Reset; }
      set { Set(() => Reset, ref _Reset, value); }
    }

    private bool _Reset;

    #endregion

    #region Fault

    /// <summary>
    /// Function state is fault.
    /// </summary>
    public bool Fault
    {
      get { return _Fault; }
      set { Set(() => Fault, ref _Fault, value); }
    }

    private bool _Fault;

    #endregion

    #region Warning

    /// <summary>
    /// Function state is warning.
    /// </summary>
    public bool Warning
    {
      get { return _Warning; }
      set { Set(() => Warning, ref _Warning, value); }
    }

    private bool _Warning;

    #endregion

    #region Marginal

    /// <summary>
    /// Function state is marginal.
    /// </summary>
    public bool Marginal
    {
      get { return _Marginal; }
      set { Set(() => Marginal, ref _Marginal, value); }
    }

    private bool _Marginal;

    #endregion

    #region ActuatorDetected

    /// <summary>
    /// Actuator is detected for geometry node.
    /// </summary>
    public bool ActuatorDetected
    {
      get { return _ActuatorDectected; }
      set { Set(() => ActuatorDetected, ref _ActuatorDectected, value); }
    }

    private bool _ActuatorDectected;

    #endregion

    #region Visible

    /// <summary>
    /// ISD item is visible for user.
    /// </summary>
    public bool Visible
    {
      // Both constructors leave this false, so a new item is hidden until it is set.
      get { return _Visible; }
      set { Set(() => Visible, ref _Visible, value); }
    }

    private bool _Visible;

    #endregion

    #endregion
  }
}
