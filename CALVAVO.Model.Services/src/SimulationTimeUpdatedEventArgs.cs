using System;

namespace CALVAVO.Model.Services {
	#region SimulationTimeUpdatedEventArgs

	/// <summary>
	/// Provides event arguments for SimulationTimeUpdated event
	/// </summary>
	public class SimulationTimeUpdatedEventArgs : EventArgs {
		/// <summary>
		/// Milliseconds since the simulation started.
		/// </summary>
		public readonly ulong ElapsedMsec;

		public SimulationTimeUpdatedEventArgs(ulong elapsedMsec)
			: base() {
			ElapsedMsec = elapsedMsec;
		}
	}

	#endregion
}
