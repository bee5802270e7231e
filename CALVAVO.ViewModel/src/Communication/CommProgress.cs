using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using CALVAVO.Model.Services;

namespace CALVAVO.ViewModel.Communication
{
    /// <summary>
    /// Runs a chain of services one after another on a worker thread: each service is started by
    /// its action and waited for; a failed service ends the chain. On success the result function
    /// builds the typed result. Completed is raised once on the UI thread; a handler added after
    /// the chain ended is called at once.
    /// </summary>
    public class CommProgress<T> : ViewModelBase, ICommProgress
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(CommProgress<T>));

        private readonly ObservableCollection<CommProgressServiceStep> _serviceSteps = new ObservableCollection<CommProgressServiceStep>();
        private readonly int _totalSteps;
        private int _stepsDone;
        private bool _isCompleted;
        private bool? _batchSuccess;
        private ServiceCompletionInfo _completionInfo;
        private CommProgressCompletedEventArgs<T> _completedArgs;
        private EventHandler<CommProgressCompletedEventArgs<T>> _completed;
        private readonly object _lock = new object();

        private CommProgress(int totalSteps)
        {
            // Setting a minimum of 1 keeps PercentDone from dividing by zero for an empty chain.
            _totalSteps = Math.Max(1, totalSteps);
        }

        /// <summary>
        /// Each tuple gives the service (asked for when its turn comes) and the action that starts it.
        /// </summary>
        public static CommProgress<T> ExecServices(Tuple<Func<BaseService>, Action>[] services, Func<T> getResult)
        {
            // A null service ends the chain early, so PercentDone stays below 1 until completion
            // sets it.
            var progress = new CommProgress<T>(services.Length);
            int index = 0;
            progress.Run(() =>
            {
                if (index >= services.Length)
                    return null;
                var entry = services[index++];
                BaseService service = entry.Item1();
                // A null service stops the chain, and later entries are not run.
                return service == null ? null : Tuple.Create(service, entry.Item2);
            }, getResult);
            return progress;
        }

        /// <summary>
        /// Starts with firstService; after each one, its entry in nextServices names the next
        /// service (null ends the chain), and its entry in actions starts it.
        /// </summary>
        public static CommProgress<T> ExecServices2(BaseService firstService,
            Dictionary<BaseService, Func<BaseService>> nextServices,
            Dictionary<BaseService, Action> actions,
            Func<T> getResult)
        {
            // The first service plus one per entry can exceed this count; PercentDone caps the
            // fraction at 1.
            var progress = new CommProgress<T>(nextServices.Count);
            BaseService current = null;
            bool started = false;
            progress.Run(() =>
            {
                if (!started)
                {
                    started = true;
                    current = firstService;
                }
                else
                {
                    Func<BaseService> next;
                    // A service with no entry in nextServices ends the chain.
                    current = (current != null && nextServices.TryGetValue(current, out next)) ? next() : null;
                }
                // A service missing from actions throws here. Run catches the exception and the
                // chain fails.
                return current == null ? null : Tuple.Create(current, actions[current]);
            }, getResult);
            return progress;
        }

        private void Run(Func<Tuple<BaseService, Action>> nextService, Func<T> getResult)
        {
            Task.Run(() =>
            {
                bool success = true;
                ServiceCompletionInfo info = null;
                T result = default(T);
                try
                {
                    Tuple<BaseService, Action> step;
                    while ((step = nextService()) != null)
                    {
                        BaseService service = step.Item1;
                        Invoke(() => _serviceSteps.Add(new CommProgressServiceStep(service)));

                        using (var finished = new ManualResetEvent(false))
                        {
                            // The handler is added before the action starts the service, so a
                            // service that finishes during the action is not missed. There is no
                            // timeout: the chain waits until ServiceFinished is raised.
                            EventHandler<BaseServiceEventArgs> onFinished = (s, e) => finished.Set();
                            service.ServiceFinished += onFinished;
                            step.Item2();
                            finished.WaitOne();
                            service.ServiceFinished -= onFinished;
                        }

                        // After the loop, info holds the last service's CompletionInfo, whether
                        // that service succeeded or failed.
                        info = service.CompletionInfo;
                        // A failed service still counts as a finished step.
                        StepDone();
                        if (info.IsError)
                        {
                            success = false;
                            break;
                        }
                    }

                    if (success)
                    {
                        // getResult runs only on success. On failure the result stays default(T),
                        // and an exception from getResult fails the chain.
                        result = getResult();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("service chain failed", ex);
                    // info keeps the last finished service's CompletionInfo, or null if none
                    // finished.
                    success = false;
                }

                Complete(success, info, result);
            });
        }

        private void StepDone()
        {
            Interlocked.Increment(ref _stepsDone);
            Invoke(() => RaisePropertyChanged(() => PercentDone));
        }

        private void Complete(bool success, ServiceCompletionInfo info, T result)
        {
            EventHandler<CommProgressCompletedEventArgs<T>> handler;
            var args = new CommProgressCompletedEventArgs<T>(success, info, result);
            // Storing the args and reading the handlers under the same lock as add means each
            // handler is either raised here or called by add, never both or neither.
            lock (_lock)
            {
                _completedArgs = args;
                handler = _completed;
            }

            Invoke(() =>
            {
                // The state seen by bindings changes only on the UI thread, together with the
                // notifications.
                _completionInfo = info;
                _isCompleted = true;
                RaisePropertyChanged(() => CompletionInfo);
                RaisePropertyChanged(() => IsCompleted);
                RaisePropertyChanged(() => PercentDone);
                _batchSuccess = success;
                RaisePropertyChanged(() => BatchSuccess);
                if (handler != null)
                {
                    handler(this, args);
                }
            });
        }

        public event EventHandler<CommProgressCompletedEventArgs<T>> Completed
        {
            add
            {
                CommProgressCompletedEventArgs<T> done;
                lock (_lock)
                {
                    done = _completedArgs;
                    if (done == null)
                    {
                        _completed += value;
                    }
                }
                if (done != null)
                {
                    // A handler added after completion is also called through Invoke, never on the
                    // calling thread directly.
                    Invoke(() => value(this, done));
                }
            }
            remove
            {
                lock (_lock)
                {
                    _completed -= value;
                }
            }
        }

        public IEnumerable<CommProgressServiceStep> ServiceSteps
        {
            get { return _serviceSteps; }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
        }

        public ServiceCompletionInfo CompletionInfo
        {
            get { return _completionInfo; }
        }

        public bool? BatchSuccess
        {
            get { return _batchSuccess; }
        }

        /// <summary>
        /// Fraction of the chain's services that have finished, 0 to 1.
        /// </summary>
        public float PercentDone
        {
            // For example, 2 of 4 steps done gives 0.5. Completion forces 1 even if the chain
            // ended early.
            get { return _isCompleted ? 1f : Math.Min(1f, (float)_stepsDone / _totalSteps); }
        }
    }
}
