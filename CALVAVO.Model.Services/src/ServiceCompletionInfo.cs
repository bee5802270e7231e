/*
 * Carries the outcome of a service run, plus the argument types for its events.
 * ServiceCompletionInfo stores a service type, a completion type, a result code and an optional
 * command or exception, all fixed at construction. IsError, IsCompleted and HasSuccessCodeError
 * derive their answers only from those stored fields. The three event-argument classes likewise
 * wrap values that never change after construction. A caller can therefore pass any of these
 * objects between threads or handlers without its contents shifting.
 */
using System;
using log4net;
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ServiceCompletionInfo
    {
        // Constructors
        public ServiceCompletionInfo(ServiceType serviceType,ServiceCompletionType completionType,
            ResultCode resultCode = ResultCode.SUCCESS, CommandBase command = null)
        {
            // The defaults give a successful result with no command. The exception stays null on
            // this path, so Exception returns null.
            _ServiceType = serviceType;
            _CompletionType = completionType;
            _ResultCode = resultCode;
            _Command = command;
        }

        /// <summary>
        /// This path always records FAILED_INTERNAL_ERROR and FAILED_EXCEPTION_OCCURED with no
        /// command. So IsError and IsCompleted are true, and HasSuccessCodeError is false.
        /// </summary>
        public ServiceCompletionInfo(BaseService service, Exception exception)
        {
            _ServiceType = service.ServiceType;
            _CompletionType = ServiceCompletionType.FAILED_INTERNAL_ERROR;
            _ResultCode = ResultCode.FAILED_EXCEPTION_OCCURED;
            _Command = null;
            _exception = exception;
        }

        // This method indicates if service failed
        public bool IsError
        {
            get
            {
                // INVALID, IDLE, RUNNING and FINISHED count as non-errors; every other completion
                // type counts as a failure.
                if (CompletionType == ServiceCompletionType.INVALID ||
                    CompletionType == ServiceCompletionType.IDLE ||
                    CompletionType == ServiceCompletionType.RUNNING ||
                    CompletionType == ServiceCompletionType.FINISHED)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        
        public Exception Exception { get { return _exception; } }

        // This method indicates if service finished, regardless if it was just finished or failed
        public bool IsCompleted
        {
            get
            {
                // True for FINISHED and for every failure type; false only while INVALID, IDLE or
                // RUNNING.
                if (CompletionType == ServiceCompletionType.INVALID ||
                    CompletionType == ServiceCompletionType.IDLE ||
                    CompletionType == ServiceCompletionType.RUNNING)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        // If the CompletionType is PENDING_INCOMPLETE_WARN then Command is a user response and needs to be examined to determine if it is a User Cancel warning
        public bool HasSuccessCodeError
        {
            get
            {
                // Both conditions must hold. PENDING_INCOMPLETE_WARN with a null command gives
                // false, and so does any other result code even when a command is attached.
                if (_ResultCode == ResultCode.PENDING_INCOMPLETE_WARN && _Command != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        // Properties
        public ServiceType       ServiceType    { get { return _ServiceType;    } }
        public ServiceCompletionType CompletionType { get { return _CompletionType; } }
        public CommandBase         Command        { get { return _Command;        } }
        public ResultCode          ResultCode     { get { return _ResultCode;     } }
        public SuccessCode         SuccessCode    { get {
                // The command's own SuccessCode is returned only when HasSuccessCodeError holds.
                // Otherwise each read builds a new default SuccessCode; for example, SUCCESS with
                // a command attached still gets a fresh one.
                if (HasSuccessCodeError)
                {
                    return _Command.SuccessCode;
                }
                else
                {
                    return new SuccessCode();
                }
            }
        }

        // Data members
        private readonly ServiceType       _ServiceType;
        private readonly ServiceCompletionType _CompletionType;
        private readonly ResultCode          _ResultCode;
        private readonly CommandBase         _Command;
        private readonly Exception        _exception;
    }

    public class BaseServiceEventArgs : EventArgs
    {
        /// <summary>
        /// Carries only the service that raised the event.
        /// </summary>
        public BaseServiceEventArgs(BaseService service)
        {
            _Service = service;
        }

        public BaseService Service { get { return _Service; } }

        private readonly BaseService _Service;
    }

    public class BaseServiceProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the step counts as given, with no check that CurrentStep lies within TotalSteps.
        /// </summary>
        public BaseServiceProgressEventArgs(int currentStep, int totalSteps)
        {
            _CurrentStep = currentStep;
            _TotalSteps = totalSteps;
        }

        public int CurrentStep { get { return _CurrentStep; } }
        public int TotalSteps { get { return _TotalSteps; } }

        private readonly int _CurrentStep;
        private readonly int _TotalSteps;
    }

    public class BaseServiceTaskInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Pairs a service type with one of its sub-tasks. The properties are named ServiceTask and
        /// ServiceSubTask, not after their fields.
        /// </summary>
        public BaseServiceTaskInfoEventArgs(ServiceType serviceType, ServiceSubTaskType serviceSubTaskType)
        {
            _ServiceType = serviceType;
            _ServiceSubTaskType = serviceSubTaskType;
        }

        public ServiceType ServiceTask { get { return _ServiceType; } }
        public ServiceSubTaskType ServiceSubTask { get { return _ServiceSubTaskType; } }

        private readonly ServiceType _ServiceType;
        private readonly ServiceSubTaskType  _ServiceSubTaskType;
    }
}
