using System;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using Xunit;
using static CALVAVO.ViewModel.Tests.Rig;

namespace CALVAVO.ViewModel.Tests
{
	/// <summary>Project edits through the dialogs RootVM opens.</summary>
	public class ProjectTests
	{
		/// <summary>
		/// The properties dialog as RootVM.OnEditObject opens it for an element: a copy is edited,
		/// save puts it into the project, a duplicate name can't be saved, cancel changes nothing.
		/// </summary>
		[Fact]
		public void EditPropertiesRenamesAnElementOnSaveOnly()
		{
			Project project = NewProject();
			var output = project.SafetyOutputs[0];
			string original = output.FullName;
			Func<EditPropertiesVM> open = () => new EditPropertiesVM(project, output.Properties.CreateCopy(), edited => project.UpdateElementProperties(output, edited), output.Type);

			var cancelled = open();
			cancelled.Rows.OfType<EditPropertyNameVM>().Single().Value = "Press";
			cancelled.CancelCommand.Execute(null);
			Assert.Equal(original, output.FullName);

			var duplicate = open();
			duplicate.Rows.OfType<EditPropertyNameVM>().Single().Value = project.SafetyOutputs[1].Properties.Name.Value;
			Assert.False(duplicate.SaveCommand.CanExecute(null));

			var vm = open();
			bool closed = false;
			vm.RequestClose += (s, e) => closed = true;
			vm.Rows.OfType<EditPropertyNameVM>().Single().Value = "Press";
			vm.SaveCommand.Execute(null);
			Assert.True(closed);
			Assert.Equal("Press", output.Properties.Name.Value);
		}

		/// <summary>
		/// A bus monitor's thresholds, edited in its properties dialog, move into the limits of the
		/// supply model it is switched to. (Its circuit row needs a module with analog inputs, so
		/// only the two voltage properties are opened.)
		/// </summary>
		[Fact]
		public void VoltageThresholdsFollowTheSupplyModel()
		{
			var descriptor = Model.SafetyInput.BusMonitor.FamilyDescriptor;
			var defaults = descriptor.CreateDefaultProperties();
			var props = new Model.Property.Owner();
			props.AddProperty(defaults.VoltageRange.CreateCopy());
			props.AddProperty(defaults.Is24VoltageModel.CreateCopy());
			var vm = new EditPropertiesVM(NewProject(), props, edited => { }, descriptor.ElementType);
			var range = vm.Rows.OfType<EditPropertyVoltageRangeVM>().Single();
			range.LowerValue = 2.0m;
			range.UpperValue = 5.0m;
			range.Is24VoltageMode = true;
			Assert.Equal(7.0m, range.LowerValue);
			Assert.Equal(14.0m, range.UpperValue);
		}

		/// <summary>
		/// A safety output's off-delay link row, opened over properties without an output delay,
		/// lets the dialog save and close.
		/// </summary>
		[Fact]
		public void OffDelayLinkWithoutADelaySaves()
		{
			var descriptor = Model.SolidStateSafetyOutput._FamilyDescriptor;
			var props = new Model.Property.Owner();
			props.AddProperty(descriptor.CreateDefaultProperties().LinkToSafetyOutputSelector.CreateCopy());
			bool saved = false;
			var vm = new EditPropertiesVM(NewProject(), props, edited => saved = true, descriptor.ElementType);
			Assert.Single(vm.Rows.OfType<EditPropertySafetyOutputWithOffDelay>());
			vm.SaveCommand.Execute(null);
			Assert.True(saved);
		}

		/// <summary>
		/// The summary tree's Groups node lists the input-tracking groups that hold entries, both
		/// when the tree is built and when a group gains one while it is shown.
		/// </summary>
		[Fact]
		public void SummaryTreeListsInputTrackingGroups()
		{
			Project project = NewProject();
			var tree = new Tree.TreeViewSummaryVM(project);
			Assert.DoesNotContain(tree.RootNodes, n => n is Tree.InputGroupSummaryVM);
			var stopDescriptor = Model.SafetyInput.EmergencyStop.FamilyDescriptor;
			var stop = project.AddNewEquipmentElement(stopDescriptor, project.CreateDefaultElementProperties(project.Modules[0], stopDescriptor, null), true).AsElementBase;
			var trackDescriptor = Model.StatusOutputs.TrackInputGroup1.FamilyDescriptor;
			var track = project.CreateDefaultElementProperties(project.Modules[0], trackDescriptor, null);
			track.InputSelector.Value = (Model.Element.Input)stop;
			project.AddNewEquipmentElement(trackDescriptor, track, true);
			Assert.Single(Assert.Single(Assert.Single(tree.RootNodes.OfType<Tree.InputGroupSummaryVM>()).Children).Children);
			Assert.Single(Assert.Single(new Tree.TreeViewSummaryVM(project).RootNodes.OfType<Tree.InputGroupSummaryVM>()).Children);
		}

