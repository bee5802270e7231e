using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ControllerStandIn;
using Xunit;

namespace CALVAVO.GaldeNo.Tests
{
	// These tests dial port 63752, as the program does, so every test that starts the controller
	// stand-in runs in this one collection, one after another.
	[CollectionDefinition("controller", DisableParallelization = true)]
	public class ControllerCollection
	{
	}

	/// <summary>
	/// Starts the controller stand-in and drives a client the way CALVAVO.Model.Services' ControllerService does:
	/// SendCommand returns at once, and the reply comes through CommandCompleted, CommandTimedOut or
	/// ConnectionAborted.
	/// </summary>
	internal static class Link
	{
		/// <summary>
		/// The stand-in on 127.0.0.1:63752, no serial or discovery side unless set. Another test
		/// run may hold the port for a while, so binding is retried.
		/// </summary>
		public static Controller StandIn(Action<Controller> setup = null)
		{
			DateTime until = DateTime.UtcNow.AddSeconds(90);
			while (true)
			{
				var controller = new Controller { DiscoveryPort = -1 };
				setup?.Invoke(controller);
				try
				{
					controller.Start();
					return controller;
				}
				catch (SocketException) when (DateTime.UtcNow < until)
				{
					controller.Stop();
					Thread.Sleep(500);
				}
			}
		}

		public static Client Open(Client client, ClientInstance instance)
		{
			client.Instance = instance;
			Assert.Equal(ResultCode.OK, client.Open());
			Assert.True(client.IsOpen);
			return client;
		}

		public static Client OpenTcp() =>
			Open(new TCPClient(), new TCPClientInstance("127.0.0.1", 63752, TCPStreamType.UPPER_ENCRYPT));

		/// <summary>
		/// Sends the command and waits for the event that ends it; returns the code it carries.
		/// </summary>
		public static ResultCode Send(Client client, CommandBase command)
		{
			var done = new TaskCompletionSource<ResultCode>();
			EventHandler<ResultEventArgs> completed = (s, e) => done.TrySetResult(e.ResultCode);
			EventHandler<EventArgs> timedOut = (s, e) => done.TrySetResult(ResultCode.FAILED_COMMAND_TIMED_OUT);
			EventHandler<ResultEventArgs> aborted = (s, e) => done.TrySetResult(e.ResultCode);
			client.CommandCompleted += completed;
			client.CommandTimedOut += timedOut;
			client.ConnectionAborted += aborted;
			try
			{
				ResultCode sent = client.SendCommand(command);
				if (sent != ResultCode.OK)
					return sent;
				Assert.True(done.Task.Wait(20000), "no reply to command " + command.CommandID.ToString("X2"));
				return done.Task.Result;
			}
			finally
			{
				client.CommandCompleted -= completed;
				client.CommandTimedOut -= timedOut;
				client.ConnectionAborted -= aborted;
			}
		}

		/// <summary>Sends and asserts the exchange succeeded; returns the command for its reply.</summary>
		public static T Ok<T>(Client client, T command) where T : CommandBase
		{
			Assert.Equal(ResultCode.OK, Send(client, command));
			return command;
		}
	}
}
