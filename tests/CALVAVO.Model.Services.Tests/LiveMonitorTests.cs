using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using CALVAVO.GaldeNo;
using Xunit;
using static CALVAVO.Model.Services.Tests.Rig;

namespace CALVAVO.Model.Services.Tests
{
	/// <summary>
	/// Live mode as XS26Device.LiveModeStart runs it: a LiveMonitorService feeding a
	/// FunctionalMonitor of the project until it is stopped or the link fails.
	/// </summary>
	[Collection("controller")]
	public class LiveMonitorTests
	{
		static void SetBit(byte[] array, int bit) => array[bit / 8] |= (byte)(1 << (bit % 8));

		static T Next<T>(BlockingCollection<T> events, Func<T, bool> match)
		{
			DateTime until = DateTime.UtcNow.AddSeconds(20);
			T e;
			while (events.TryTake(out e, until - DateTime.UtcNow > TimeSpan.Zero ? until - DateTime.UtcNow : TimeSpan.Zero))
			{
				if (match(e))
					return e;
			}
			throw new TimeoutException("no matching " + typeof(T).Name);
		}

		[Fact]
		public void StatusFramesBecomeElementAndTerminalStates()
		{
			Project project = NewProject();
			Element.SafetyOutput output = project.SafetyOutputs[0];
			int bit = project.BitIndexes.GetBitIndexViaElement(output);
			using (var standIn = StandIn(c =>
			{
				SetBit(c.State.BitArrays[0], bit);		// control
				SetBit(c.State.BitArrays[1], bit);		// live
				c.State.Terminals[0] = 0x01;			// base module terminal 0 on
				c.Log = new System.IO.StringWriter();
			}))
			{
				Client client = Connect();
				var monitor = new FunctionalMonitor(project);
				var elements = new BlockingCollection<StateChangedElementEventArgs>();
				var terminals = new BlockingCollection<StateChangedTerminalsEventArgs>();
				monitor.StateChangedElement += (s, e) => elements.Add(e);
				monitor.StateChangedTerminals += (s, e) => terminals.Add(e);
				var live = new LiveMonitorService(12) { FunctionalMonitor = monitor };
				live.StartService(client);

				var on = Next(elements, e => e.TargetElement == output);
				Assert.Equal(OperatingStateType.ON, on.TargetState);
				Assert.True(on.BitStateLive);
				// The output's terminals follow its control bit; the first terminal frame reports every
				// terminal, and one that is on but used by no element is a fault.
				Assert.All(Next(terminals, e => e.TerminalStates.Count > 0).TerminalStates, t => Assert.Equal(TrackerStateType.INPUT_ACTIVE, t.State));
				var states = Next(terminals, e => e.Module == project.Modules[0] && e.TerminalStates.Count > 2).TerminalStates;
				Assert.Equal(TrackerStateType.FAULT, states.Single(t => t.Terminal.NumericID == 0).State);
				Assert.Equal(TrackerStateType.INPUT_INACTIVE, states.Single(t => t.Terminal.NumericID == 1).State);

				lock (standIn.State)
				{
					Array.Clear(standIn.State.BitArrays[1], 0, 32);
					Array.Clear(standIn.State.BitArrays[0], 0, 32);
				}
				Assert.Equal(OperatingStateType.OFF, Next(elements, e => e.TargetElement == output && !e.BitStateLive).TargetState);
				// Over the network the status is polled every 100 ms.
				int Frames() { lock (standIn.Log) return standIn.Log.ToString().Split('\n').Count(l => l.Contains(": DSBE2")); }
				int before = Frames();
				Thread.Sleep(1000);
				Assert.InRange(Frames() - before, 5, 15);
				live.StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESS, null);
				Assert.False(live.IsServiceRunning);
				client.Close();
			}
		}
	}
}
