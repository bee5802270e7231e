/*
 * Gives the wiring diagram view model a project type that inherits all behaviour from the model's
 * project class and adds no state of its own.
 */
using GalaSoft.MvvmLight;
using CALVAVO.Model;
using CALVAVO.Common.WeakEvents;
using CALVAVO.ViewModel.Messages;
using CALVAVO.Model.Services;
using Base = CALVAVO.Model.Element.Base;
using CALVAVO.ViewModel.Command;
using CALVAVO.Model.Property;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel;

namespace CALVAVO.ViewModel.WiringDiagram
{
    /// <summary>
    /// Represents the view model of a wiring diagram project.
    /// </summary>
    public class WiringDiagramProject : CALVAVO.Model.Project
    {
        /// <summary>
        /// All five arguments go unchanged and in the same order to the base constructor, and the
        /// empty body adds no setup of its own.
        /// </summary>
        public WiringDiagramProject(Owner initialProjectProperties, Owner initialControllerProperties, Owner initialEthernetProperties, bool autoCreateSafetyOutputs, int masterId)
            : base(initialProjectProperties, initialControllerProperties, initialEthernetProperties, autoCreateSafetyOutputs, masterId)
        {
        }

    }
}
