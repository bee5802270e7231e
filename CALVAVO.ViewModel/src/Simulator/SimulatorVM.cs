/*
 * Runs the current project in a SimulationService and gives the view stepping, timed playback and
 * reset. The constructor builds the service from RootVM.Model and initializes it. It also takes
 * the default step from the service's scan interval, listens for item selections to toggle inputs,
 * and shows a one-time warning. Manual steps add StepAmount to simulated time. Playback uses a 100
 * ms DispatcherTimer that, on each tick, advances to the anchored start time plus real elapsed
 * time scaled by PlayRate. Cleanup detaches the tab handler and the monitor, and OnReset
 * reinitializes and then attaches the handler and selection registration again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.ViewModel.Messages;
using CALVAVO.Model.Element;
using System.Windows.Threading;
using CALVAVO.ViewModel.Command;
using CALVAVO.Model.Services;
using CALVAVO.Language;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Simulator {
    public class SimulatorVM : ViewModelBase {

        /// <summary>
        /// The single service behind this view model; its ElapsedTime is what SimulationTime
        /// reports.
        /// </summary>
        private SimulationService _service;
        private readonly Project _project;
        private readonly DispatcherTimer _playTimer = new DispatcherTimer();
        /// <summary>
        /// Mirrors _project.StatusOutputs, wrapping each item in a StatusOutputVM; its count also
        /// gates IsVisible.
        /// </summary>
        private readonly TransformedBulkObservableCollection<StatusOutput, StatusOutputVM> _stat_items;

        public SimulatorVM(Project project) {
            _playTimer.Tick +=new EventHandler(playTimer_Tick);

            _project = project;

            _stat_items = _project.StatusOutputs
                                    .CreateTransform(
                                        (i) => {
                                            return new StatusOutputVM(i);
                                        },
                                        (p, e) => {
                                            return e;
                                        }
                                    );



            // The service is built from RootVM.Model, while the status outputs come from the
            // project argument.
            _service = new SimulationService(RootVM.Model);

            InitialSimulationService();

            // get suggested StepAmount from execution_period
            int scantime = _service.StepInterval();
            // The default step is one scan interval, which StepInterval gives in milliseconds.
            StepAmount = TimeSpan.FromMilliseconds(scantime);


            // Selecting an input, or a reference to one, in the view toggles it through
            // OnSelection.
            MessengerInstance.Register<SelectItemMessage>(this, (message) => OnSelection(message));

            ShowSimulationStartupWarningDialog();



            // Attached last because every Cleanup removes it; a reset attaches it again.
            RootVM.PropertyChanged += RootVM_PropertyChanged;
        }

        private void RootVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // IsVisible depends on CurrentTabIndex, so a tab change is passed on as a change of
            // IsVisible.
            if (e.PropertyName == "CurrentTabIndex") {
                RaisePropertyChanged(() => IsVisible);
            }
        }

        private void ShowSimulationStartupWarningDialog() {
            // Shown at most once per session, because the setting is cleared right after the
            // dialog message is sent.
            if (SessionSettings.ShowSimulationStartupWarningDialog) {
                var alert = new AlertVM(new Text.KeyTextVM(TextKey.AlertSimulationOnTabLoad));
                alert.HeaderText = new Text.KeyTextVM(TextKey.DialogHeaderWarning);
                MessengerInstance.Send<ShowDialogMessage>(
                    new ShowDialogMessage(alert)
                );
                SessionSettings.ShowSimulationStartupWarningDialog = false;
            }
        }

        private void InitialSimulationService() {
            // for reload after editing in simulation
            Cleanup();
            
            // The order is kept here: the service is initialized, its Monitor is handed to
            // DeviceVM, and only then are initial states applied.
            _service.InitializeSimulation();
            RootVM.DeviceVM.FunctionalMonitor = _service.Monitor;
            _service.SetInitialStates();
        }
        
        public override void Cleanup() {
            RootVM.PropertyChanged -= RootVM_PropertyChanged;
            // The timer is stopped before the service is stepped to zero, so no later tick can
            // advance it past that reset.
            _playTimer.Stop();
            StepTimeUntil(new TimeSpan(0, 0, 0, 0, 0));
            RootVM.DeviceVM.FunctionalMonitor = null;

            // Reset lockout log
            RootVM.OffCause.LockoutLogRecords = new List<GaldeNo.FaultLogRecord>();
            
            base.Cleanup();
        }

        private void OnSelection(SelectItemMessage message) {
            // The selected item may be the Input itself or an ElementReference; for a reference,
            // the input is the parent of the owner of its output node. Any other item is ignored.
            Input inputToggled = message.ItemToSelect as Input;

            if (inputToggled == null && message.ItemToSelect is ElementReference) {
                inputToggled = (message.ItemToSelect as ElementReference).OutputNode.Owner.Parent as Input;
            }

            if (inputToggled != null) {
                // The new state is the inverse of the live bit, so each selection flips it. Only
                // at simulation time zero is it also passed to SaveInputState; later toggles
                // change just the live state.
                bool newInputState = !_service.GetElementLiveBitState(inputToggled);
                _service.SetInputState(inputToggled, newInputState);

                if (SimulationTime == new TimeSpan(0, 0, 0, 0, 0)) {
                    _service.SaveInputState(inputToggled, newInputState);
                }
            }
        }

        #region - play -
        /// <summary>
        /// Playback anchors: the wall-clock and simulated times when playback started or PlayRate
        /// last changed. Each tick measures from these.
        /// </summary>
        private DateTime _playStartRealTime;
        private TimeSpan _playStartSimTime;

        private double _playRate = 1.0;
        public double PlayRate {
            get { return _playRate; }
            set {
                if (value <= 0) {
                    throw new ArgumentOutOfRangeException();
                }

                // Re-anchoring makes a rate change take effect from now only. For example, at rate
                // 1, 10 s of real time puts the simulation near 10 s; switching to 5 re-anchors
                // there, and 2 s later the target is 10 + 2 × 5 = 20 s rather than 0 + 12 × 5 = 60
                // s.
                if (IsPlaying) {
                    _playStartRealTime = DateTime.Now;
                    _playStartSimTime = SimulationTime;
                }

                Set(() => PlayRate, ref _playRate, value);
            }
        }

        public IEnumerable<double> PlayRates {
            get {
                // Rate choices offered to the view, each a factor applied to real elapsed time.
                yield return 0.01;
                yield return 0.1;
                yield return 1;
                yield return 5;
                yield return 20;
            }
        }

        private void playTimer_Tick(object sender, EventArgs e) {

            if (IsPlaying) {
                // Compute how much "actual simulation" time has elapsed
                // and from that compute how much "simulated" time needs to
                // be simulated

                var realElapsed = DateTime.Now - _playStartRealTime;

                var realElapsedSim = TimeSpan.FromMilliseconds(realElapsed.TotalMilliseconds * PlayRate);

                var targetTime = _playStartSimTime + realElapsedSim;

                StepTimeUntil(targetTime);
            }
        }
        #endregion


        #region - step -
        private TimeSpan _stepAmount;

        public TimeSpan StepAmount {
            get { return _stepAmount; }
            set { Set(() => StepAmount, ref _stepAmount, value); }
        }

        public IEnumerable<TimeSpan> StepAmounts {
            // get suggested stepAmounts from execution_period
            get {                
                // StepInterval is queried on each enumeration; with a 10 ms scan the choices are
                // 10 ms, 100 ms, 1 s, 10 s and 600 s.
                int scantime = _service.StepInterval();
                yield return TimeSpan.FromMilliseconds(scantime);
                yield return TimeSpan.FromMilliseconds(10 * scantime);
                yield return TimeSpan.FromMilliseconds(100 * scantime); 
                yield return TimeSpan.FromMilliseconds(1000 * scantime);
                yield return TimeSpan.FromMilliseconds(60000 * scantime);
            }
        }

        private bool _isPlaying;
        public bool IsPlaying {
            get { return _isPlaying; }
            set {
                // IsPaused and PlayButtonToolTip are derived from IsPlaying, so their changes are
                // raised together with it.
                Set(() => IsPlaying, ref _isPlaying, value);
                RaisePropertyChanged(() => IsPaused);
                RaisePropertyChanged(() => IsPlaying);
                RaisePropertyChanged(() => PlayButtonToolTip);
            }
        }

        public String PlayButtonToolTip {
            get {
                // Translated on every read using RootVM.CurrentLanguage.
                if (IsPlaying) {
                    return new Text.KeyTextVM(TextKey.CCPT_Playback_PauseButton).Translate(RootVM.CurrentLanguage);
                } else {
                    return new Text.KeyTextVM(TextKey.CCPT_SimToolBar_Start).Translate(RootVM.CurrentLanguage);
                }
            }
        }

        public bool IsPaused {
            get { return !IsPlaying; }
        }

        public TimeSpan SimulationTime {
            get { return _service.ElapsedTime; }
        }

        private void StepTimeUntil(TimeSpan until) {

            // The play timer, OnStep and Cleanup all move time through this method, so
            // SimulationTime is raised again and ToggleMonitoredInputs runs after every step.
            _service.StepTimeUntil(until);
            
            RaisePropertyChanged(() => SimulationTime);
			
			_service.ToggleMonitoredInputs();
        }

        private StandardCommand _stepCommand;
        public StandardCommand StepCommand {
            get {
                if (_stepCommand == null)
                {
                    _stepCommand = new StandardCommand(
                                        OnStep,
                                        CanStep
                                    );
                }

                return _stepCommand;
            }
        }

        public void OnStep() {
            // Steps from the current simulated time, so steps accumulate: at 100 ms with a 10 ms
            // step, the next target is 110 ms.
            var newTime = SimulationTime + StepAmount;
            StepTimeUntil(newTime);
        }

        public bool CanStep() {
            // Manual steps, like resets, are allowed only while paused.
            return !IsPlaying;
        }
        #endregion


        #region - etc. -

        public bool IsVisible {
            get {
                // Visible only on tab index 1, and only when the project has status outputs.
                return (RootVM.CurrentTabIndex == 1) && (_stat_items.Count > 0);
            }
        }

        public IBulkObservableCollection<StatusOutputVM> StatusOutputItems {
            get { return _stat_items; }
        }

        private StandardCommand _playCommand;
        public StandardCommand PlayCommand {
            get {
                if (_playCommand == null)
                {
                    _playCommand = new StandardCommand(
                                        OnPlay
                                    );
                }

                return _playCommand;
            }
        }

        public void OnPlay() {

            if (IsPlaying == false)
            {
                // Starting anchors both real and simulated time now, so ticks advance from the
                // current simulated time rather than from zero.
                this._playStartRealTime = DateTime.Now;
                this._playStartSimTime = SimulationTime;

                _playTimer.Interval = TimeSpan.FromMilliseconds(100);
                _playTimer.Start();

                IsPlaying = true;
            }
            else
            {
                // Stopping leaves simulated time wherever the last tick put it.
                IsPlaying = false;
                _playTimer.Stop();
                RaisePropertyChanged(() => IsPaused);
                RaisePropertyChanged(() => IsPlaying);
                RaisePropertyChanged(() => PlayButtonToolTip);
            }
        }

        private StandardCommand _resetCommand;
        public StandardCommand ResetCommand {
            get {
                if (_resetCommand == null) {
                    _resetCommand = new StandardCommand(
                                        OnReset,
                                        CanReset
                                    );
                }

                return _resetCommand;
            }
        }

        public void OnReset() {
            Cleanup();
            _playTimer.Interval = new TimeSpan(0, 0, 0, 0, 0);
            InitialSimulationService();
            // After InitialSimulationService rebuilds the service state, the tab handler removed
            // by Cleanup is attached again and selections are registered again.
            RootVM.PropertyChanged += RootVM_PropertyChanged;
            MessengerInstance.Register<SelectItemMessage>(this, (message) => OnSelection(message));

            // clear lockout log
            RootVM.OffCause.LockoutLogRecords = new List<GaldeNo.FaultLogRecord>();
            
            // Tells the view about the reset time and the play state.
            RaisePropertyChanged(() => SimulationTime);
            RaisePropertyChanged(() => IsPaused);
            RaisePropertyChanged(() => IsPlaying);
            RaisePropertyChanged(() => PlayButtonToolTip);
        }

        public bool CanReset() {
            return !IsPlaying;
        }
        #endregion

    }
}
