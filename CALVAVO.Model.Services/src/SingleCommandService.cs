/*
 * Base for services that send exactly one command. StartService checks that the base service
 * started and sends the command, and the single reply or a timeout then ends the service with
 * ServiceFinished. The generic subclass creates its command once through new() and exposes it
 * typed as Command, while the non-generic base works only with CommandBase.
 */
using System;
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// TCommand needs a parameterless constructor so that each service instance owns one command
    /// object, reused on every start.
    /// </summary>
    public abstract class SingleCommandService<TCommand> : SingleCommandService where TCommand : CommandBase, new()
    {
        private readonly TCommand _Command = new TCommand();

        protected SingleCommandService(ServiceType serviceType)
            : base(serviceType)
        {
        }

        protected TCommand Command => _Command;

        protected override CommandBase CommandBase => _Command;
    }

    public abstract class SingleCommandService : ControllerService
    {
        protected SingleCommandService(ServiceType serviceType)
            : base(serviceType)
        {
        }

        protected abstract CommandBase CommandBase { get; }

        protected override void OnCommandTimedOut()
        {
            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                        ResultCode.FAILED_COMMAND_TIMED_OUT,
                        PendingCommand);

            FireEvent_ServiceFinished();
        }

        /// <summary>
        /// Any error reply fails the service; a successful reply finishes it with no pending
        /// command.
        /// </summary>
        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            if (resultCode != ResultCode.SUCCESSFUL)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            resultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
            else
            {
                StopService(ServiceCompletionType.FINISHED,
                            ResultCode.SUCCESSFUL,
                            null);

                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// Throws when no command is supplied. A failed base start returns without sending, and a
        /// failed send stops the service here because no reply will come.
        /// </summary>
        public override ResultCode StartService(Client clientInstance)
        {
            if (null == CommandBase)
            {
                throw new Exception("Command not assigned");
            }

            ResultCode result = base.StartService(clientInstance);

            if (ResultCode.SUCCESSFUL != result)
            {
                return result;
            }

            result = SendServiceCommand(CommandBase);

            if (result != ResultCode.SUCCESSFUL)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            result,
                            CommandBase);

                FireEvent_ServiceFinished();

                return result;
            }

            return ResultCode.SUCCESSFUL;
        }
    }
}
