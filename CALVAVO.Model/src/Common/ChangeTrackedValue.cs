/*
 * Base for change-tracked values: holds a fixed ValueID and a Changed flag that subclasses raise
 * on edits and that callers clear by setting it to false.
 */
namespace CALVAVO.Model.Common
{
	public class ChangeTrackedValue
	{
		private readonly string _ValueID;
		private bool _Changed;

		protected ChangeTrackedValue(string valueID)
		{
			this._ValueID = valueID;
		}

		public string ValueID
		{
			get { return this._ValueID; }
		}

		public bool Changed
		{
			get { return this._Changed; }

			set
			{
				if (value != this._Changed)
				{
					this._Changed = value;
				}
			}
		}
	}
}
