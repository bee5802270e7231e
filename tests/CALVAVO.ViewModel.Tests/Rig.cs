using System;
using System.Net.Sockets;
using System.Threading;
using CALVAVO.GaldeNo;
using CALVAVO.Model;
using CALVAVO.ViewModel.Communication;
using ControllerStandIn;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace CALVAVO.ViewModel.Tests
{
	// These tests dial port 63752, as the program does, so every test that starts the controller
	// stand-in runs in this one collection, one after another.
	[CollectionDefinition("controller", DisableParallelization = true)]
	public class ControllerCollection
	{
	}

	/// <summary>
	/// Mono has WindowsBase without Dispatcher.Invoke(Action) and no PresentationFramework, so
	/// RootVM (a TabItem field) can't load and ViewModelBase.Invoke can't run; the tests drive the
	/// view-model parts below them that run here: XS26Device, EditPropertiesVM, AddInputVM.
	/// </summary>
	internal static class Rig
	{
		/// <summary>
		/// The stand-in on 127.0.0.1:63752 without discovery. Another test run may hold the
		/// port for a while, so binding is retried.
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

		/// <summary>Connects as DeviceManagerVM.CreateNetworkDeviceInstance does for a listed controller.</summary>
		public static XS26Device Connect()
		{
			XS26Device device = XS26Device.Create(new TCPClientInstance("127.0.0.1", DeviceManagerVM.CONTROLLER_TCP_PORT, TCPStreamType.Command), new Messenger());
			Assert.NotNull(device);
			return device;
		}

		/// <summary>A new project as RootVM.OnNewProject builds it for the expandable controller.</summary>
		public static Project NewProject()
		{
			return new Project(Project.DefaultProjectProperties.CreateCopy(), ModuleXS26Base.FamilyDescriptor.CreateDefaultProperties(), Project.DefaultEthernetProperties.CreateCopy(), true, 2);
		}
	}
}
