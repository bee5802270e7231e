using System;
using System.Linq;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using Xunit;
using static CALVAVO.Model.Tests.ProjectTests;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.Model.Tests
{
	/// <summary>
	/// Rules the project enforces: connection targets, reset options, Ethernet, page overflow,
	/// terminals and refused edits.
	/// </summary>
	public class RulesTests
	{
		[Fact]
		public void ConnectionRulesSortTheTargets()
		{
			Project project = NewProject();
			Base reset = AddInput(project, CALVAVO.Model.NonSafetyInput.ManualReset.FamilyDescriptor);
			Block not = AddBlock(project, CALVAVO.Model.LogicBlock.NOT.FamilyDescriptor, project.FunctionalPages[0], 8, 2);
			Block latch = AddBlock(project, CALVAVO.Model.FunctionBlock.LatchReset.FamilyDescriptor, project.FunctionalPages[0], 4, 4);

			// A manual reset may only drive reset inputs, and is preferred there.
			var fromReset = project.QueryValidConnectionInputs(reset.Properties.OutputNodes[0]);
			var primary = fromReset.Single(r => r.Value.Target == project.SafetyOutputs[0].Properties.InputNodePrimary);
			// A forbidden target stays in the list, unavailable, with the rule that blocks it.
			Assert.False(primary.IsAvailable);
			Assert.Equal(Rules.ConnectionRule.G4, primary.Value.Flags.ConnectionRule);
			var latchReset = fromReset.Single(r => r.Value.Element == latch && r.Value.Target.Type == PropertyType.NODE_INPUT_LATCH_RESET);
			Assert.True(latchReset.IsAvailable);
			Assert.True(latchReset.Value.Flags.IsPreferred);

			// A block may not feed its own input, and hidden nodes are offered as not allowable.
			var fromNot = project.QueryValidConnectionInputs(not.Properties.OutputNodes[0]);
			// The block's own input is offered but carries rule A3.
			Assert.Equal(Rules.ConnectionRule.A3, fromNot.Single(r => r.Value.Element == not).Value.Flags.ConnectionRule);
			// Every target of an output node is an InputNode, so the cast holds.
			Assert.All(fromNot.Where(r => ((InputNode)r.Value.Target).Visibility == NodeVisibility.Collapsed), r => Assert.False(r.IsAvailable));
		}

		[Fact]
		public void ManualPowerUpNeedsAManualReset()
		{
			Project project = NewProject();
			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			SafetyOutput output = project.SafetyOutputs[0];
			Connect(project, stop.Properties.OutputNodes[0], output);
			Owner manual = output.Properties.CreateCopy();
			manual.PowerUpMode.Value = PowerUpType.POWER_UP_MANUAL;
			project.UpdateElementProperties(output, manual);
			Assert.Contains(project.BuildErrors, e => e.MessageType == CheckListMessageType.MANUAL_RESET_INPUT_NEEDED_WITH_RESET_OPTION_MANUAL_POWER_UP);

			Base reset = AddInput(project, CALVAVO.Model.NonSafetyInput.ManualReset.FamilyDescriptor);
			Owner options = reset.Properties.CreateCopy();
			options.ResetOptions.Value = new System.Collections.Generic.List<ManualResetOptionType> { ManualResetOptionType.MANUAL_POWER_UP };
			project.UpdateElementProperties(reset, options);
			Assert.DoesNotContain(project.BuildErrors, e => e.MessageType == CheckListMessageType.MANUAL_RESET_INPUT_NEEDED_WITH_RESET_OPTION_MANUAL_POWER_UP);
			// Once a reset holds MANUAL_POWER_UP, no other reset is offered it.
			Assert.DoesNotContain(ManualResetOptionType.MANUAL_POWER_UP, project.ResetManager.AvailableResetTypes);

			// The option held with no user left is the opposite error.
			Owner automatic = output.Properties.CreateCopy();
			automatic.PowerUpMode.Value = PowerUpType.POWER_UP_AUTOMATIC;
			project.UpdateElementProperties(output, automatic);
			Assert.Contains(project.BuildErrors, e => e.MessageType == CheckListMessageType.MANUAL_RESET_MANUAL_POWERUP_NEEDS_USER);
		}

		[Fact]
		public void VirtualInputsNeedTheEthernetController()
		{
			Owner controller = ModuleXS26Base.FamilyDescriptor.CreateDefaultProperties();
			controller.HasEthernet.Value = false;
			Project project = new Project(Project.DefaultProjectProperties.CreateCopy(), controller, Project.DefaultEthernetProperties.CreateCopy(), true, 2);
			// Without Ethernet, the empty-virtual-status warning is not raised.
			Assert.Empty(project.BuildWarnings);
			var descriptor = CALVAVO.Model.VirtualNonSafetyInput.VirtualOnOff.FamilyDescriptor;
			project.AddNewVirtualNonSafetyInput(descriptor, project.CreateDefaultVirtualInputProperties(descriptor, null));
			Assert.Contains(project.BuildErrors, e => e.MessageType == CheckListMessageType.VIRTUALNONSAFETYINPUT_NEEDS_INDUSTRIAL_ETHERNET);
		}

		[Fact]
		public void AFullInputColumnContinuesOnANewPage()
		{
			Project project = NewProject();
			var descriptor = CALVAVO.Model.VirtualNonSafetyInput.VirtualOnOff.FamilyDescriptor;
			Element.VirtualNonSafetyInput last = null;
			// The loop runs ROWS + 1 times, one more than a column holds, so the last input starts
			// row 0 of a new page.
			for (int i = 0; i <= Constants.FUNCTIONAL_DIAGRAM_ROWS; i++)
			{
				last = project.AddNewVirtualNonSafetyInput(descriptor, project.CreateDefaultVirtualInputProperties(descriptor, null));
			}
			Assert.Equal(2, project.FunctionalPages.Count);
			Assert.Same(project.FunctionalPages[1], last.Properties.MasterLocation.Value.Page);
			Assert.Same(last, project.FunctionalPages[1].GetEntry(0, 0).Element);
		}

		[Fact]
		public void TerminalsRunOutAndAreReleased()
		{
			Project project = NewProject();
			var descriptor = CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor;
			Base first = AddInput(project, descriptor);
			// The loop ends only because availability follows the free terminals.
			while (project.QueryAddablePhysicalElements(project.Modules[0]).Single(r => r.Value == descriptor).IsAvailable)
			{
				AddInput(project, descriptor);
			}
			// Creating the properties already throws when no terminal fits, before any add.
			Assert.Throws<Exception>(() => project.CreateDefaultElementProperties(project.Modules[0], descriptor, null));

			project.DeleteEquipmentElement(first);
			// Deleting one stop frees exactly two terminals.
			Assert.Equal(2, project.Modules[0].AvailableTerminals.Count);
			Assert.True(project.QueryAddablePhysicalElements(project.Modules[0]).Single(r => r.Value == descriptor).IsAvailable);
			AddInput(project, descriptor);
		}

		[Fact]
		public void InvalidEditsAreRefused()
		{
			Project project = NewProject();
			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);

			// Same name twice in a module, a block onto a taken cell, a move onto a taken cell.
			Owner twin = project.CreateDefaultElementProperties(project.Modules[0], CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor, null);
			twin.Name.Value = stop.Properties.Name.Value;
			// A name clash throws exactly Exception. An occupied cell may throw a derived type,
			// hence ThrowsAny below.
			Assert.Throws<Exception>(() => project.AddNewEquipmentElement(CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor, twin));
			GridPlacement taken = stop.Properties.MasterLocation.Value;
			Assert.ThrowsAny<Exception>(() => AddBlock(project, CALVAVO.Model.LogicBlock.OR.FamilyDescriptor, taken.Page, taken.Row, taken.Column));
			Block or = AddBlock(project, CALVAVO.Model.LogicBlock.OR.FamilyDescriptor, taken.Page, 0, 3);
			Owner onto = or.Properties.CreateCopy();
			onto.MasterLocation.Value = new GridPlacement(taken.Page, taken.Row, taken.Column);
			Assert.ThrowsAny<Exception>(() => project.UpdateElementProperties(or, onto));
			// The refused move leaves the block at its old cell.
			Assert.Same(or, taken.Page.GetEntry(0, 3).Element);

			// The SC10 base takes no expansion modules; a full controller takes no more.
			Assert.Throws<Exception>(() => NewProject(true).AddNewEquipmentModule(ModuleXS16si.FamilyDescriptor, ModuleXS16si.FamilyDescriptor.CreateDefaultProperties()));
			while (!project.IsFull)
			{
				project.AddNewEquipmentModule(ModuleXS16si.FamilyDescriptor, ModuleXS16si.FamilyDescriptor.CreateDefaultProperties());
			}
			Assert.DoesNotContain(project.QueryAddableModules(), r => r.IsAvailable);
			Assert.Throws<Exception>(() => project.AddNewEquipmentModule(ModuleXS16si.FamilyDescriptor, ModuleXS16si.FamilyDescriptor.CreateDefaultProperties()));

			// Virtual status numbers stay inside the table.
			var lockout = CALVAVO.Model.VirtualStatusOutputs.SystemLockout.FamilyDescriptor;
			Owner outside = project.CreateDefaultVirtualStatusOutputProperties(lockout);
			// The maximum is one past the last valid number, so valid numbers run from 0 to MAX -
			// 1.
			outside.VirtualStatusOutputNumber.Value = Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS;
			Assert.Throws<Exception>(() => project.AddNewVirtualStatusOutput(lockout, outside));
		}
	}
}