		/// <summary>An unconnected input's check-list message, as the tree shows it, names the input.</summary>
		[Fact]
		public void CheckListMessageNamesItsInput()
		{
			Project project = NewProject();
			var descriptor = Model.SafetyInput.EmergencyStop.FamilyDescriptor;
			var stop = project.AddNewEquipmentElement(descriptor, project.CreateDefaultElementProperties(project.Modules[0], descriptor, null), true).AsElementBase;
			var entry = project.BuildErrors.Single(e => e.Element == stop);
			Assert.Contains(stop.FullName, Text.TextVM.FromBuildEntry(entry).Translate(new System.Globalization.CultureInfo("en")));
		}

		/// <summary>
		/// The settings dialog that RootVM.OnNewProject opens (and its constructor saves at once):
		/// ElementType.None over the merged project, controller and Ethernet properties; save
		/// builds the new project from them.
		/// </summary>
		[Fact]
		public void NewProjectSettingsDialogOpensAndSaves()
		{
			var owners = new[] { Project.DefaultProjectProperties.CreateCopy(), ModuleXS26Base.FamilyDescriptor.CreateDefaultProperties(), Project.DefaultEthernetProperties.CreateCopy() };
			var merged = new Model.Property.Owner();
			foreach (var p in owners.SelectMany(o => o))
				merged.AddProperty(p);
			Project made = null;
			var vm = new EditPropertiesVM(NewProject(), merged, edited =>
			{
				foreach (var o in owners)
					foreach (var p in o)
						p.Owner = o;
				made = new Project(owners[0], owners[1], owners[2], true, 2);
			}, ElementType.None);
			vm.SaveCommand.Execute(null);
			Assert.Equal(2, made.MasterId);
			Assert.Single(made.Modules);
		}

		/// <summary>An open wiring diagram page follows an input added to and deleted from its module.</summary>
		[Fact]
		public void WiringDiagramPageFollowsAddedAndDeletedInputs()
		{
			Project project = NewProject();
			var page = new WiringDiagram.WiringDiagramVM(project).Pages[0];
			int free = page.AvailableTerminals.Terminals.Count();
			var descriptor = Model.SafetyInput.EmergencyStop.FamilyDescriptor;
			var stop = project.AddNewEquipmentElement(descriptor, project.CreateDefaultElementProperties(project.Modules[0], descriptor, null), true).AsElementBase;
			Assert.Contains(page.Inputs, i => i.Element == stop);
			Assert.True(page.AvailableTerminals.Terminals.Count() < free);
			Assert.True(project.DeleteEquipmentElement(stop));
			Assert.DoesNotContain(page.Inputs, i => i.Element == stop);
			Assert.Equal(free, page.AvailableTerminals.Terminals.Count());
		}

		/// <summary>Back on the wiring diagram after the module it shows is deleted stays put.</summary>
		[Fact]
		public void WiringDiagramBackAfterItsModuleIsDeleted()
		{
			Project project = NewProject();
			Module inputs = project.AddNewEquipmentModule(ModuleXS16si.FamilyDescriptor, ModuleXS16si.FamilyDescriptor.CreateDefaultProperties());
			var vm = new WiringDiagram.WiringDiagramVM(project);
			vm.CurrentPage = vm.Pages.Last();
			Assert.True(project.DeleteEquipmentModule(inputs));
			Assert.False(vm.PageBackCommand.CanExecute(null));
			vm.PageBack();
		}

		/// <summary>
		/// The sample projects of both controller families are listed from the embedded resources
		/// and open as SampleProject.OnOpen reads them.
		/// </summary>
		[Fact]
		public void SampleProjectsAreListedAndOpen()
		{
			var samples = Samples.SampleProject.SampleApplications().Concat(Samples.SampleProject.SampleApplicationsSc10()).ToList();
			Assert.Equal(2, samples.Count);
			foreach (var sample in samples)
			{
				using (var stream = sample.OpenStream())
				{
					Project project = new XmlProject(stream).ToProject(new Model.Services.XMLConfigurationReader());
					Assert.Single(project.Inputs);
					Assert.Empty(project.BuildErrors);
				}
			}
		}

		/// <summary>
		/// The software-update check downloads the feed from the configured address (the
		/// update-feed stand-in here) and finds whether a newer release than the installed one exists.
		/// </summary>
		[Fact]
		public void SoftwareUpdateCheckReadsTheConfiguredFeed()
		{
			var releases = new[] { UpdateServer.Release.Parse("1:SC26:3:2.3:2026-01-05"), UpdateServer.Release.Parse("1:SC26:4:2.4:2026-06-01") };
			using (new UpdateServer.Server(18731, releases))
			{
				var client = new SoftwareUpdate.SoftwareUpdateClient();
				var done = new System.Threading.ManualResetEventSlim();
				client.DownloadCompletedEvent += (s, e) => done.Set();
				client.DownloadFile();
				Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
				var product = client.GetProductInfo(1);
				Assert.Equal("2.4", product.LatestVersion);
				Assert.False(product.IsInstalledVersionLatest("2.3.0.0"));
				Assert.True(product.IsInstalledVersionLatest("2.4.1.0"));
			}
		}
	}
}
