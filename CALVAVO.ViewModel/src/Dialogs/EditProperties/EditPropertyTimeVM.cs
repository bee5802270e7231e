/*
 * Edits a time-limit property through separate hour, minute, second and millisecond fields, plus
 * an infinite toggle for muting limits. The constructor picks which fields to show from the
 * property's limits and increment. It also subscribes to the property's change events, so every
 * field and the infinite flag are re-raised together. Each field setter rebuilds a full TimeSpan
 * from the other three current fields and hands it to SetValue. SetValue moves the value at least
 * one increment, rounds it to a multiple of the increment and clamps it to the limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TimeLimits;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using Base = CALVAVO.Model.Property.Base;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
  public class EditPropertyTimeVM : EditPropertyVM
  {
    private readonly TextVM _label;
    protected readonly ITimeLimit _property;

    private bool _IsInfiniteShow = false;
    private bool _timeEditEnabled = true;

    private bool _hoursShow = true;
    private bool _minutesShow = true;
    private bool _secondsShow = true;
    private bool _millisecondsShow = true;

    public EditPropertyTimeVM(EditPropertiesVM parent, ITimeLimit property, TextVM label)
      : base(parent)
    {
      _label = label;
      _property = property;
      ((INotifyPropertyChanged)_property).PropertyChanged += new PropertyChangedEventHandler(Property_PropertyChanged);

      // Example: an upper limit of 30 minutes gives TotalHours 0.5, hiding hours while minutes and
      // seconds stay shown.
      HoursShow = (property.UpperLimit.TotalHours >= 1.0);
      MinutesShow = (property.UpperLimit.TotalMinutes >= 1.0);
      SecondsShow = (property.UpperLimit.TotalSeconds >= 1.0);
      MillisecondsShow = (property.LowerLimit.TotalSeconds < 1.0);

      // The increment overrides the lower-limit test just above. With a 100 ms increment
      // milliseconds show even if the lower limit is 2 s; with a 1 s increment they are hidden.
      if (property.Increment.TotalSeconds >= 1.0)
      {
        MillisecondsShow = false;
      }
      else
      {
        MillisecondsShow = true;
      }
      if (property.Increment.TotalMinutes >= 1.0)
      {
        SecondsShow = false;
      }

      IsInfiniteShow = (_property is Muting);
      TimeEditEnabled = !IsInfinite;
    }

    private void Property_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      RaisePropertyChanged(() => Hours);
      RaisePropertyChanged(() => Minutes);
      RaisePropertyChanged(() => Seconds);
      RaisePropertyChanged(() => Milliseconds);
      RaisePropertyChanged(() => IsInfinite);

      // An infinite muting value locks the time fields. While the flag stays set,
      // InfiniteMuteMessage is sent on every change notification from the property.
      TimeEditEnabled = !IsInfinite;
      if (IsInfinite && _property is Muting)
      {
        MessengerInstance.Send<InfiniteMuteMessage>(new InfiniteMuteMessage());
      }
    }

    public override IEnumerable<Base> PropertiesHandled()
    {
      if (_property is TimeLimit)
      {
        yield return _property as TimeLimit;
      }
    }

    protected virtual void SetValue(TimeSpan newValue)
    {
      // A change smaller than one increment is widened to a full step, so small edits always move
      // the value. Example: value 1.0 s, increment 0.5 s, typed 1.1 s becomes 1.5 s.
      if (newValue > _property.Value)
      {
        if (newValue - _property.Value < _property.Increment)
        {
          newValue = _property.Value + _property.Increment;
        }
      }
      else if (newValue < _property.Value)
      {
        if (_property.Value - newValue < _property.Increment)
        {
          newValue = _property.Value - _property.Increment;
        }
      }

      // round the value first so we get proper rounding when entering a custom value.
      long incrementTicks = _property.Increment.Ticks;

      // Rounds to the nearest increment, and an exact half rounds down. Example: with a 100 ms
      // increment, 1.250 s gives 12 steps plus 50 ms, which is not greater than 50, so the result
      // is 1.2 s; 1.260 s gives 1.3 s.
      long ticks = (newValue.Ticks / incrementTicks);
      if (newValue.Ticks % incrementTicks > incrementTicks / 2)
      {
        ticks++;
      }
      newValue = new TimeSpan(ticks * incrementTicks);

      // Clamping uses the overridable limits, so a subclass can narrow the range without touching
      // the property's own limits.
      if (newValue > UpperLimit)
      {
        newValue = UpperLimit;
      }
      if (newValue < LowerLimit)
      {
        newValue = LowerLimit;
      }

      _property.Value = newValue;
    }

    public TextVM Label { get { return _label; } }

    public bool IsInfinite
    {
      get { return (_property is Muting) && (_property as Muting).IsInfinite; }
      set
      {
        if (_property is Muting)
        {
          var property = _property as Muting;
          if (property.IsInfinite != value)
          {
            property.IsInfinite = value;
          }
        }
      }

    }

    public Int32 Hours
    {
      get 
      {
        var value = _property.Value;
        // Days are folded into hours, so 1 day 2 hours shows as 26; the setters pass such hour
        // counts straight back into a TimeSpan, which accepts values above 23.
        return value.Hours + (value.Days * 24);
      }
      set
      {
        SetValue(new TimeSpan(0, value, Minutes, Seconds, Milliseconds));
      }
    }

    public Int32 Minutes
    {
      get { return _property.Value.Minutes; }
      set
      {
        SetValue(new TimeSpan(0, Hours, value, Seconds, Milliseconds));
      }
    }

    public Int32 Seconds
    {
      get { return _property.Value.Seconds; }
      set
      {
        SetValue(new TimeSpan(0, Hours, Minutes, value, Milliseconds));
      }
    }

    public Int32 Milliseconds
    {
      get { return _property.Value.Milliseconds; }
      set
      {
        SetValue(new TimeSpan(0, Hours, Minutes, Seconds, value));
      }
    }

    protected virtual TimeSpan UpperLimit { get { return _property.UpperLimit; } }
    protected virtual TimeSpan LowerLimit { get { return _property.LowerLimit; } }

    public bool TimeEditEnabled
    {
      get { return _timeEditEnabled; }
      set { Set(() => TimeEditEnabled, ref _timeEditEnabled, value); }
    }

    public bool IsInfiniteShow
    {
      get { return _IsInfiniteShow; }
      set { Set(() => IsInfiniteShow, ref _IsInfiniteShow, value); }
    }

    public virtual bool HoursShow
    {
      get { return _hoursShow; }
      protected set { Set(() => HoursShow, ref _hoursShow, value); }
    }

    public virtual bool MinutesShow
    {
      get { return _minutesShow; }
      protected set { Set(() => MinutesShow, ref _minutesShow, value); }
    }

    public virtual bool SecondsShow
    {
      get { return _secondsShow; }
      protected set { Set(() => SecondsShow, ref _secondsShow, value); }
    }

    public virtual bool MillisecondsShow
    {
      get { return _millisecondsShow; }
      protected set { Set(() => MillisecondsShow, ref _millisecondsShow, value); }
    }

  }
}
