/*
 * Property contracts: an owner exposes a property set, and a time limit bounds a TimeSpan value
 * between upper and lower limits with a step. A resettable property resets against a project.
 */
using System;
using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    public interface IOwner
    {
        Owner Properties { get; }
    }

    public interface ITimeLimit : INotifyPropertyChanged
    {
        TimeSpan UpperLimit { get; }
        TimeSpan LowerLimit { get; }
        TimeSpan Increment { get; }
        TimeSpan Value { get; set; }
        PropertyType Type { get; }
    }

    public enum PressControlEventOPValue
    {
        /// <summary>
        /// OFF is zero, so it is the default, and its Description reads Unused.
        /// </summary>
        [Description("Unused")] OFF,
        [Description("On")] ON,
        [Description("Two Pulses")] TWO_QUICK_PULSE,
        [Description("Three Pulses")] THREE_QUICK_PULSE
    }

    public interface IResettableProperty
    {
        void ResetProperty(Project project);
    }
}
