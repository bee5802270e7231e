/*
 * Collects, from a master connection list, the connections that start at one bit-indexed element
 * and sorts them into four lists by the kind of output node they leave from. It can also hold a
 * one-shot latch timer. The lists are filled once in the constructor. For elements that are
 * IManualReset or ICancelOffDelay, Latch sets the state to ACTIVE and starts the timer, its
 * Elapsed handler sets FINISHED, and ResetLatch returns to IDLE. For other elements the latch
 * state stays IDLE.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Functional;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.Services
{

    public class ConnectionPoint
    {
        #region Constructors

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        public ConnectionPoint(BitIndexedEntry bitIndexedEntry, ReadOnlyBulkObservableCollection<Connection> masterConnectionList)
        {
            _BitIndexedEntry = bitIndexedEntry;
            foreach (Connection c in masterConnectionList)
            {
                // Only connections whose output node's owner has this entry's element as its
                // parent are kept, and a connection matching none of the four node types is
                // dropped. The type checks are independent ifs, so a connection is added to every
                // list whose type it matches.
                if (c.Output.Owner.Parent == bitIndexedEntry.Element)
                {
                    if (c.Output is OutputNodePrimary)
                    {
                        _ConnectionsFromControlBit.Add(c);
                    }
                    if (c.Output is OutputNodeSecondary)
                    {
                        _ConnectionsFromAlternate1Bit.Add(c);
                    }
                    if (c.Output is OutputNodeHigh)
                    {
                        _ConnectionsFromAlternate2Bit.Add(c);
                    }
                    if (c.Output is OutputNodeLow)
                    {
                        _ConnectionsFromAlternate3Bit.Add(c);
                    }
                }
            }

            // Only these two element kinds get a timer; for all others the field stays null, so
            // Latch and ResetLatch change only the state.
            if ((bitIndexedEntry.Element is IManualReset) || (bitIndexedEntry.Element is ICancelOffDelay))
            {
                _LatchingTimer = new System.Timers.Timer();
                _LatchingTimer.Enabled = false;
                _LatchingTimer.Interval = CONNECTION_POINT_LATCHING_TIME_MSEC;
                // With AutoReset off, the timer fires once each time it is enabled; for example,
                // Latch at 0 ms leads to FINISHED at about 600 ms.
                _LatchingTimer.AutoReset = false;
                _LatchingTimer.Elapsed += new System.Timers.ElapsedEventHandler(EventHandlerLatchingTimerElapsed);
            }
            else
            {
                _LatchingTimer = null;
            }
        }

        #endregion Constructors

        #region PublicFunctions

        /// <summary>
        /// Latches a manual reset/cancellable bit until the latching timer has elapsed.
        /// </summary>
        public void Latch()
        {
            // The state is set to IDLE first, so an element without a timer never reports ACTIVE.
            _LatchState = LatchStateType.IDLE;
            if (_LatchingTimer != null)
            {
                _LatchState = LatchStateType.ACTIVE;
                _LatchingTimer.Enabled = true;
            }
        }

        #endregion PublicFunctions

        #region InternalFunctions

        /// <summary>
        /// Resets a possibly active latching.
        /// </summary>
        public void ResetLatch()
        {
            _LatchState = LatchStateType.IDLE;
            if (_LatchingTimer != null)
            {
                _LatchingTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Latching timer has elapsed.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void EventHandlerLatchingTimerElapsed(object sender, EventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this write to the
            // state can happen at the same time as the caller's reads of LatchState. FINISHED
            // stays until Latch or ResetLatch is called.
            _LatchingTimer.Enabled = false;
            _LatchState = LatchStateType.FINISHED;
        }

        #endregion InternalFunctions

        #region Properties

        public CALVAVO.Model.Element.Base Element
        {
            get
            {
                return _BitIndexedEntry.Element;
            }
        }

        public int BitIndex
        {
            get
            {
                return _BitIndexedEntry.BitIndex;
            }
        }

        /// <summary>
        /// The getter returns the internal list itself, so any change a caller makes to it changes
        /// this instance's list.
        /// </summary>
        public List<Connection> ConnectionsFromControlBit
        {
            get
            {
                return _ConnectionsFromControlBit;
            }
        }

        public List<Connection> ConnectionsFromAlternate1Bit
        {
            get
            {
                return _ConnectionsFromAlternate1Bit;
            }
        }

        public List<Connection> ConnectionsFromAlternate2Bit
        {
            get
            {
                return _ConnectionsFromAlternate2Bit;
            }
        }

        public List<Connection> ConnectionsFromAlternate3Bit
        {
            get
            {
                return _ConnectionsFromAlternate3Bit;
            }
        }

        public LatchStateType LatchState
        {
            get
            {
                return _LatchState;
            }
        }

        #endregion Properties

        #region Members

        private readonly List<Connection> _ConnectionsFromControlBit = new List<Connection>();

        private readonly List<Connection> _ConnectionsFromAlternate1Bit = new List<Connection>();

        private readonly List<Connection> _ConnectionsFromAlternate2Bit = new List<Connection>();

        private readonly List<Connection> _ConnectionsFromAlternate3Bit = new List<Connection>();

        private readonly BitIndexedEntry _BitIndexedEntry;

        private readonly System.Timers.Timer _LatchingTimer;

        private LatchStateType _LatchState;

        #endregion Members

        #region HelperClasses

        /// <summary>
        /// IDLE means no latch or a latch that was reset, ACTIVE means the timer is running, and
        /// FINISHED means the latch time has elapsed.
        /// </summary>
        public enum LatchStateType
        {
            IDLE = 0,
            ACTIVE = 1,
            FINISHED = 2
        }

        #endregion HelperClasses

        #region Constants

        /// <summary>
        /// Assigned directly to Timer.Interval, which is in milliseconds.
        /// </summary>
        public static readonly double CONNECTION_POINT_LATCHING_TIME_MSEC = 600;

        #endregion Constants
    }

}
