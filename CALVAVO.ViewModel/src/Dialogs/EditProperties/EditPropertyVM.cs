/*
 * Base classes for rows in the properties dialog. EditPropertyVM holds the parent dialog, a
 * Visible flag and a validation state derived from ValidationProblemsGenerate. IsValidRecalc
 * regenerates the problems and replaces ValidationIssues and IsValid only when the new list
 * differs element by element from the stored one. The generic EditPropertyVM<TPropertyType> adds
 * one typed model property and reports it from PropertiesHandled.
 */
using System;
using System.Collections.Generic;

using CALVAVO.Model.Property;
using System.Linq;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
  public abstract class EditPropertyVM : ViewModelBase
  {
    protected readonly EditPropertiesVM _parent;
    private bool _visible = true;
    private bool _isValid = true;
    /// <summary>
    /// Starts empty to match IsValid being true, so a first recalculation that finds no problems
    /// changes nothing.
    /// </summary>
    private IEnumerable<EditPropertyProblem> _validationIssues = new EditPropertyProblem[0];

    public EditPropertyVM(EditPropertiesVM parent)
    {
      _parent = parent;
    }

    public EditPropertiesVM Parent
    {
      get { return _parent; }
    }

    public virtual IEnumerable<Base> PropertiesHandled()
    {
      yield break;
    }

    public virtual bool Visible
    {
      get { return _visible; }
      set
      {
        Set(() => Visible, ref _visible, value);
      }
    }

    public bool IsValid
    {
      get { return _isValid; }
      private set 
      {
        Set(() => IsValid, ref _isValid, value);
      }
    }

    protected void IsValidRecalc()
    {
      List<EditPropertyProblem> recalculated = ValidationProblemsGenerate().ToList();

      // SequenceEqual uses the problems' default equality, so an unchanged list raises no
      // notifications. IsValid is set only here and becomes false as soon as any problem exists.
      if (!recalculated.SequenceEqual(this.ValidationIssues))
      {
        this.ValidationIssues = recalculated;
        this.IsValid = !this.ValidationIssues.Any();
      }
    }

    public IEnumerable<EditPropertyProblem> ValidationIssues
    {
      get { return _validationIssues; }
      set { Set(() => ValidationIssues, ref _validationIssues, value); }
    }

    protected virtual IEnumerable<EditPropertyProblem> ValidationProblemsGenerate()
    {
      yield break;
    }
  }

  public abstract class EditPropertyVM<TPropertyType> : EditPropertyVM
    where TPropertyType : Base
  {
    protected readonly TPropertyType _property;

    public EditPropertyVM(EditPropertiesVM parent, TPropertyType property)
      : base(parent)
    {
      _property = property;
    }

    public override IEnumerable<Base> PropertiesHandled()
    {
      yield return _property;
    }

    public String TypeName
    {
      // Reports the runtime type of the stored property, which may be a subclass of TPropertyType.
      get { return _property.GetType().ToString(); }
    }

    public TPropertyType Property
    {
      get { return _property; }
    }
  }
}
