using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using CALVAVO.GaldeNo;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using ControllerStandIn;
using Xunit;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.Model.Services.Tests
{
	// These tests dial port 63752, as the program does, so every test that starts the controller
	// stand-in runs in this one collection, one after another.
	[CollectionDefinition("controller", DisableParallelization = true)]
	public class ControllerCollection
	{
	}

	/// <summary>
	/// Runs services on an opened client against the controller stand-in the way CALVAVO.ViewModel's XS26Device
	/// does: a client from ClientInstanceFactory, one service at a time, each started when the
	/// one before it has raised ServiceFinished, a failed one ending the chain.
	/// </summary>
	internal static class Rig
	{
		public const string Password = "1901";		// the stand-in's user 1 password

		/// <summary>
		/// The stand-in on 127.0.0.1:63752 without discovery unless set. Another test run may
		/// hold the port for a while, so binding is retried.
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

		public static Client Connect()
		{
			Client client = ClientInstanceFactory.CreateClientInstance(new TCPClientInstance("127.0.0.1", 63752, TCPStreamType.UPPER_ENCRYPT));
			client.Open();
			Assert.True(client.IsOpen);
			return client;
		}

		/// <summary>
		/// Runs the services in turn and returns the completion of the last one run.
		/// </summary>
		public static ServiceCompletionInfo Run(Client client, params ControllerService[] services)
		{
			ServiceCompletionInfo info = null;
			foreach (ControllerService service in services)
			{
				using (var finished = new ManualResetEventSlim())
				{
					EventHandler<BaseServiceEventArgs> onFinished = (s, e) => finished.Set();
					service.ServiceFinished += onFinished;
					service.StartService(client);
					Assert.True(finished.Wait(TimeSpan.FromSeconds(30)), service.ServiceType + " did not finish");
					service.ServiceFinished -= onFinished;
				}
				info = service.CompletionInfo;
				if (info.IsError)
					break;
			}
			return info;
		}

		public static void Ok(Client client, params ControllerService[] services)
		{
			ServiceCompletionInfo info = Run(client, services);
			Assert.False(info.IsError, info.ServiceType + ": " + info.CompletionType + " " + info.ResultCode);
		}

		public static EnterConfigurationModeService EnterConfig(string password = Password)
		{
			var service = new EnterConfigurationModeService();
			service.RequiredPassword.Value = password;
			return service;
		}

		/// <summary>
		/// A new project with an emergency stop and a gate switch into an AND block that drives the
		/// first safety output, built as the project's editors build it.
		/// </summary>
		public static Project StopAndGateProject(out Base stop, out Base gate)
		{
			Project project = NewProject();
			stop = AddInput(project, SafetyInput.EmergencyStop.FamilyDescriptor);
			gate = AddInput(project, SafetyInput.GateSwitch.FamilyDescriptor);
			Block and = AddBlock(project, LogicBlock.AND.FamilyDescriptor, 0, 2);
			Connect(project, stop.Properties.OutputNodes[0], and, 0);
			Connect(project, gate.Properties.OutputNodes[0], and, 1);
			Connect(project, and.Properties.OutputNodes[0], project.SafetyOutputs[0], 0);
			return project;
		}

		public static Block AddBlock(Project project, BlockElementDescriptor descriptor, int row, int column)
		{
			Owner props = project.CreateDefaultBlockProperties(descriptor, new GridPlacement(project.FunctionalPages[0], row, column));
			Block block = project.AddNewFunctionalBlock(descriptor, props);
			props.Parent = block;
			return block;
		}

		static Base AddInput(Project project, PhysicalElementDescriptor descriptor)
		{
			Owner props = project.CreateDefaultElementProperties(project.Modules[0], descriptor, null);
			return project.AddNewEquipmentElement(descriptor, props, true).AsElementBase;
		}

		// As the diagram's drag and drop does: edit a copy of the target's properties.
		public static void Connect(Project project, OutputNode from, Base to, int slot)
		{
			Owner copy = to.Properties.CreateCopy();
			copy.OfType<InputNode>().First(n => n.Type == PropertyType.NODE_INPUT_PRIMARY).AddSourceNode(from, slot);
			project.UpdateElementProperties(to, copy);
		}

		/// <summary>A new project as CALVAVO.ViewModel's RootVM.OnNewProject builds it.</summary>
		public static Project NewProject()
		{
			return new Project(Project.DefaultProjectProperties.CreateCopy(), ModuleXS26Base.FamilyDescriptor.CreateDefaultProperties(), Project.DefaultEthernetProperties.CreateCopy(), true, 2);
		}
	}
}
