using System.IO;
using System.Linq;
using CALVAVO.Model.Element;
using Xunit;
using static CALVAVO.Model.Services.Tests.Rig;

namespace CALVAVO.Model.Services.Tests
{
	/// <summary>
	/// Projects saved as XML and as a confirmed binary configuration, and the PC simulation.
	/// </summary>
	public class ProjectFileTests
	{
		/// <summary>
		/// Projects are compared through their written XML: two projects count as equal when these
		/// strings match.
		/// </summary>
		static string Xml(Project project) => new XmlProject(project, new XMLConfigurationWriter()).CopyToString();

		[Fact]
		public void ProjectWrittenToXmlIsReadBackEqual()
		{
			Project project = StopAndGateProject(out Base stop, out Base gate);
			string xml = Xml(project);
			Project back = new XmlProject(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml))).ToProject(new XMLConfigurationReader());
			Assert.Equal(xml, Xml(back));
			Assert.Equal(project.FunctionalConnections.Count, back.FunctionalConnections.Count);
			// The inputs come back in the order stop, gate.
			Assert.Equal(new[] { stop.FullName, gate.FullName }, back.Inputs.Select(i => i.FullName));
			Assert.Equal(project.BuildErrors.Select(e => e.MessageType), back.BuildErrors.Select(e => e.MessageType));
		}

		[Fact]
		public void BinaryProjectIsWrittenAndReadBack()
		{
			Project project = StopAndGateProject(out Base stop, out Base gate);
			BinaryProject binary = BinaryProject.CreateFromProject(project);
			// These are set only on the binary form, so the file round trip must carry them
			// itself.
			binary.User1.Password.Value = "4321";
			binary.User2.Password.Value = "2222";
			binary.User2.AllowViewConfiguration = true;
			binary.HasPassword = true;
			var file = new FileInfo(Path.GetTempFileName());
			try
			{
				binary.WriteToFile(file);
				Assert.True(BinaryProject.TryReadFromFile(file, out BinaryProject back));
				Assert.True(back.ValidateCRC());
				Assert.Equal(binary.ConfigurationToByteArray(), back.ConfigurationToByteArray());
				Assert.Equal(binary.NotesToByteArray(), back.NotesToByteArray());
				Assert.True(back.HasPassword);
				Assert.Equal("4321", back.User1.Password.Value);
				Assert.True(back.User2.AllowViewConfiguration);
				Assert.Equal(binary.flexBlock1.CRC, back.flexBlock1.CRC);
				Assert.Equal(Xml(project), Xml(back.ToXml().ToProject(new XMLConfigurationReader())));

				// A file holding XML instead of a binary project makes TryReadFromFile return
				// false rather than throw.
				File.WriteAllText(file.FullName, Xml(project));
				Assert.False(BinaryProject.TryReadFromFile(file, out back));
			}
			finally
			{
				// Path.GetTempFileName created the file, so it is removed here whatever the
				// outcome.
				file.Delete();
			}
		}

		[Fact]
		public void SimulationStepsChangeOutputsFromInputs()
		{
			Project project = StopAndGateProject(out Base stop, out Base gate);
			SafetyOutput output = project.SafetyOutputs[0];
			var simulation = new SimulationService(project);
			simulation.InitializeSimulation();
			OperatingStateType shown = OperatingStateType.OFF;
			// Records the output's latest state from the monitor's events; it stays OFF until one
			// arrives.
			simulation.Monitor.StateChangedElement += (s, e) => { if (e.TargetElement == output) shown = e.TargetState; };
			// Stop is set before SetInitialStates so it is part of the starting state; the output
			// stays off while gate is not set.
			simulation.SaveInputState(stop, true);
			simulation.SetInitialStates();
			Assert.False(simulation.GetElementLiveBitState(output));

			simulation.SetInputState(gate, true);
			simulation.StepTimeUntil(System.TimeSpan.FromMilliseconds(simulation.StepInterval() * 3));
			Assert.True(simulation.GetElementLiveBitState(output));
			Assert.Equal(OperatingStateType.ON, shown);
			// ElapsedTime ends exactly on the target, three step intervals, not past it.
			Assert.Equal(simulation.StepInterval() * 3, (int)simulation.ElapsedTime.TotalMilliseconds);

			// Releasing stop must turn the output off within one step.
			simulation.SetInputState(stop, false);
			simulation.StepTimeUntil(simulation.ElapsedTime + System.TimeSpan.FromMilliseconds(simulation.StepInterval()));
			Assert.False(simulation.GetElementLiveBitState(output));
			Assert.NotEqual(OperatingStateType.ON, shown);

			// A NOT fed back through an OR flips on every pass and never settles; a step still ends.
			Block or = AddBlock(project, LogicBlock.OR.FamilyDescriptor, 4, 2);
			Block not = AddBlock(project, LogicBlock.NOT.FamilyDescriptor, 4, 4);
			Connect(project, not.Properties.OutputNodes[0], or, 0);
			Connect(project, or.Properties.OutputNodes[0], not, 0);
			// A new service over the changed project; the first simulation is not reused.
			var looping = new SimulationService(project);
			looping.InitializeSimulation();
			// Wait(5000) bounds the test: if the step never ended, the assert fails instead of the
			// test hanging.
			Assert.True(System.Threading.Tasks.Task.Run(() => looping.StepTimeUntil(System.TimeSpan.FromMilliseconds(looping.StepInterval()))).Wait(5000));
		}
	}
}
