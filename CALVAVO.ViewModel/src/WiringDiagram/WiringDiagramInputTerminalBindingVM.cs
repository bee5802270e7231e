/*
 * Wraps an input element for the wiring diagram, exposing one terminal view model per entry of the
 * element's terminal user and a command that broadcasts a selection message for the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common.Collections;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;
using Input = CALVAVO.Model.Element.Input;

namespace CALVAVO.ViewModel.WiringDiagram
{
    public class WiringDiagramInputTerminalBindingVM : LiveElementVM
    {
        /// <summary>
        /// Built once in the constructor, so later changes to the element's terminals do not appear
        /// here.
        /// </summary>
        private readonly List<TerminalVM> _terminals;
        /// <summary>
        /// Same object as the base element, kept typed as Input so the selection message can carry
        /// it without a cast.
        /// </summary>
        private readonly Input _input; 

        public WiringDiagramInputTerminalBindingVM(Input element) 
            : base(element)
        {
            _input = element;

            // Terminals are listed in reverse of the element's terminal user order, unlike output
            // bindings.
            _terminals = ((IUser)_element).TerminalUser
                .Reverse()
                .Select(t => new TerminalVM(t))
                .ToList();
        }

        public IEnumerable<TerminalVM> Terminals => _terminals.AsEnumerable();

        private ICommand _selectCommand;
        public ICommand SelectCommand
        {
            get
            {
                // Created on first access and then reused, so every binding gets the same command
                // instance.
                if (this._selectCommand == null)
                    this._selectCommand = new Command.StandardCommand(() => {
                        // Announces the input on the messenger so other views can select the same
                        // element.
                        this.MessengerInstance.Send<SelectItemMessage>(new SelectItemMessage(_input));
                    });
                return this._selectCommand;
            }
        }
    }
}
