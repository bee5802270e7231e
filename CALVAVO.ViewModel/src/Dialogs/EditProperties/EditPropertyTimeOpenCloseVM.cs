/*
 * Validates a debounce time limit for the edit dialog on top of the time editor it derives from.
 * The constructor subscribes to the owner's open-to-closed and closed-to-open debounce properties
 * and its circuit, when present, and any change there reloads the value and recomputes validity.
 * Validation adds one rule: for the closed-to-open limit on a dual complementary circuit, the two
 * debounce times may differ by at most a fixed number of milliseconds.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Text;
using XV = CALVAVO.Model.Element;
using XM = CALVAVO.Model.Property;
using XT = CALVAVO.Model.Property.Selections;
using XTS = CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyTimeOpenCloseVM : EditPropertyTimeVM
    {
        /// <summary>
        /// Kept with its concrete TimeLimit type so the owner's debounce and circuit properties can
        /// be reached.
        /// </summary>
        private readonly XM.TimeLimit _property;

        public EditPropertyTimeOpenCloseVM(EditPropertiesVM parent, XM.TimeLimit property, TextVM label)
            : base(parent, property, label)
        {
            _property = property;

            // Monitor dependent properties for later changes

            if (property.Owner.DebounceTimeOpenClosed != null)
            {
                // Each subscription is made only if the dependency exists at construction; a
                // dependency that appears later is not watched.
                property.Owner.DebounceTimeOpenClosed.PropertyChangedWeakSubscribe<EditPropertyTimeOpenCloseVM>(this, (t, s, e) => { t.DependentPropertyChanged(s, e); });
            }

            if (property.Owner.DebounceTimeClosedOpen != null)
            {
                property.Owner.DebounceTimeClosedOpen.PropertyChangedWeakSubscribe<EditPropertyTimeOpenCloseVM>(this, (t, s, e) => { t.DependentPropertyChanged(s, e); });
            }

            if (property.Owner.Circuit != null)
            {
                property.Owner.Circuit.PropertyChangedWeakSubscribe<EditPropertyTimeOpenCloseVM>(this, (t, s, e) => { t.DependentPropertyChanged(s, e); });
            }
        }

        private void DependentPropertyChanged(object sender, EventArgs e)
        {
            // Re-reads the model value so the displayed time follows the model after a dependency
            // changes.
            this.SetValue(_property.Value);
            IsValidRecalc();
        }

        protected override IEnumerable<EditPropertyProblem> ValidationProblemsGenerate()
        {
            // get the overwall element problems
            foreach (EditPropertyProblem problem in base.ValidationProblemsGenerate())
                yield return problem;

            // return out when not all set
            if ((_property.Owner.DebounceTimeOpenClosed == null) || (_property.Owner.DebounceTimeClosedOpen == null))
                yield break;

            // Without a circuit the dual complementary rule cannot apply, so no extra problem is
            // added.
            if (_property.Owner.Circuit == null)
                yield break;

            // check dynamic results
            if ((_property is Model.Property.TimeLimits.DebounceClosedOpen) && (this.IsCurrentCircuitDualComp() == true))
            {
                // Only the editor for the closed-to-open limit reaches this rule; the
                // open-to-closed editor adds no problem here.
                CALVAVO.Model.Property.TimeLimits.DebounceOpenClosed openClosedProperty = _property.Owner.DebounceTimeOpenClosed;
                CALVAVO.Model.Property.TimeLimits.DebounceClosedOpen closedOpenProperty = _property.Owner.DebounceTimeClosedOpen;
                TimeSpan difference = openClosedProperty.Value - closedOpenProperty.Value;
                // Allowed gap in milliseconds, narrowed to 150 for the one element type checked
                // below. Example: open-to-closed 500 ms and closed-to-open 50 ms differ by 450,
                // which exceeds 400 and yields a problem whose text includes 400; the absolute
                // value makes the order of the two times irrelevant.
                int validdifference = 400;
                if (Parent.ElementType == Model.ElementType._XC9120_DMY_ZV_LOAD_BLK)
                {
                    validdifference = 150;
                }
                if (Math.Abs(difference.TotalMilliseconds) > validdifference)
                {                    
                    yield return new EditPropertyProblem(new FormatTextVM(new KeyTextVM(CALVAVO.Language.TextKey.EditProperties_TimeLimitRange) ,new StringTextVM(validdifference.ToString())));
                }
            }
        }

        /// <summary>
        /// Circuit types counted as dual complementary by IsCurrentCircuitDualComp.
        /// </summary>
        protected IEnumerable<CircuitType> DualComplementaryCircuitTypes()         
        {
            yield return CircuitType.XC9120_DCA_EX_50MS;
            yield return CircuitType.XC9120_DCA_IN_50MS;
            yield return CircuitType.XC9120_DCA_IN_ONLY_50MS;
        }

        private bool IsCurrentCircuitDualComp()
        {
            if (_property.Owner.Circuit == null)
            {
                return false;
            }

            // Compares the circuit value's type with each listed type; CircuitValue must be
            // non-null whenever the circuit exists.
            if (DualComplementaryCircuitTypes().Any(ct => _property.Owner.Circuit.CircuitValue.Type == ct))
            {
                return true;
            }

            return false;
        }
    }
}
