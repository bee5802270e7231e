/*
 * Shows one EtherCAT input bit location, which can hold a virtual non-safety input. It exposes
 * whether an entry exists and a text label with the input's full name. Assigning VirtualInput
 * calls Refresh. Refresh drops the old subscription, then clears or rebuilds the label. It also
 * subscribes weakly to the element's update event, so later edits to the input call Refresh again
 * and keep the label current.
 */
using System;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CALVAVO.Common;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.Tree;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class EthercatInputLocationVM : ViewModelBase
    {
        private readonly EthercatInputsVM _parent;
        private readonly Project _project;
        private readonly int _inputBitIndex;
        private readonly bool _isReset;

        private bool _HasEntry;
        public bool HasEntry { get => _HasEntry; set => Set(() => HasEntry, ref _HasEntry, value); }

        private TextVM _Label;
        public TextVM Label { get => _Label; set => Set(() => this.Label, ref _Label, value); }

        private CALVAVO.Model.Element.VirtualNonSafetyInput _VirtualInput;
        public CALVAVO.Model.Element.VirtualNonSafetyInput VirtualInput
        {
            get
            {
                return _VirtualInput;
            }

            set
            {
                // Set returns true only when the value actually changes, so assigning the same
                // input again does not resubscribe.
                if (Set(() => VirtualInput, ref _VirtualInput, value))
                {
                    Refresh(null, null);
                }
            }
        }
        /// <summary>
        /// Holds the live weak subscription for the current input; disposing it stops updates from
        /// an input that was replaced.
        /// </summary>
        private Scope _VirtualInputScope;

        public EthercatInputLocationVM(EthercatInputsVM parent, Project project, int inputBitIndex, bool isReset)
        {
            _parent = parent;
            _project = project;
            _inputBitIndex = inputBitIndex;
            _isReset = isReset;
        }

        public void Refresh(object sender, EventArgs args)
        {
            // Disposing first leaves at most one subscription per call, even when the input became
            // null; without it, each update-driven refresh would stack another handler.
            _VirtualInputScope?.Dispose();

            if (_VirtualInput == null)
            {
                Label = null;
                HasEntry = false;
                return;
            }

            HasEntry = true;
            Label = new StringTextVM(_VirtualInput.FullName);
            // The handler receives the target as a parameter instead of capturing this, so the
            // element does not keep this view model alive.
            _VirtualInputScope = Base.UpdatedEventInfo.WeakSubscribe<Base, EthercatInputLocationVM, EventArgs>(this._VirtualInput, this, (t, s, e) => t.Refresh(s, e));
        }
    }
}
