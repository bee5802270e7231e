/*
 * Runs the controller's configuration rule check with one command and turns a reported violation
 * into a failed service result.
 */
using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class RunRuleCheckerService : SingleCommandService<CommandRRC>
    {
        public RunRuleCheckerService()
            : base(ServiceType.CONFIGURATION_RULE_CHECKS)
        {
        }

        /// <summary>
        /// Violation details from the reply; they remain readable after the service fails on a
        /// violation.
        /// </summary>
        public bool RuleViolationDetected => Command.RuleViolationDetected;
        public byte RegionID => Command.RegionID;
        public byte FieldID => Command.FieldID;
        public byte ErrorID => Command.ErrorID;
        public byte InstanceIndex => Command.InstanceIndex;
        public byte[] TestCaseBitArray => Command.TestCaseBitArray;

        /// <summary>
        /// Replaces the generic completion. An error reply fails as a communication error. A
        /// successful reply flagged with RuleViolationDetected fails as FAILED_RULE_CHECK_VIOLATION
        /// with FAILED_CONTROLLER_RULE_VIOLATION_ERROR. Only a reply with no violation finishes
        /// successfully.
        /// </summary>
        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            if (resultCode != ResultCode.SUCCESSFUL)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                    resultCode,
                    PendingCommand);

                FireEvent_ServiceFinished();

                return;
            }

            if (resultCode == ResultCode.SUCCESSFUL && RuleViolationDetected)
            {
                resultCode = ResultCode.FAILED_CONTROLLER_RULE_VIOLATION_ERROR;

                StopService(ServiceCompletionType.FAILED_RULE_CHECK_VIOLATION,
                    resultCode,
                    PendingCommand);

                FireEvent_ServiceFinished();

                return;
            }

            StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESSFUL, null);

            FireEvent_ServiceFinished();
        }
    }
}
