/*
 * Takes a controller out of configuration mode using a two-state machine. StartService connects
 * through the base class and sends XCM once. Every later step happens in OnCommandCompleted, which
 * reads IsExitConfigCompleted from the same command object. A value of 1 finishes the service and
 * a negative value fails it. A value of 0 moves the machine to WAITING_TO_COMPLETE, which re-sends
 * XCM after short sleeps until the value changes or the retry limit runs out. A timeout ends the
 * service without retrying.
 */
using System.Threading;
using log4net;
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ExitConfigModeService2 : ControllerServiceWithProgress
    {

        public static readonly uint WAIT_FOR_CONFIGURATION_MODE_POLLING_MSEC = 200;

        /// <summary>Pre controller message write delay</summary>
        public static readonly int PRE_MESSAGE_WRITE_DELAY_MSEC = 10;
        /// <summary>
        /// The counter starts at 0, and the 31st reply of 0 while waiting ends the service. That
        /// allows at most 31 checks after the first XCM, with about 30 × 260 ms + 10 ms of sleeping
        /// plus the round trips.
        /// </summary>
        public static readonly uint MAX_NUM_XCM_CALL = 30;


        /// <summary>
        /// One command instance serves the first send and every check, so each reply is read from
        /// this same object.
        /// </summary>
        private CommandXCM _XCMCommand = new CommandXCM();  
        /// <summary>
        /// Plugs the configuration mode exit
        /// </summary>
        public ExitConfigModeService2() : base(ServiceType.CONFIGURATION_MODE_EXIT)
        {
        }

        /// <summary>
        /// Exit configuration mode
        /// No in/out parameters
        /// </summary>
        /// <param name="clientInstance">Target controller</param>
        public override ResultCode StartService(Client clientInstance)
        {
            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_MODE_EXIT, ServiceSubTaskType.CONNECTING_TO_CONTROLLER);
            // If the base start fails, its code is returned as is, before the state is set or
            // anything is sent.
            ResultCode resultCode = base.StartService(clientInstance);

            if (resultCode != ResultCode.SUCCESS)
            {
                return resultCode;
            }

            _State = StateType.EXIT_CONFIGURATION_MODE;
            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_MODE_EXIT, ServiceSubTaskType.CONFIGURATION_EXITING);
            // Only the send outcome is known at this point. The exit result arrives later in
            // OnCommandCompleted, where _State marks this as the first XCM.
            resultCode = SendServiceCommand(_XCMCommand);

            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return resultCode;
            }

            return ResultCode.SUCCESS;
        }

        public enum StateType
        {
            EXIT_CONFIGURATION_MODE,
            WAITING_TO_COMPLETE
        }

        private StateType _State;
        private int _numXcmCalled;

        /// <summary>
        /// TCheck for completion.
        /// </summary>
        private void StartCheckingForCompletion()
        {
            // Thread.Sleep blocks whichever thread delivered the completion that led here.
            _State = StateType.WAITING_TO_COMPLETE;
            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.CONFIGURATION_EXITING);
            Thread.Sleep(PRE_MESSAGE_WRITE_DELAY_MSEC);
            ResultCode resultCode = SendServiceCommand(_XCMCommand);
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// A timeout in either state ends the service at once.
        /// </summary>
        protected override void OnCommandTimedOut()
        {
            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.FAILED_COMMAND_TIMEOUT);
            FireEvent_ServiceFinished();
        }

        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            // A failed exchange ends the service before the state or the exit result is examined.
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return;
            }

            switch (_State)
            {
                case StateType.EXIT_CONFIGURATION_MODE:
                    // A reply of 0 to the first XCM zeroes the retry counter before polling
                    // begins.
                    if (_XCMCommand.IsExitConfigCompleted() == 0)
                    {
                        //
                        // Reset the counter used to limit max retries
                        //
                        _numXcmCalled = 0;
                        // still not done...
                        StartCheckingForCompletion();
                    }
                    else if (_XCMCommand.IsExitConfigCompleted() == 1)
                    {
                        // Done, Success
                        StopService(ServiceCompletionType.FINISHED);
                        FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_MODE_EXIT, ServiceSubTaskType.FINISHED);
                        FireEvent_ServiceFinished();
                    }
                    else if (_XCMCommand.IsExitConfigCompleted() < 0)
                    {
                        // Done, Error
                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.PENDING_INCOMPLETE_WARN, PendingCommand);
                        FireEvent_ServiceFinished();
                    }
                    break;

                case StateType.WAITING_TO_COMPLETE:
                    if (_XCMCommand.IsExitConfigCompleted() == 1)
                    {
                        // Done, Success
                        StopService(ServiceCompletionType.FINISHED);
                        FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_MODE_EXIT, ServiceSubTaskType.FINISHED);
                        FireEvent_ServiceFinished();
                    }
                    else if (_XCMCommand.IsExitConfigCompleted() == 0)
                    {
                        // Place a check here just to make sure we aren't stuck waiting for the exit to complete. If controller 
                        // stops responding we want to be able to break out and return an error instead.
                        _numXcmCalled++;
                        // A reply of 0 here counts toward MAX_NUM_XCM_CALL. The 250 ms sleep comes
                        // before the 10 ms that StartCheckingForCompletion adds.
                        if (_numXcmCalled <= MAX_NUM_XCM_CALL)
                        {
                            Thread.Sleep(250);
                            StartCheckingForCompletion();
                          // still not done...
                        }
                        else
                        {
                            // Running out of retries is reported as an internal timeout, not as a
                            // communication error.
                            StopService(ServiceCompletionType.FAILED_INTERNAL_ERROR, ResultCode.FAILED_INTERNAL_TIMEOUT);
                            FireEvent_ServiceFinished();
                        }
                    }
                    else if (_XCMCommand.IsExitConfigCompleted() < 0)
                    {
                        // Done, Error
                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.PENDING_INCOMPLETE_WARN, PendingCommand);
                        FireEvent_ServiceFinished();
                    }
                    break;

                default:
                    // Reached only if _State holds a value other than its two declared members.
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.FAILED_EXCEPTION_OCCURED);
                    FireEvent_ServiceFinished();
                    break;
            }
        }
    }
}
