/*
 * Immutable record of an element, a duration and a timer kind; the constructor overloads default
 * the kind to DEFAULT_TIMER and accept the duration either as a TimeSpan or as whole milliseconds.
 */
using System;
using CALVAVO.Model.Element;

namespace CALVAVO.Model
{
	/// <summary>
    /// Hold data about a element timer. 
	/// </summary>
    public class ElementTimer
    {
        public CALVAVO.Model.Element.Base Element {get;private set;}
        public TimeSpan Time {get;private set;}
        public ElementTimerType TimerType {get;private set;}
        
        public ElementTimer(CALVAVO.Model.Element.Base element, TimeSpan time):
            this(element, time, ElementTimerType.DEFAULT_TIMER)
        { }

        public ElementTimer(CALVAVO.Model.Element.Base element, TimeSpan time, ElementTimerType timerType)
        {
            this.Element = element;
            this.Time = time;
            this.TimerType = timerType;
        }

        public ElementTimer(CALVAVO.Model.Element.Base element, int time):
            this(element, time, ElementTimerType.DEFAULT_TIMER)
        { }
        
        /// <summary>
        /// The int is read as milliseconds, so 1500 becomes a TimeSpan of 1.5 seconds.
        /// </summary>
        public ElementTimer(CALVAVO.Model.Element.Base element, int time, ElementTimerType timerType)
            :this(element, new TimeSpan(0, 0, 0, 0, time), timerType)
        { }
    }
}
