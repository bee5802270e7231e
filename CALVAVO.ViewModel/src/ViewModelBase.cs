/*
 * Common base for view models. Every instance is bound to the static messenger that is current
 * when it is constructed. It also offers helpers that run actions on the WPF dispatcher, let the
 * UI redraw, time log sections and translate text keys. RootVM is found through the instance's
 * messenger.
 */
namespace CALVAVO.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Threading;
    using CALVAVO.Common;
    using CALVAVO.Language;
    using CALVAVO.ViewModel.Dialogs;
    using CALVAVO.ViewModel.Messages;
    using CALVAVO.ViewModel.Text;
using log4net;

    public abstract class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// The dispatcher is looked up on the first Invoke and cached. If no Application exists
        /// then, null is cached and Invoke runs actions inline from that point on.
        /// </summary>
        private static Lazy<Dispatcher> _dispatchObject = new Lazy<Dispatcher>(() => {
            return (Application.Current == null ? null : Application.Current.Dispatcher);
        });
        private static IMessenger _currentMessenger = Messenger.Default;

        public static IDisposable EnterTimedSection(log4net.ILog log, string sectionName)
        {
            return LogTiming.EnterTimedSection(log, sectionName);
        }

        public static void Invoke(Action action)
        {
            // Runs inline on the UI thread, or when there is no dispatcher. Otherwise it blocks
            // until the dispatcher has run the action.
            if (_dispatchObject.Value == null || _dispatchObject.Value.CheckAccess()) {
                action();
            } else {
                _dispatchObject.Value.Invoke(action);
            }
        }
        protected void AllowUIToUpdate()
        {
            if (Application.Current != null) {
                // Invoking an empty action at ContextIdle blocks until higher-priority dispatcher
                // work, such as rendering, is done, so the UI can redraw during long work.
                Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                    },
                    DispatcherPriority.ContextIdle, null);
            }
        }
        protected void AllowUIToUpdate(log4net.ILog log)
        {
            if (log != null && log.IsInfoEnabled) {
                log.Info("AllowUIToUpdate.Begin");
            }
            this.AllowUIToUpdate();
            if (log != null && log.IsInfoEnabled) {
                log.Info("AllowUIToUpdate.End");
            }
        }
        protected void ShowDialog(DialogBase dialog)
        {
            this.MessengerInstance.Send<ShowDialogMessage>(new ShowDialogMessage(dialog));
        }

        /// <summary>
        /// Takes the messenger current at construction time; a later reset does not affect this
        /// instance.
        /// </summary>
        public ViewModelBase()
            : base(_currentMessenger)
        {
        }

        /// <summary>
        /// Call this before creating a new root view model. View models created earlier keep the
        /// old messenger and do not receive messages sent on the new one.
        /// </summary>
        public static void ResetMessengerForNewRootVM()
        {
            _currentMessenger = new Messenger();
        }

        public static void BeginInvoke(Action action)
        {
            // Unlike Invoke, this reads the dispatcher on every call and queues the action without
            // waiting.
            var dispatcherObject = (Application.Current == null ? null : Application.Current.Dispatcher);
            if (dispatcherObject == null || dispatcherObject.CheckAccess()) {
                action();
            } else {
                dispatcherObject.BeginInvoke(action);
            }
        }

        public RootVM RootVM
        {
            get
            {
                return RootVM.Find(this.MessengerInstance);
            }
        }

        public static string GetTranslatedString(TextKey key, CultureInfo culture = null)
        {
            KeyTextVM keyTextVM = new KeyTextVM(key);
            string translated;
            if (culture == null) {
                // A null culture means English is used.
                translated = keyTextVM.Translate(new CultureInfo("en"));
            } else {
                translated = keyTextVM.Translate(culture);
            }
            return translated;
        }
    }
}
