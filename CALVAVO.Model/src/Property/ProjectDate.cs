/*
 * Holds one date and time for a project, starting at the local time the object was created. It
 * raises PropertyChanged only on an actual change and matches another ProjectDate only on an equal
 * stored value.
 */
using System;
using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    public class ProjectDate : Base, INotifyPropertyChanged
    {
        #region Data
        /// <summary>
        /// DateTime.Now is read per instance, so every new ProjectDate, including one made by
        /// CreateCopy before its value is overwritten, starts at its own creation time.
        /// </summary>
        protected DateTime _Value = DateTime.Now;
        #endregion

        #region Construction
        public ProjectDate() : base(PropertyType.PROJECT_DATE) 
        {
        }
        #endregion

        #region Properties
        public DateTime Value
        {
            get { return _Value; }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }
        #endregion

        #region Methods
        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is ProjectDate)) return false;
            // DateTime equality compares ticks and ignores Kind, so a local and a UTC value with
            // the same ticks match.
            if ((Other as ProjectDate)._Value != this._Value) return false;
            return true;
        }

        public override Base CreateCopy()
        {
            ProjectDate property = new ProjectDate();
            // Assigns the field directly, so creating the copy raises no change event.
            property._Value = this._Value;
            return property;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion    
    }
}
