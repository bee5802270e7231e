/*
 * Defines ladder elements that show a time value taken from a function block or a safety output.
 * Each subclass reads the value from a specific property of its block and passes it, together with
 * the block, to TimedElement, which stores it for TimedValue. DelayTimeLimit instead takes the
 * value from its caller.
 */
using System;

using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;

namespace CALVAVO.Model.LadderLogic
{
    public abstract class TimedElement : Element
    {
        /// <summary>
        /// TimeSpan is a value type, so the stored value is a copy taken at construction and does
        /// not follow later changes to the block's properties.
        /// </summary>
        protected TimeSpan _TimedValue;//_TimedValue may change in derived classes
        public TimedElement(Base parent, TimeSpan timedValue) : base(parent)
        {
            _TimedValue = timedValue;
        }
        public TimeSpan TimedValue
        {
            get { return _TimedValue; }
        }
    }
    public class BypassTimeLimit : TimedElement
    {
        public BypassTimeLimit(Bypass bypassBlock)
            : base(bypassBlock, bypassBlock.Properties.BypassTimeLimit.Value)
        {
        }
    }
    public class MutingBypassTimeLimit : TimedElement
    {
        public MutingBypassTimeLimit(Muting mutingBlock)
            : base(mutingBlock, mutingBlock.Properties.BypassTimeLimit.Value)
        {
            _TimedValue = mutingBlock.Properties.BypassTimeLimit.Value;
        }
    }
    public class EndDelayTimeLimit : TimedElement
    {
        public EndDelayTimeLimit(Muting mutingBlock)
            : base(mutingBlock, mutingBlock.Properties.MutingEndDelay.Value)
        {
        }
    }
    public class MutingTimeLimit : TimedElement
    {
        protected bool _IsInfinite;
        public MutingTimeLimit(MutingBase mutingBlock)
            : base(mutingBlock, mutingBlock.Properties.Muting.Value)
        {
            // Captured alongside the time value and read from the same Muting property.
            _IsInfinite = mutingBlock.Properties.Muting.IsInfinite;
        }
        public bool IsInfinite
        {
            get { return _IsInfinite; }
        }
    }
    public class EnableTimeLimit : TimedElement
    {
        public EnableTimeLimit(EnablingDevice enablingDeviceBlock)
            : base(enablingDeviceBlock, enablingDeviceBlock.Properties.MaximumEnablingTime.Value)
        {
        }
    }
    /// <summary>
    /// TimedOnValue and TimedOffValue read the same property for each kind of block: the
    /// OutputDelay delay value or the OneShotMode delay value. Only the class tells on from off.
    /// </summary>
    public class TimedOnValue : TimedElement
    {
        public TimedOnValue(SafetyOutput safetyOutput) : base(safetyOutput, safetyOutput.Properties.OutputDelay.DelayValue)
        {
        }
        public TimedOnValue(Delay delay) : base(delay, delay.Properties.OutputDelay.DelayValue)
        {
        }
        public TimedOnValue(OneShot oneShot) : base(oneShot, oneShot.Properties.OneShotMode.DelayValue)
        {
        }
    }
    public class TimedOffValue : TimedElement
    {
        public TimedOffValue(SafetyOutput safetyOutput) : base(safetyOutput, safetyOutput.Properties.OutputDelay.DelayValue)
        {
        }
        public TimedOffValue(Delay delay) : base(delay, delay.Properties.OutputDelay.DelayValue)
        {
        }
        public TimedOffValue(OneShot oneShot) : base(oneShot, oneShot.Properties.OneShotMode.DelayValue)
        {
        }
    }
    public class DelayTimeLimit : TimedElement
    {
        /// <summary>
        /// The value comes from the caller rather than from the safety output's properties.
        /// </summary>
        public DelayTimeLimit(SafetyOutput safetyOutput, TimeSpan value)
            : base(safetyOutput, value)
        {
        }
    }

}
