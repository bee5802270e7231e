/*
 * Keeps a module's terminal blocks and decides whether circuit pins can be placed on their
 * terminals, then records or releases those placements through a User. Blocks are added with
 * AddTerminalBlock and searched in list order by every lookup and availability method.
 * AddUsedTerminals first runs AreTerminalsAvailable on an index-paired terminal and pin list and
 * only then assigns each pair to the User; ReleaseUsedTerminals hands each terminal back to the
 * User. WillCircuitFit answers a trial question by greedily matching each pin against local
 * candidate lists; ISD two-terminal circuits take a separate path that reads fixed row and column
 * slots of the first one or two blocks. CreateCopy builds a second Owner from copies of each
 * block, so a trial edit can be made away from this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Terminals
{
    public class Owner
    {
        #region Variables

        /// <summary>
        /// Order matters: lookups return the first block that matches, and the ISD checks index
        /// this list directly at [0] and [1], so those blocks must exist before those checks run.
        /// </summary>
        private List<Block> _TerminalBlocks = new List<Block>();

        #endregion

        #region Constructor

        public Owner()
        {
        }
        #endregion

        #region Properties and Indexers

        /// <summary>
        /// Hands out the live list, not a copy, so blocks added through it skip the null check in
        /// AddTerminalBlock.
        /// </summary>
        public List<Block> TerminalBlocks
        {
            get { return _TerminalBlocks; }
        }
        #endregion

        #region Methods
        public void AddTerminalBlock(Block newBlock)
        {
            // Only null is rejected; the same block can be added twice and would then be scanned
            // twice by every search.
            if (newBlock == null)
            {
                throw new ArgumentNullException("newBlock", "Owner.AddTerminalBlock()");
            }
            this._TerminalBlocks.Add(newBlock);
        }

        /// <summary>
        /// Terminals and pins are paired by index, so with terminals [A, B] and pins [p1, p2], A is
        /// assigned as p1 and B as p2.
        /// </summary>
        public void AddUsedTerminals(User user, List<Terminal> requestedTerminals, List<CircuitPin> circuitPins)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (requestedTerminals == null)
            {
                throw new ArgumentNullException("requestedTerminals");
            }
            if (circuitPins == null)
            {
                throw new ArgumentNullException("circuitPins");
            }
            if (requestedTerminals.Count < 1)
            {
                throw new Exception("empty terminal list detected");
            }
            // The counts must match because the loop below reads both lists with the same index.
            if (requestedTerminals.Count != circuitPins.Count)
            {
                throw new Exception("Terminal vs pin meaning count mismatch");
            }
            // Passing null as the excluded user means a terminal this user already holds gets no
            // allowance here and fails if it is not assignable as its pin.
            if (AreTerminalsAvailable(requestedTerminals, circuitPins, null) == false)
            {
                throw new Exception("terminals not available");
            }

            // Assignment starts only after every validation above has passed, so no terminal is
            // handed to the user unless the whole list checked out.
            for (int count = 0; count < requestedTerminals.Count; count++)
            {
                user.AddUsedTerminal(requestedTerminals[count], circuitPins[count]);
            }
        }

        /// <summary>
        /// No availability or ownership check is made; each terminal is simply passed to
        /// User.RemoveUsedTerminal.
        /// </summary>
        public void ReleaseUsedTerminals(User user, List<Terminal> usedTerminals)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user", "Owner.ReleaseUsedTerminals()");
            }
            if (usedTerminals == null)
            {
                throw new ArgumentNullException("requestedTerminals", "Owner.ReleasaeUsedTerminals()");
            }
            // An empty list is an error here rather than a no-op, matching the rule in
            // AddUsedTerminals.
            if (usedTerminals.Count < 1)
            {
                throw new Exception("empty terminal list detected");
            }

            foreach (Terminal terminal in usedTerminals)
            {
                user.RemoveUsedTerminal(terminal);
            }
        }

        /// <summary>
        /// Checkes to see if a list of terminals are available
        /// </summary>
        /// <param name="terminals">List of terminals to check</param>
        /// <returns>True if all the terminals are available, otherwise false</returns>
        public Boolean AreTerminalsAvailable(List<Terminal> terminals, List<CircuitPin> circuitPins, User excludeUser)
        {
            if (terminals == null)
            {
                throw new ArgumentNullException("terminals");
            }
            if (circuitPins == null)
            {
                throw new ArgumentNullException("terminals");
            }
            if (terminals.Count < 1)
            {
                throw new Exception("empty terminal list detected");
            }
            // Both lists are read with one shared index, so their lengths must agree.
            if (circuitPins.Count != terminals.Count)
            {
                throw new Exception("list lengths do not match");
            }

            for (int count = 0; count < terminals.Count; count++)
            {
                Terminal terminal = terminals[count];
                CircuitPin circuitPin = circuitPins[count];
                // A terminal counts only if its PinID resolves in this owner's blocks; this lookup
                // throws if the PinID is null or empty.
                if (this.LookupTerminalByID(terminal.PinID) == null)
                {
                    return false;
                }

                // The first failing pair returns false at once; the remaining pairs are not
                // examined.
                if (terminal.IsAssignableAs(circuitPin, true) == false)
                {
                    if (excludeUser != null)
                    {
                        //For circuit replace, we need to allow terminals that are being
                        //replaced for the current element.
                        if (excludeUser.Contains(terminal) == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Reached only when every pair passed, either as assignable or as already held by
            // excludeUser.
            return true;
        }

        /// <summary>
        /// Chooses the layout from the first block's column count: 8 columns takes the
        /// eight-channel check, 6 or fewer the two-channel check.
        /// </summary>
        bool WillIsdCircuitFit(CircuitDefinition circuitDefinition, User ExcludeUser)
        {
            if (_TerminalBlocks[0].Columns > 6)
            {
                return WillIsdCircuitFit8Channels(ExcludeUser);
            }
            else
            {
                return WillIsdCircuitFit2Channels(ExcludeUser);
            }
        }


        /// <summary>
        /// With i stepping 2 then 4, it tests row 0 column pairs (2,3) and (4,5) of the first
        /// block; a pair fits when neither terminal has users.
        /// </summary>
        bool WillIsdCircuitFit2Channels(User excludeUser)
        {
            //2 channels, 2 pins each. if both are free in a pair, we have a fit
            bool[] pinstates = { false, false };
            
            if(_TerminalBlocks[0] != null)
            {
                for (int i = 2; i < 5; i+=2)
                {
                    Terminal t = _TerminalBlocks[0].GetTerminalByIndex(0, i);
                    if (t != null)
                    {
                        // A null terminal leaves its flag at its previous value, false on the
                        // first pair.
                        pinstates[0] = !(t.HasUsers);
                    }
                    t = _TerminalBlocks[0].GetTerminalByIndex(0, i+1);
                    if(t != null)
                    {
                        pinstates[1] = !(t.HasUsers);
                    }
                    if (pinstates[0] && pinstates[1])
                    {
                        //we have a channel that works
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests eight two-pin pairs in a fixed order: block 0 row 0 columns (0,1), (2,3), (4,5);
        /// block 0 row 1 (0,1), (2,3); block 1 row 0 (0,1), (2,3); block 1 row 1 (0,1). That gives
        /// 3 + 2 + 2 + 1 = 8, and the first free pair returns true.
        /// </summary>
        bool WillIsdCircuitFit8Channels (User excludeUser)
        {
            //8 channels, 2 pins each. if both are free in a pair, we have a fit
            bool[] pinstates = { false, false };
            Terminal t;

            if(_TerminalBlocks[0] != null)
            {
                for (int i = 0; i < 5; i+=2)
                {
                     t = _TerminalBlocks[0].GetTerminalByIndex(0, i);
                    if (t != null)
                    {
                        pinstates[0] = !(t.HasUsers);
                    }
                    t = _TerminalBlocks[0].GetTerminalByIndex(0, i+1);
                    if(t != null)
                    {
                        pinstates[1] = !(t.HasUsers);
                    }
                    if (pinstates[0] && pinstates[1])
                    {
                        //we have a channel that works
                        return true;
                    }
                }
                for (int i = 0; i < 3; i+=2)
                {
                     t = _TerminalBlocks[0].GetTerminalByIndex(1, i);
                    if (t != null)
                    {
                        pinstates[0] = !(t.HasUsers);
                    }
                    t = _TerminalBlocks[0].GetTerminalByIndex(1, i+1);
                    if(t != null)
                    {
                        pinstates[1] = !(t.HasUsers);
                    }
                    if (pinstates[0] && pinstates[1])
                    {
                        //we have a channel that works
                        return true;
                    }
                }
            }
            // Reads the second block by index, so this path needs at least two blocks in the list.
            if(_TerminalBlocks[1] != null)
            {
                for (int i = 0; i < 3; i+=2)
                {
                    t = _TerminalBlocks[1].GetTerminalByIndex(0, i);
                    if (t != null)
                    {
                        pinstates[0] = !(t.HasUsers);
                    }
                    t = _TerminalBlocks[1].GetTerminalByIndex(0, i+1);
                    if(t != null)
                    {
                        pinstates[1] = !(t.HasUsers);
                    }
                    if (pinstates[0] && pinstates[1])
                    {
                        //we have a channel that works
                        return true;
                    }
                }
                t = _TerminalBlocks[1].GetTerminalByIndex(1, 0);
                if (t != null)
                {
                    pinstates[0] = !(t.HasUsers);
                }
                t = _TerminalBlocks[1].GetTerminalByIndex(1, 1);
                if(t != null)
                {
                    pinstates[1] = !(t.HasUsers);
                }
                if (pinstates[0] && pinstates[1])
                {
                    //we have a channel that works
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans every terminal without users for the IDs IN3 to IN6 and returns IN3 when IN4 is
        /// also free and IN5 when IN6 is also free, so the result has zero, one or two entries.
        /// </summary>
        private List<Terminal> GetAvailableIsdTerminals(User ExcludeUser)
        {
            /*
            Go through all of the terminals
            */
            List<Terminal> returnTerminals = new List<Terminal>();
            Boolean IN3 = false, IN4 = false, IN5 = false, IN6 = false;
            Terminal AviableIn3Terminal = null;
            Terminal AviableIn5Terminal = null;



            foreach (Block block in this._TerminalBlocks)
            {
                foreach (Terminal t in block.AllTerminals())
                {
                    if (t.HasUsers == false)
                    {
                        switch (t.PinID)
                        {
                            case "IN3":
                                IN3 = true;
                                // If several blocks hold a free IN3, the last one scanned is the
                                // one kept.
                                AviableIn3Terminal = t;
                                break;
                            case "IN4":
                                IN4 = true;
                                break;
                            case "IN5":
                                IN5 = true;
                                AviableIn5Terminal = t;
                                break;
                            case "IN6":
                                IN6 = true;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            if (IN3 & IN4)
            {
                returnTerminals.Add(AviableIn3Terminal);
            }
            if (IN5 & IN6)
            {
                returnTerminals.Add(AviableIn5Terminal);
            }
            return returnTerminals;
        }

        /// <summary>
        /// Unlike the method above, this does not test HasUsers, so a pair counts when both pins
        /// merely exist; it returns the IN4 and IN6 terminals rather than IN3 and IN5.
        /// </summary>
        private List<Terminal> GetAvailableIsdInput2Terminals(User ExcludeUser)
        {
            /*
            Go through all of the terminals
            */
            List<Terminal> returnTerminals = new List<Terminal>();
            Boolean IN3 = false, IN4 = false, IN5 = false, IN6 = false;
            Terminal AviableIn4Terminal = null;
            Terminal AviableIn6Terminal = null;



            foreach (Block block in this._TerminalBlocks)
            {
                foreach (Terminal t in block.AllTerminals())
                {
                    switch (t.PinID)
                    {
                        case "IN3":
                            IN3 = true;
                            break;
                        case "IN4":
                            IN4 = true;
                            AviableIn4Terminal = t;
                            break;
                        case "IN5":
                            IN5 = true;
                            break;
                        case "IN6":
                            IN6 = true;
                            AviableIn6Terminal = t;
                            break;
                    }
                }
            }
            if (IN3 & IN4)
            {
                returnTerminals.Add(AviableIn4Terminal);
            }
            if (IN5 & IN6)
            {
                returnTerminals.Add(AviableIn6Terminal);
            }
            return returnTerminals;
        }

        /// <summary>
        /// Checks to see if the Circuit will fit
        /// </summary>
        /// <param name="circuitDefinition">CircuitDefinition to check</param>
        /// <returns>True if circuit will fit, false otherwise</returns>
        public Boolean WillCircuitFit(CircuitDefinition circuitDefinition, User ExcludeUser)
        {
            // exclusiveList gathers candidate CONVERTIBLE_ONLY terminals and sharedList all other
            // candidate types, pooled over every pin of the circuit.
            List<Terminal> exclusiveList = new List<Terminal>(), sharedList = new List<Terminal>();


            // exc and shared hold the terminals ExcludeUser already owns, split by the same type
            // rule, so a replacement circuit can reuse them first.
            List<Terminal> exc = new List<Terminal>();
            List<Terminal> shared = new List<Terminal>();

            // ISD two-terminal circuits skip the pool matching below and use the fixed slot checks
            // instead.
            if (circuitDefinition.Type == CircuitType.ISD_2_TERMINAL)
            {
                return WillIsdCircuitFit(circuitDefinition, ExcludeUser);
            }

            //Go through the list of circuit pins and see if the pins have enough terminals
            //for them
            foreach (CircuitPin circPins in circuitDefinition.CircuitPins)
            {
                // Candidates are looked up with no excluded user, whatever the caller passed.
                List<Terminal> availableTerminals = this.GetAvailableTerminals(circPins, null);
                foreach (Terminal t in availableTerminals)
                {
                    if (t.Type == TerminalType.CONVERTIBLE_ONLY)
                    {
                        // The Contains checks keep a terminal listed once even when it suits
                        // several pins, so it cannot be counted for two pins.
                        if(exclusiveList.Contains(t) == false){
                            exclusiveList.Add(t);
                        }
                    }
                    else
                    {
                        if(sharedList.Contains(t) == false){
                            sharedList.Add(t);
                        }
                    }
                }
            }
           

            if (ExcludeUser != null)
            {
                //Now add the users terminals to the end of the list
                foreach (Terminal terminal in ExcludeUser)
                {
                    if (terminal.Type == TerminalType.CONVERTIBLE_ONLY)
                    {
                        exc.Add(terminal);
                    }
                    else
                    {
                        shared.Add(terminal);
                    }
                }
            }

            // Each pin is matched greedily in this order: the user's own non-convertible
            // terminals, then exclusive candidates when shareable and replacing, then the user's
            // convertible terminals, then shared candidates, then exclusive candidates. There is
            // no backtracking, so an earlier pin can take a terminal a later pin needed.
            foreach (CircuitPin circPins in circuitDefinition.CircuitPins)
            {
                Boolean foundMatch = false;

                if (foundMatch == false)
                {
                    for (int i = 0; i < shared.Count; i++)
                    {
                        // The user's own terminals are tested with false as the second argument,
                        // while pool candidates use true.
                        if (shared[i].IsAssignableAs(circPins, false))
                        {
                            //terminal needs to be removed no matter what
                            foundMatch=true;
                            // Removing the match stops a later pin from claiming the same
                            // terminal.
                            shared.Remove(shared[i]);
                            break;
                        }
                    }
                }

                //Next, we look to see if there is shareable and already in the circuit with us
                if (ExcludeUser != null && circPins.Shareable && !foundMatch)
                {
                    for (int i = 0; i < exclusiveList.Count; i++)
                    {
                        if (exclusiveList[i].IsAssignableAs(circPins, true))
                        {
                            foundMatch = true;
                            exclusiveList.Remove(exclusiveList[i]);
                            break;
                        }
                    }
                }


                if (foundMatch == false)
                {
                    for (int i = 0; i < exc.Count; i++)
                    {
                        if (exc[i].IsAssignableAs(circPins, false))
                        {
                            //terminal needs to be removed no matter what
                            foundMatch = true;
                            exc.Remove(exc[i]);
                            break;
                        }
                    }
                }


                //Next, loop through the remaining shared, and find one that is assignable for our circuit pin
                if (foundMatch == false)
                {
                    for (int i = 0; i < sharedList.Count; i++)
                    {
                        if (sharedList[i].IsAssignableAs(circPins, true))
                        {
                            //terminal needs to be removed no matter what
                            foundMatch = true;
                            sharedList.Remove(sharedList[i]);
                            break;
                        }
                    }
                }


                //If we haven't found a suitable match, we need to consider other terminals
                if (foundMatch == false)
                {
                    //If we are looking to see if we can put in a brand new circuit, we should put our circuit
                    //terminals on a terminal that is already being used
                    if ((ExcludeUser == null && circPins.Shareable && shared.Count == 0) && (exclusiveList.Count > 1))
                    {
                        // Example: exclusive candidates with 0, 2 and 1 users are tried in the
                        // order 2, 1, 0, so the most-used terminal is taken first.
                        exclusiveList = exclusiveList.OrderByDescending(t => t.TotalUsers).ToList();
                    }

                    
                    for (int i = 0; i < exclusiveList.Count; i++)
                    {
                        if (exclusiveList[i].IsAssignableAs(circPins, true))
                        {
                            //terminal needs to be removed no matter what
                            foundMatch = true;
                            exclusiveList.Remove(exclusiveList[i]);
                            break;
                        }
                    }
                }

                if (foundMatch == false)
                {
                    //No matches found, break out of loop, circuit will not fit
                    return false;
                }
            }

            //Made it to the end, circuit fits
            return true;
        }

        /// <summary>
        /// Concatenates each block's result in block order; no duplicates are removed across
        /// blocks.
        /// </summary>
        public List<Terminal> GetAvailableTerminals(CircuitPin circuitPin, User ExcludeUser)
        {
            List<Terminal> retList = new List<Terminal>();

            foreach (Block block in this._TerminalBlocks)
            {
                retList.AddRange(block.GetAvailableTerminals(circuitPin, ExcludeUser));
            }
            return retList;
        }

        /// <summary>
        /// Returns true on the first terminal of the requested type without users;
        /// AvailableTerminals is rebuilt in full for each call.
        /// </summary>
        public Boolean IsTerminalAvailable(TerminalType searchType)
        {
            foreach (Terminal terminal in AvailableTerminals)
            {
                if (terminal.Type == searchType && terminal.HasUsers == false)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up a terminal based on its type.
        /// </summary>
        /// <param name="searchType">TerminalType to search for</param>
        /// <returns>Matching terminal, null if not found</returns>
        public Terminal LookupTerminalByType(TerminalType searchType)
        {

            // Returns the first match in block order, or null when no block has the type.
            foreach (Block block in _TerminalBlocks)
            {
                Terminal term = block.LookupTerminalByType(searchType);
                if (term != null)
                {
                    //Found a match
                    return term;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up a terminal based upon its pinID.
        /// </summary>
        /// <param name="pinID">PinID to search for</param>
        /// <returns>Matching Terminal, null if not found</returns>
        public Terminal LookupTerminalByID(string pinID)
        {
            if (pinID == null)
            {
                throw new ArgumentNullException("pinID", "Owner.LookupTerminalByID()");
            }
            // An empty ID throws a plain Exception rather than returning null.
            if (pinID.Length < 1)
            {
                throw new Exception("empty pinID detected");
            }

            foreach (Block block in _TerminalBlocks)
            {
                Terminal term = block.LookupTerminalByID(pinID);
                if (term != null)
                {
                    //Found a match
                    return term;
                }
            }
            return null;
        }

        /// <summary>
        /// No input check is made; the first block that returns a terminal wins.
        /// </summary>
        public Terminal LookupTerminalByNumericID(int numericID)
        {
            foreach (Block block in this._TerminalBlocks)
            {
                Terminal term = block.LookupTerminalByNumericID(numericID);
                if (term != null)
                {
                    return term;
                }
            }
            return null;
        }

        /// <summary>
        /// CreateCopy creates an exact duplicate of itself.  This
        /// copy can be used in the "next layer" without affecting
        /// the underlying model.
        /// </summary>
        /// <returns>
        /// exact duplicate copy of this.
        /// </returns>
        public Owner CreateCopy()
        {
            // The copy holds each block's CreateCopy result in the same order, so indexes [0] and
            // [1] still point at matching blocks.
            Owner returnOwner = new Owner();
            foreach (Block block in this._TerminalBlocks)
            {
                returnOwner.AddTerminalBlock(block.CreateCopy());
            }
            return returnOwner;
        }
        #endregion

        /// <summary>
        /// Built fresh on each access by walking every row and column of every block; empty slots
        /// are skipped and only terminals with no users are kept.
        /// </summary>
        public List<Terminal> AvailableTerminals
        {
            get
            {
                List<Terminal> availableTerminals = new List<Terminal>();
                foreach (Block terminalBlock in _TerminalBlocks)
                {
                    for (int row = 0; row < terminalBlock.Rows; row++)
                    {
                        for (int column = 0; column < terminalBlock.Columns; column++)
                        {
                            Terminal terminal = terminalBlock.GetTerminal(row, column);
                            if(terminal != null)
                            {
                                if (terminal.HasUsers == false)
                                {
                                    availableTerminals.Add(terminal);
                                }
                            }
                        }
                    }
                }
                return availableTerminals;
            }
        }
    } // class Owner
} // namespace CALVAVO.Model.Terminals
