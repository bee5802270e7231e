/*
 * Holds a group of rungs laid side by side in the ladder diagram. The group is sized by its widest
 * rung and counts as completed only when every rung is completed.
 */
using System.Collections.Generic;

namespace CALVAVO.Model.LadderLogic
{
    public class ParallelRungs : Element
    {
        protected List<Rung> _ParallelRungs;
        public ParallelRungs(string textID) : base(null)
        {
            _TextID = textID;
            _ParallelRungs = new List<Rung>();
        }
        public void AddRung(Rung newRung)
        {
            _ParallelRungs.Add(newRung);
        }
        public Rung AddNewRung()
        {
            Rung newRung = new Rung();
            _ParallelRungs.Add(newRung);
            return newRung;
        }
        public override int GridWidths
        {
            get
            {
                // The width is the largest sum of element widths over the rungs, plus 2 when there
                // is more than one rung. Rungs of widths 3 and 5 give 7, a single rung of width 4
                // gives 4, and no rungs give 0.
                int result = 0;
                int trialResult;
                foreach (Rung parallelRung in _ParallelRungs)
                {
                    trialResult = 0;
                    foreach (Element element in parallelRung)
                    {
                        trialResult += element.GridWidths;
                    }
                    if (trialResult > result)
                    {
                        result = trialResult;
                    }
                }
                if (_ParallelRungs.Count > 1)
                {
                    result += 2;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the internal list itself, so any change made through it changes this element.
        /// </summary>
        public List<Rung> ParallelRungsList
        {
            get { return _ParallelRungs; }
        }
        /// <summary>
        /// True for an empty group, since no rung can fail the check.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                foreach (Rung parallelRung in ParallelRungsList)
                {
                    if (!parallelRung.IsCompleted)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
