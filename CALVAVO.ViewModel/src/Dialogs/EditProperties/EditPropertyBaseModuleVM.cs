/*
 * Keeps a dialog's four exclusive choices (ISD, display, Ethernet or none) in step with three
 * model Boolean properties passed in by the dialog. The constructor reads the three model values
 * once through SetValues, which picks a single local flag by priority. Each public setter that
 * turns a flag on goes through SetInternal, which rewrites all four local flags and then pushes
 * them to the model through SetProperties. Turning a flag off only stores false locally and writes
 * nothing back to the model.
 */
using GalaSoft.MvvmLight.Command;
using System;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using XV = CALVAVO.Model.Element;
using XT = CALVAVO.Model.Property.Selections;
using XTS = CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyBaseModuleVM : EditPropertyVM
    {
        /// <summary>
        /// Model properties written by SetProperties; the constructor reads their Value without a
        /// null check, so each must be non-null.
        /// </summary>
        private Model.Property.Boolean hasIsd = null;       
        private Model.Property.Boolean hasDisplay = null;
        private Model.Property.Boolean hasEthernet = null;

        /// <summary>
        /// After SetValues or SetInternal exactly one of these four is true, but a setter given
        /// false can leave all four false.
        /// </summary>
        private bool _hasIsd = false;
        private bool _hasEthernet = false;
        private bool _hasDisplay = false;
        private bool _hasNone = false;

        public EditPropertyBaseModuleVM(EditPropertiesVM parent,Model.Property.Boolean isd,Model.Property.Boolean display,Model.Property.Boolean ethernet) : base(parent) 
        {
            this.hasIsd = isd;
            this.hasDisplay = display;
            this.hasEthernet = ethernet;

            SetValues(isd.Value, display.Value, ethernet.Value);      
        }

        /// <summary>
        /// Picks one local flag by priority ISD, display, Ethernet; for example isd=false,
        /// display=true, ethernet=true sets only _hasDisplay. With none true, or with all three
        /// inputs false, only _hasNone is set. It never writes to the model.
        /// </summary>
        private void SetValues(bool isd, bool display, bool ethernet, bool none = false)
        {
            if (none)
            {
                _hasNone = true;
                _hasIsd = _hasDisplay = _hasEthernet = false;
        }
            else
            {
                if (isd)
                {
                    _hasIsd = true;
                    _hasDisplay = _hasEthernet = _hasNone = false;
                    return;
                }

                if (display)
                {
                    _hasDisplay = true;
                    _hasIsd = _hasEthernet = _hasNone = false;
                    return;
                }

                if (ethernet)
                {
                    _hasEthernet = true;
                    _hasIsd = _hasDisplay = _hasNone = false;
                    return;
                }

                _hasNone = true;
                _hasIsd = _hasDisplay = _hasEthernet = false;
            }
        }

        /// <summary>
        /// Overwrites all four local flags, then copies the choice to the model; each setter calls
        /// it with exactly one true argument.
        /// </summary>
        private void SetInternal(bool isd, bool display, bool ethernet, bool none)
        {
            _hasIsd = isd;
            _hasDisplay = display;
            _hasEthernet = ethernet;
            _hasNone = none;

            SetProperties();
        }

        /// <summary>
        /// Reads the public getters in the order ISD, display, Ethernet, so the first true flag
        /// decides what is written. The ISD case sets all three model values true, while display
        /// and Ethernet each set only their own. When none of the three is set, all three model
        /// values become false.
        /// </summary>
        private void SetProperties()
        {
            if (HasIsd)
            {
                // Only the Isd box is valid 
                hasIsd.Value = hasDisplay.Value = hasEthernet.Value = true;
                return;
            }

            if (HasDisplay)
            {
                // Only the display can be on
                hasDisplay.Value = true;
                hasIsd.Value = hasEthernet.Value = false;
                return;
            }

            if (HasEthernet)
            {
                // Only the ethernet can be on
                hasEthernet.Value = true;
                hasIsd.Value = hasDisplay.Value = false;
                return;
            }

            // Default mode is off for all
            hasIsd.Value = hasDisplay.Value = hasEthernet.Value = false;
        }


        public bool HasIsd
        {
            get { return _hasIsd; }
            set
            {
                // Setting the same value again does nothing, so re-selecting an already chosen
                // option does not rewrite the model.
                if (_hasIsd != value)
                {
                    _hasIsd = value;
                    if (_hasIsd == true)
                    {
                        SetInternal(true, false, false, false);
                    }
                }
            }
        }

        public bool HasEthernet
        {
            get { return _hasEthernet; }
            set
            {
                if (_hasEthernet != value)
                {
                    _hasEthernet = value;
                    if (_hasEthernet == true)
                    {
                        SetInternal(false, false, true, false);
                    }
                }
            }
        }

        public bool HasDisplay
        {
            get { return _hasDisplay; }
            set
            {
                if (_hasDisplay != value)
                {
                    _hasDisplay = value;
                    if (_hasDisplay == true)
                    {
                        SetInternal(false, true, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Selecting none reaches the final case of SetProperties, which writes false to all three
        /// model properties.
        /// </summary>
        public bool HasNone
        {
            get { return _hasNone; }
            set
            {
                if (_hasNone != value)
                {
                    _hasNone = value;
                    if (_hasNone == true)
                    {
                        SetInternal(false, false, false, true);
                    }
                }
            }
        }
    }
}
