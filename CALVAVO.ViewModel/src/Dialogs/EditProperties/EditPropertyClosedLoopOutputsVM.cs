/*
 * Wraps a closed-loop-outputs property for the edit dialog by building one node view model per
 * output node at construction. The node list is fixed after construction; the subscription to the
 * parent's changes reaches a handler with an empty body, and the class reports no properties as
 * handled.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using System.ComponentModel;
using XV = CALVAVO.Model.Element;
using XT = CALVAVO.Model.Property.Selections;
using XTS = CALVAVO.Model.Property.TextStrings;
using Base = CALVAVO.Model.Property.Base;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyClosedLoopOutputsVM : EditPropertyVM
    {
        ClosedLoopOutputs _property = null;
        List<EditPropertyClosedLoopOutputNode> _outputNodeList = null;

        public EditPropertyClosedLoopOutputsVM(EditPropertiesVM parent, ClosedLoopOutputs property) : base(parent)
        {
            _property = property;

            var outputNodes = _property.Value;

            _outputNodeList = new List<EditPropertyClosedLoopOutputNode>();

            foreach (var node in outputNodes)
            {
                // Each node view model wraps the model node itself, taken in the order the
                // property's Value lists them.
                var clon = new EditPropertyClosedLoopOutputNode() { Node = node};
                _outputNodeList.Add(clon);
            }

            // The lambda receives the subscriber as t and calls the handler on it, so the lambda
            // itself captures no reference to this.
            _parent.PropertyChangedWeakSubscribe<EditPropertyClosedLoopOutputsVM>(this, (t, s, e) => { t.ClosedLoopOutputs_PropertyChanged(s, e); });

            ValidationProblemsGenerate();
        }

        public List <EditPropertyClosedLoopOutputNode> PossibleValues
        {
            get { return _outputNodeList; }
        }
        /// <summary>
        /// Passes the base problems through unchanged and adds none of its own.
        /// </summary>
        protected override IEnumerable<EditPropertyProblem> ValidationProblemsGenerate()
        {
            foreach (EditPropertyProblem problem in base.ValidationProblemsGenerate())
                yield return problem;
        }

        private void ClosedLoopOutputs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
  
        }

        /// <summary>
        /// Returns an empty array, so this editor claims no properties as handled.
        /// </summary>
        public override IEnumerable<Base> PropertiesHandled()
        {
            return new Base[] { };
        }
    }
}
