/*
 * Holds the name, node type and status flags of one summary entry as bindable properties, and each
 * setter goes through Set so that bound views are notified.
 */
using System;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel
{
    public class IsdSummaryItem : ViewModelBase
    {
        private string _Name;
        private IsdNodeType _Type;
        private bool _On;
        private bool _Reset;
        private bool _Fault;
        private bool _Warning;
        private bool _Marginal;
        private bool _ActuatorDectected;

        /// <summary>
        /// Only the name and type are set here; every status flag starts false until it is
        /// assigned.
        /// </summary>
        public IsdSummaryItem(string name, IsdNodeType type)
        {
            _Name = name;
            _Type = type;            
        }


        public string Name { get => _Name; set => Set(() => Name, ref _Name, value); }
        public IsdNodeType Type { get => _Type; set => Set(() => Type, ref _Type, value); }

        public bool On
        {
            get => _On;
            set 
            {
                Set(() => On, ref _On, value);
                // Also raises a notice under the name OnOffReset so that any binding on that name
                // re-reads. This happens on every assignment, even when Set found the value
                // unchanged.
                RaisePropertyChanged("OnOffReset");
            }
        }
        public bool Reset { get => _Reset; set => Set(() => Reset, ref _Reset, value); }
        public bool Fault { get => _Fault; set => Set(() => Fault, ref _Fault, value); }
        public bool Warning { get => _Warning; set => Set(() => Warning, ref _Warning, value); }
        public bool Marginal { get => _Marginal; set => Set(() => Marginal, ref _Marginal, value); }
        public bool ActuatorDetected { get => _ActuatorDectected; set => Set(() => ActuatorDetected, ref _ActuatorDectected, value); }
    }
}
