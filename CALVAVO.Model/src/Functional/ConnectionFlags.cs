using CALVAVO.Model.Rules;

namespace CALVAVO.Model.Functional
{
	/// <summary>
	/// The outcome of checking one possible connection: the rule it breaks (OK when none),
	/// whether the pair is already connected, and whether it is the preferred target.
	/// </summary>
	public class ConnectionFlags
	{
		private ConnectionRule _ConnectionRule = ConnectionRule.OK;

		public ConnectionRule ConnectionRule
		{
			get { return _ConnectionRule; }
			set { _ConnectionRule = value; }
		}

		public bool IsAllowable { get { return _ConnectionRule == ConnectionRule.OK; } }

		public bool IsConnected { get; set; }

		public bool IsPreferred { get; set; }
	}
}
