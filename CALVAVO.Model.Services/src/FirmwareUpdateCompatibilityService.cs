/*
 * Checks firmware compatibility by sending one compatibility-check command per caller-supplied
 * rule to the controller, in array order. SetRules must be called before StartService. Each
 * successful command completion advances _currentRuleIndex and sends the next rule on the same
 * command object. After the last rule completes, the service examines every rule's ResultMatch and
 * finishes as either FINISHED or FAILED_RULE_CHECK_VIOLATION. A failed send, a failed completion
 * or a timeout stops the service at once with a communication-error completion.
 */
using System;
using CALVAVO.GaldeNo;
using CALVAVO.Common;

namespace CALVAVO.Model.Services
{
    public class FirmwareUpdateCompatibilityService : ControllerService
    {
        /// <summary>
        /// ValidateAllRules recomputes this on every full pass, so a result left from an earlier
        /// run is overwritten before IsFwCompatibilityOk reads it.
        /// </summary>
        private bool _IsCompatibilityPassed = false;
        private FirmwareCompatibilityRule[] _rules;
        /// <summary>
        /// Index of the rule whose command is outstanding; only ResetState rewinds it to 0, and
        /// StartService calls that before each run.
        /// </summary>
        private int _currentRuleIndex = 0;

        /// <summary>
        /// One command instance serves every rule; SetRule replaces its rule before each send.
        /// </summary>
        private readonly CommandFWCompatibilityCheck _ruleCheckCommand = new CommandFWCompatibilityCheck();
        private IProgress<ProgressReportArg> _Progress;

        private void ResetState()
        {
            _currentRuleIndex = 0;
        }

        private bool IsFwCompatibilityOk()
        {
            return _IsCompatibilityPassed;
        }

        public void SetRules(FirmwareCompatibilityRule[] rules)
        {
            _rules = rules;
        }

        public void SetProgressObject(IProgress<ProgressReportArg> progress)
        {
            _Progress = progress;
        }

        public FirmwareUpdateCompatibilityService()
            : base(ServiceType.FIRMWARE_UPDATE_COMPATIBILITY_CHECK) { /* intentionally left blank */ }

        public override ResultCode StartService(Client clientInstance)
        {
            // Only null is rejected here; the array also needs at least one element, because
            // StartSendingRuleCommand reads index 0.
            if (_rules == null)
            {
                SetCompletionInfo(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.INPUT_PARAMETER_NOT_SET);
                FireEvent_ServiceFinished();
                return ResultCode.INPUT_PARAMETER_NOT_SET;
            }

            // Rewinds to the first rule before the base class starts the command exchange, so a
            // rerun begins at element 0.
            ResetState();

            // Pass on to the base class to set things up.
            ResultCode resultCode = base.StartService(clientInstance);
            if (resultCode != ResultCode.SUCCESS)
            {
                return resultCode;
            }

            resultCode = StartSendingRuleCommand();
            return resultCode;
        }

        private ResultCode StartSendingRuleCommand()
        {
            _ruleCheckCommand.SetRule(_rules[_currentRuleIndex]);
            ResultCode resultCode = SendServiceCommand(_ruleCheckCommand);
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished(); // If we failed to send the command, there is no need to wait for the timeout. Tell the UI we failed right now.
                return resultCode;
            }
            return ResultCode.SUCCESS;
        }

        protected override void OnCommandTimedOut()
        {
			StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.SVC_TIMEOUT_FIRMWARE_COMPATABILITY_CHK, PendingCommand);
            FireEvent_ServiceFinished();
        }

        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            if (resultCode != ResultCode.SUCCESS)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand);
                FireEvent_ServiceFinished();
                return;
            }
            // With three rules, the completions at index 0 and 1 send the next rule, and the
            // completion at index 2 moves on to validation.
            if (_currentRuleIndex < _rules.Length - 1)
            {
                _currentRuleIndex++;
                StartSendingRuleCommand();
            }
            else
            {
                // We have completed all the rules, validate now.
                ValidateAllRules();
                if (IsFwCompatibilityOk())
                {
                    StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESS, null);
                    FireEvent_ServiceFinished();
                    return;
                }
                else
                {
					StopService(ServiceCompletionType.FAILED_RULE_CHECK_VIOLATION, ResultCode.SVC_EXCEPTION_FIRMWARE_UPGRADE_REQUED, null);
                    FireEvent_ServiceFinished();
                }
            }
        }

        /// <summary>
        /// Every rule must match: the first rule with ResultMatch false sets the flag false and
        /// ends the scan, and the flag is set true only when no rule fails.
        /// </summary>
        private void ValidateAllRules()
        {
            foreach (FirmwareCompatibilityRule rule in _rules)
            {
                if (rule.ResultMatch == false)
                {
                    _IsCompatibilityPassed = false;
                    return;
                }
            }
            _IsCompatibilityPassed = true;
        }
    }
}
