using System;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using Xunit;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.Model.Tests
{
	public class ProjectTests
	{
		// A new project as RootVM builds it: copies of the default owners, masterId 2 or 4.
		internal static Project NewProject(bool sc10 = false)
		{
			Owner controller = sc10 ? ModuleSC10.FamilyDescriptor.CreateDefaultProperties() : ModuleXS26Base.FamilyDescriptor.CreateDefaultProperties();
			return new Project(Project.DefaultProjectProperties.CreateCopy(), controller, Project.DefaultEthernetProperties.CreateCopy(), true, sc10 ? 4 : 2);
		}

		internal static Base AddInput(Project project, PhysicalElementDescriptor descriptor, Module module = null)
		{
			Owner props = project.CreateDefaultElementProperties(module ?? project.Modules[0], descriptor, null);
			return project.AddNewEquipmentElement(descriptor, props, true).AsElementBase;
		}

		[Fact]
		public void NewProjectForBothFamilies()
		{
			Project xs26 = NewProject();
			Assert.Equal(2, xs26.MasterId);
			Assert.IsType<ModuleXS26Base>(Assert.Single(xs26.Modules));
			Assert.Equal(2, xs26.SafetyOutputs.Count);
			Assert.Single(xs26.FunctionalPages);
			Assert.Contains(xs26.QueryAddableModules(), r => r.IsAvailable);

			Project sc10 = NewProject(true);
			Assert.Equal(4, sc10.MasterId);
			Assert.IsType<ModuleSC10>(Assert.Single(sc10.Modules));
			Assert.NotEmpty(sc10.SafetyOutputs);
			Assert.DoesNotContain(sc10.QueryAddableModules(), r => r.IsAvailable);
			Assert.DoesNotContain(sc10.QueryAddableFunctionalElements(), r => r.Value == CALVAVO.Model.FunctionBlock.PressControl.FamilyDescriptor);
		}

		[Fact]
		public void AddMoveAndDeleteExpansionModules()
		{
			Project project = NewProject();
			int baseOutputs = project.SafetyOutputs.Count;
			Module inputs = project.AddNewEquipmentModule(ModuleXS16si.FamilyDescriptor, ModuleXS16si.FamilyDescriptor.CreateDefaultProperties());
			Module outputs = project.AddNewEquipmentModule(ModuleXS2ro.FamilyDescriptor, ModuleXS2ro.FamilyDescriptor.CreateDefaultProperties());
			Assert.Equal(new[] { 0, 1, 2 }, project.Modules.Select(m => m.SlotNumber));
			Assert.Equal(baseOutputs + outputs.SafetyOutputs.Count, project.SafetyOutputs.Count);
			Assert.NotEmpty(outputs.SafetyOutputs);

			project.MoveEquipmentModule(outputs, 1);
			Assert.Same(outputs, project.Modules[1]);
			Assert.Equal(1, outputs.SlotNumber);
			Assert.Equal(2, inputs.SlotNumber);

			Base input = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor, inputs);
			Assert.True(project.DeleteEquipmentModule(outputs));
			Assert.Equal(baseOutputs, project.SafetyOutputs.Count);
			Assert.Equal(1, inputs.SlotNumber);
			Assert.True(project.DeleteEquipmentModule(inputs));
			Assert.DoesNotContain(input, project.Inputs);
			Assert.Single(project.Modules);
			Assert.Throws<Exception>(() => project.DeleteEquipmentModule(project.Modules[0]));

			Assert.True(project.UpdateEtherCat(true));
			Assert.True(project.IsEthercatAdded);
			Assert.True(project.UpdateEtherCat(false));
			Assert.Single(project.Modules);
		}

		[Fact]
		public void AddRearrangeAndDeletePhysicalElements()
		{
			Project project = NewProject();
			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			Base gate = AddInput(project, CALVAVO.Model.SafetyInput.GateSwitch.FamilyDescriptor);
			Base reset = AddInput(project, CALVAVO.Model.NonSafetyInput.ManualReset.FamilyDescriptor);
			Base status = AddInput(project, CALVAVO.Model.StatusOutputs.SystemLockout.FamilyDescriptor);
			Assert.Equal(new[] { stop, gate, reset }, project.Inputs);
			Assert.Contains(status, project.StatusOutputs);
			Assert.NotEqual(stop.FullName, gate.FullName);
			Assert.NotNull(stop.Properties.MasterLocation.Value.Page);
			Assert.NotEmpty(((IPhysicalElement)stop).TerminalUser.Terminals);

			// Moving an input down the module list.
			Module module = project.Modules[0];
			module.ChangeInputIndex((Input)stop, 2);
			Assert.Same(stop, module.Inputs[2]);

			GridPlacement gateAt = gate.Properties.MasterLocation.Value;
			Page gatePage = gateAt.Page;
			Assert.True(project.DeleteEquipmentElement(gate));
			Assert.True(project.DeleteEquipmentElement(status));
			Assert.DoesNotContain(gate, project.Inputs);
			Assert.Empty(project.StatusOutputs);
			Assert.Null(gatePage.GetEntry(gateAt.Row, gateAt.Column));

			// Split the first dual-channel output into A and B and join them again.
			SafetyOutput output = project.SafetyOutputs[0];
			string name = output.Properties.Name.Value;
			Assert.True(project.IsSafetyOutputSplitable(output));
			Assert.True(project.SplitSafetyOutput(output));
			Assert.Equal(3, project.SafetyOutputs.Count);
			SafetyOutput a = project.SafetyOutputs.Single(o => o.Properties.Name.Value == name + "A");
			Assert.True(project.IsSafetyOutputJoinable(a));
			Assert.True(project.JoinSafetyOutput(a));
			Assert.Equal(2, project.SafetyOutputs.Count);
			Assert.Contains(project.SafetyOutputs, o => o.Properties.Name.Value == name);
		}

		[Fact]
		public void Sc10DeleteMovesInputsOffConvertibleTerminals()
		{
			Project project = NewProject(true);
			Base first = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			for (int i = 0; i < 4; i++)
			{
				AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			}
			Base last = project.Inputs.Last();
			Assert.Equal(TerminalType.CONVERTIBLE_ONLY, last.Properties.Circuit.TerminalsValue[0].Type);

			project.DeleteEquipmentElement(first);
			Assert.Equal(TerminalType.INPUT, last.Properties.Circuit.TerminalsValue[0].Type);
			Assert.All(project.Inputs, i => Assert.All(i.Properties.Circuit.TerminalsValue, t => Assert.True(t.TotalUsers <= 2)));
		}

		static VirtualStatusOutput AddVirtualStatusOutput(Project project, VirtualElementDescriptor descriptor, Action<Owner> edit)
		{
			Owner props = project.CreateDefaultVirtualStatusOutputProperties(descriptor);
			edit(props);
			return project.AddNewVirtualStatusOutput(descriptor, props);
		}

		[Fact]
		public void VirtualInputsAndStatusOutputsAtNetworkLocations()
		{
			Project project = NewProject();
			var resetDescriptor = CALVAVO.Model.VirtualNonSafetyInput.VirtualManualReset.FamilyDescriptor;
			Element.VirtualNonSafetyInput reset = project.AddNewVirtualNonSafetyInput(resetDescriptor, project.CreateDefaultVirtualInputProperties(resetDescriptor, null));
			Assert.Contains(reset, project.VirtualNonSafetyInputs);
			Assert.Contains(reset, project.Inputs);

			// EIP, Modbus and PCCC tables place an output by its virtual status number.
			var lockout = CALVAVO.Model.VirtualStatusOutputs.SystemLockout.FamilyDescriptor;
			VirtualStatusOutput eip = AddVirtualStatusOutput(project, lockout, p => p.VirtualStatusOutputNumber.Value = 5);
			Assert.Equal(5, eip.Properties.VirtualStatusOutputNumber.Value);
			Assert.False(project.QueryAvailableVirtualStatusNumbers(null).Single(r => r.Value == 5).IsAvailable);
			Assert.Throws<Exception>(() => AddVirtualStatusOutput(project, lockout, p => p.VirtualStatusOutputNumber.Value = 5));
			VirtualStatusOutput next = AddVirtualStatusOutput(project, lockout, p => { });
			Assert.Equal(0, next.Properties.VirtualStatusOutputNumber.Value);

			// Profinet: each output gets the next free location of its own group.
			Assert.Equal(CALVAVO.Model.Property.Selections.ProfinetLocation.ProfinetGroup.FAULTS, next.Properties.ProfinetLocation.Value.Group);
			Assert.Equal(new[] { 0, 1 }, new[] { eip, next }.Select(o => o.Properties.ProfinetLocation.Value.Index));
			Assert.Equal(2, project.QueryAvailableProfinetLocations(lockout, null).First().Index);

			// EtherCAT: the module switches the project over and offers its locations.
			Assert.False(project.UpdateEtherCat(true));
			project.DeleteAllVirtualInputs();
			Assert.Empty(project.VirtualNonSafetyInputs);
			Assert.True(project.UpdateEtherCat(true));
			Assert.True(project.ProjectProperties.EthercatEnabled.Value);
			Assert.False(project.ProjectProperties.ProfinetEnabled.Value);
			var ethercat = project.QueryAvailableEthercatLocations(lockout, null).First();
			Assert.Equal(CALVAVO.Model.Property.Selections.EthercatLocation.EthercatGroup.FAULTS, ethercat.Group);
			AddVirtualStatusOutput(project, lockout, p => p.EthercatLocation.Value = ethercat);
			Assert.NotEqual(ethercat, project.QueryAvailableEthercatLocations(lockout, null).First());

			project.DeleteVirtualStatusOutput(eip);
			Assert.True(project.QueryAvailableVirtualStatusNumbers(null).Single(r => r.Value == 5).IsAvailable);
		}

		internal static Block AddBlock(Project project, BlockElementDescriptor descriptor, Page page, int row, int column)
		{
			Owner props = project.CreateDefaultBlockProperties(descriptor, new GridPlacement(page, row, column));
			Block block = project.AddNewFunctionalBlock(descriptor, props);
			props.Parent = block;
			return block;
		}

		// Connect as the diagram's drag and drop does: edit a copy of the target's properties.
		internal static void Connect(Project project, OutputNode from, Base to, PropertyType input = PropertyType.NODE_INPUT_PRIMARY, int slot = 0)
		{
			Owner copy = to.Properties.CreateCopy();
			copy.OfType<InputNode>().First(n => n.Type == input).AddSourceNode(from, slot);
			project.UpdateElementProperties(to, copy);
		}

		[Fact]
		public void AddAndDeleteEveryFunctionAndLogicBlock()
		{
			Project project = NewProject();
			var descriptors = project.QueryAddableFunctionalElements().Where(r => r.IsAvailable).Select(r => r.Value).ToList();
			Assert.Contains(CALVAVO.Model.LogicBlock.XOR.FamilyDescriptor, descriptors);
			Assert.Contains(CALVAVO.Model.FunctionBlock.PressControl.FamilyDescriptor, descriptors);
			foreach (BlockElementDescriptor descriptor in descriptors)
			{
				Block block = AddBlock(project, descriptor, project.AddNewFunctionalPage(), 4, 2);
				Assert.Equal(descriptor.ElementType, block.Type);
				Assert.NotEmpty(block.Properties.OutputNodes);
			}
			Assert.Equal(descriptors.Count, project.FunctionBlocks.Count);
			Assert.Equal(project.FunctionBlocks.Count, project.FunctionBlocks.Select(b => b.FullName).Distinct().Count());

			foreach (Block block in project.FunctionBlocks.ToList())
			{
				Assert.True(project.DeleteFunctionalBlock(block));
			}
			Assert.Empty(project.FunctionBlocks);
		}

		/// <summary>Starting a new project clears the closed-loop feedback that the old one's press controls selected.</summary>
		[Fact]
		public void ClearingFunctionBlockValuesResetsPressControlFeedback()
		{
			Project project = NewProject();
			var press = AddBlock(project, CALVAVO.Model.FunctionBlock.PressControl.FamilyDescriptor, project.AddNewFunctionalPage(), 4, 2);
			ClosedLoopOutputNode up = press.Properties.ClosedLoopOutputs.Value[0];
			up.AVMList.Add("AVM1");
			up.SelectedAVM = "AVM1";
			project.ClearFunctionBlockValues();
			Assert.Equal(ClosedLoopOutputNode.NOT_USED, press.Properties.ClosedLoopOutputs.Value[0].SelectedAVM);
		}

		/// <summary>An input narrowed in its wiring unwires the slot it drops and keeps only the slots asked for.</summary>
		[Fact]
		public void NarrowedInputDropsItsSurplusSlot()
		{
			Project project = NewProject();
			Block and = AddBlock(project, CALVAVO.Model.LogicBlock.AND.FamilyDescriptor, project.FunctionalPages[0], 0, 2);
			Owner wider = and.Properties.CreateCopy();
			wider.InputNodePrimary.EnabledSourcesCount = 3;
			project.UpdateElementProperties(and, wider);
			Base[] stops = Enumerable.Range(0, 3).Select(i => AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor)).ToArray();
			for (int i = 0; i < 3; i++)
			{
				Connect(project, stops[i].Properties.OutputNodes[0], and, PropertyType.NODE_INPUT_PRIMARY, i);
			}

			Owner narrower = and.Properties.CreateCopy();
			narrower.InputNodePrimary.RemoveSourceNode(stops[2].Properties.OutputNodes[0]);
			narrower.InputNodePrimary.EnabledSourcesCount = 2;
			project.UpdateElementProperties(and, narrower);
			Assert.Equal(2, project.FunctionalConnections.Count);
			Assert.Equal(2, and.Properties.InputNodePrimary.EnabledSourcesCount);
			Assert.True(and.Properties.InputNodePrimary.MeetsMinimumConnectionRequirements());
		}

		[Fact]
		public void PagesReferencesAndConnections()
		{
			Project project = NewProject();
			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			Page page = project.FunctionalPages[0];
			Block and = AddBlock(project, CALVAVO.Model.LogicBlock.AND.FamilyDescriptor, page, 0, 2);
			SafetyOutput output = project.SafetyOutputs[0];
			OutputNode stopOut = stop.Properties.OutputNodes[0];

			var targets = project.QueryValidConnectionInputs(stopOut);
			Assert.Contains(targets, t => t.IsAvailable && t.Value.Element == and);
			Assert.Contains(targets, t => t.IsAvailable && t.Value.Element == output);
			// An output may not feed its own block.
			Assert.DoesNotContain(project.QueryValidConnectionInputs(and.Properties.OutputNodes[0]), t => t.IsAvailable && t.Value.Element == and);

			Assert.Contains(project.QueryValidConnectionOutputs(output.Properties.InputNodes[0]), t => t.IsAvailable && t.Value.Target == stopOut);
			Connect(project, stopOut, and);
			Connect(project, and.Properties.OutputNodes[0], output);
			Assert.Equal(2, project.FunctionalConnections.Count);
			Assert.Contains(stop, output.InputSourcesRecursive);
			Assert.Empty(project.QueryValidConnectionOutputs(output.Properties.InputNodes[0]));

			// A reference to the input on a second page, then moved within that page.
			Page second = project.AddNewFunctionalPage();
			project.AddReferenceToPage(stopOut, new GridPlacement(second, 3, 0));
			Assert.Same(stopOut, second.GetEntry(3, 0).OutputNode);
			Owner moved = stop.Properties.CreateCopy();
			moved.ReferenceLocations.Value.Clear();
			moved.ReferenceLocations.Value.Add(new GridPlacement(second, 5, 1));
			project.UpdateElementProperties(stop, moved);
			Assert.Null(second.GetEntry(3, 0));
			Assert.Same(stopOut, second.GetEntry(5, 1).OutputNode);
			Assert.True(project.DeleteFunctionalReference(stopOut, second));
			Assert.Null(second.GetEntry(5, 1));
			project.DeleteFunctionalPage(second);
			Assert.Single(project.FunctionalPages);

			// Moving the block keeps its connections.
			Owner blockCopy = and.Properties.CreateCopy();
			blockCopy.MasterLocation.Value = new GridPlacement(page, 8, 3);
			project.UpdateElementProperties(and, blockCopy);
			Assert.Same(and, page.GetEntry(8, 3).Element);
			Assert.Null(page.GetEntry(0, 2));
			Assert.Equal(2, project.FunctionalConnections.Count);

			// Disconnect through a copy, then through the connection itself.
			Owner cut = output.Properties.CreateCopy();
			cut.OfType<InputNode>().First(n => n.Type == PropertyType.NODE_INPUT_PRIMARY).RemoveSourceNode(and.Properties.OutputNodes[0]);
			project.UpdateElementProperties(output, cut);
			Assert.Single(project.FunctionalConnections);
			Assert.DoesNotContain(stop, output.InputSourcesRecursive);
			Assert.True(project.DeleteFunctionalConnection(project.FunctionalConnections[0]));
			Assert.Empty(project.FunctionalConnections);
			Assert.Empty(and.InputSources);
		}

		[Fact]
		public void PropertyUpdatesRaiseChangeEvents()
		{
			Project project = NewProject();
			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			var updates = new System.Collections.Generic.List<CALVAVO.Common.ChangesCompletedEventArgs>();
			var changed = new System.Collections.Generic.List<string>();
			int elementUpdates = 0, moduleUpdates = 0;
			project.ProjectUpdated += (s, e) => updates.Add(e);
			project.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
			stop.Updated += (s, e) => elementUpdates++;
			project.Modules[0].Updated += (s, e) => moduleUpdates++;

			Owner projectProps = project.ProjectProperties.CreateCopy();
			projectProps.ConfigurationName.Value = "Line 2";
			project.UpdateProjectProperties(projectProps);
			Assert.Equal("Line 2", project.ConfigurationName);
			Assert.Contains("ConfigurationName", changed);
			Assert.Single(updates);

			Owner ethernet = project.EthernetProperties.CreateCopy();
			ethernet.ActuationCode.Value = 1234;
			project.UpdateEthernetProperties(ethernet);
			Assert.Equal(1234, project.EthernetProperties.ActuationCode.Value);
			Assert.All(updates.Last().ChangeItems, c => Assert.Same(Project.UpdateEthernetPropertiesChangeContext, c.Context));

			Owner module = project.Modules[0].Properties.CreateCopy();
			module.HasDisplay.Value = !module.HasDisplay.Value;
			project.UpdateModuleProperties(project.Modules[0], module);
			Assert.Equal(module.HasDisplay.Value, project.Modules[0].Properties.HasDisplay.Value);
			Assert.Equal(1, moduleUpdates);

			Owner renamed = stop.Properties.CreateCopy();
			renamed.Name.Value = "ES9";
			project.UpdateElementProperties(stop, renamed);
			Assert.Equal("ES9", stop.Properties.Name.Value);
			Assert.Equal(1, elementUpdates);
			Assert.Equal(4, updates.Count);

			// Nothing changed: no element update. A name in use is refused.
			project.UpdateElementProperties(stop, stop.Properties.CreateCopy());
			Assert.Equal(1, elementUpdates);
			Base gate = AddInput(project, CALVAVO.Model.SafetyInput.GateSwitch.FamilyDescriptor);
			Owner clash = gate.Properties.CreateCopy();
			clash.Name.Value = "ES9";
			Assert.Throws<Exception>(() => project.UpdateElementProperties(gate, clash));
			Assert.Throws<Exception>(() => project.UpdateElementProperties(gate, project.SafetyOutputs[0].Properties.CreateCopy()));
		}

		[Fact]
		public void BuildErrorsAndWarningsFollowTheDiagram()
		{
			Project project = NewProject();
			Assert.Equal(CheckListMessageType.CONFIGURATION_EMPTY, Assert.Single(project.BuildErrors).MessageType);
			Assert.Equal(CheckListMessageType.VIRTUAL_STATUS_ASSIGNMENTS_EMPTY, Assert.Single(project.BuildWarnings).MessageType);

			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			Assert.Contains(project.BuildErrors, e => e.MessageType == CheckListMessageType.INPUT_REQUIRES_CONNECTION && e.Element == stop);
			Assert.Contains(project.BuildErrors, e => e.MessageType == CheckListMessageType.ATLEAST_ONE_SAFETY_OUTPUT_MUST_BE_CONNECTED);

			Block and = AddBlock(project, CALVAVO.Model.LogicBlock.AND.FamilyDescriptor, project.FunctionalPages[0], 0, 2);
			Assert.Contains(project.BuildErrors, e => e.MessageType == CheckListMessageType.LOGIC_BLOCK_REQUIRES_CONNECTIONS && e.Element == and);

			Connect(project, stop.Properties.OutputNodes[0], and);
			Connect(project, stop.Properties.OutputNodes[0], project.SafetyOutputs[0]);
			Connect(project, and.Properties.OutputNodes[0], project.SafetyOutputs[1]);
			Assert.Contains(project.BuildErrors, e => e.Element == and);
			Base gate = AddInput(project, CALVAVO.Model.SafetyInput.GateSwitch.FamilyDescriptor);
			Connect(project, gate.Properties.OutputNodes[0], and, PropertyType.NODE_INPUT_PRIMARY, 1);
			Assert.Empty(project.BuildErrors);

			AddVirtualStatusOutput(project, CALVAVO.Model.VirtualStatusOutputs.SystemLockout.FamilyDescriptor, p => { });
			Assert.Empty(project.BuildWarnings);
		}

		[Fact]
		public void ResponseTimesAndScanTime()
		{
			Project project = NewProject();
			Assert.Empty(project.SafetyOutputResponseTimeSets);
			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			SafetyOutput output = project.SafetyOutputs[0];
			Connect(project, stop.Properties.OutputNodes[0], output);
			ResponseTime direct = Assert.Single(Assert.Single(project.SafetyOutputResponseTimeSets).ResponseTimes);
			Assert.Same(stop, direct.InputElement);
			Assert.False(direct.IsExempt);
			Assert.True(direct.MaximumTime > TimeSpan.Zero);
			Assert.True(project.ScanTimeMsec > 0);

			// An off-delay on the path adds its delay to the response time.
			Block delay = AddBlock(project, CALVAVO.Model.FunctionBlock.Delay.FamilyDescriptor, project.FunctionalPages[0], 8, 2);
			Assert.Equal(DelayType.ON_DELAY, delay.Properties.OutputDelay.DelayType);    // the block's default
			Owner delayProps = delay.Properties.CreateCopy();
			delayProps.OutputDelay.DelayType = DelayType.OFF_DELAY;
			delayProps.OutputDelay.DelayValue = TimeSpan.FromMilliseconds(500);
			project.UpdateElementProperties(delay, delayProps);
			Connect(project, stop.Properties.OutputNodes[0], delay);
			Connect(project, delay.Properties.OutputNodes[0], project.SafetyOutputs[1]);
			ResponseTimeSet delayed = project.SafetyOutputResponseTimeSets.Single(s => s.SafetyOutput == project.SafetyOutputs[1]);
			// Each off-delay block also costs one scan (ODA).
			Assert.InRange(delayed.ResponseTimes.Single().MaximumTime.TotalMilliseconds, direct.MaximumTime.TotalMilliseconds + 500, direct.MaximumTime.TotalMilliseconds + 500 + project.ScanTimeMsec);
		}

		[Fact]
		public void LadderLogicIsRegeneratedFromTheDiagram()
		{
			Project project = NewProject();
			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			Base gate = AddInput(project, CALVAVO.Model.SafetyInput.GateSwitch.FamilyDescriptor);
			Connect(project, stop.Properties.OutputNodes[0], project.SafetyOutputs[0]);
			var cells = project.LadderLogicPage.Cells;
			Assert.IsType<CALVAVO.Model.LadderLogic.DualContact>(cells[0, 0].Element);
			Assert.Same(stop, cells[0, 0].Element.Parent);
			Assert.IsType<CALVAVO.Model.LadderLogic.SafetyOutputContact>(cells[0, 1].Element);

			// Two inputs into an AND drive a coil relay whose contact drives the output.
			Block and = AddBlock(project, CALVAVO.Model.LogicBlock.AND.FamilyDescriptor, project.FunctionalPages[0], 0, 2);
			Connect(project, stop.Properties.OutputNodes[0], and);
			Connect(project, gate.Properties.OutputNodes[0], and, PropertyType.NODE_INPUT_PRIMARY, 1);
			Connect(project, and.Properties.OutputNodes[0], project.SafetyOutputs[1]);
			cells = project.LadderLogicPage.Cells;
			var elements = cells.Cast<CALVAVO.Model.LadderLogic.Cell>().Where(c => c?.Type == LadderCellType.ELEMENT).Select(c => c.Element).ToList();
			Assert.Contains(elements, e => e is CALVAVO.Model.LadderLogic.CoilRelay && e.Parent == and);
			Assert.Contains(elements, e => e is CALVAVO.Model.LadderLogic.CoilRelayContact && e.Parent == and);
			Assert.Contains(elements, e => e is CALVAVO.Model.LadderLogic.DualContact && e.Parent == gate);
			Assert.Equal(2, elements.OfType<CALVAVO.Model.LadderLogic.SafetyOutputContact>().Count());

			project.DeleteFunctionalBlock(and);
			Assert.DoesNotContain(project.LadderLogicPage.Cells.Cast<CALVAVO.Model.LadderLogic.Cell>(), c => c?.Type == LadderCellType.ELEMENT && c.Element.Parent == and);
		}

		[Fact]
		public void BitIndexesAndExecutionOrder()
		{
			Project project = NewProject();
			Base stop = AddInput(project, CALVAVO.Model.SafetyInput.EmergencyStop.FamilyDescriptor);
			Block not = AddBlock(project, CALVAVO.Model.LogicBlock.NOT.FamilyDescriptor, project.FunctionalPages[0], 8, 3);
			Block and = AddBlock(project, CALVAVO.Model.LogicBlock.AND.FamilyDescriptor, project.FunctionalPages[0], 0, 2);
			Connect(project, stop.Properties.OutputNodes[0], and);
			Connect(project, and.Properties.OutputNodes[0], not);
			Connect(project, not.Properties.OutputNodes[0], project.SafetyOutputs[0]);

			// The AND feeds the NOT, so it runs first although it was added later.
			Assert.Equal(new[] { and, not }, project.FunctionBlocksOrder);
			BitIndexer bits = project.BitIndexes;
			Assert.True(bits.IsDefined);
			int stopBit = bits.GetBitIndexViaElement(stop);
			Assert.InRange(stopBit, bits.OffsetToInputs, bits.OffsetToSafetyOutputs - 1);
			Assert.Equal(bits.OffsetToSafetyOutputs, bits.GetBitIndexViaElement(project.SafetyOutputs[0]));
			Assert.Equal(bits.OffsetToFunctionBlocks, bits.GetBitIndexViaElement(and));
			Assert.Equal(bits.OffsetToFunctionBlocks + 1, bits.GetBitIndexViaElement(not));
			Assert.Same(stop, bits.GetElementViaBitIndex(stopBit));
			Assert.Equal((bits.MaximumBitIndex + 8) / 8, bits.RequiredSizeBytes);
		}

		[Fact]
		public void IsdChainFollowsTheDeviceAndTheController()
		{
			Owner controller = ModuleXS26Base.FamilyDescriptor.CreateDefaultProperties();
			controller.HasIsd.Value = true;
			Project project = new Project(Project.DefaultProjectProperties.CreateCopy(), controller, Project.DefaultEthernetProperties.CreateCopy(), true, 2);
			var descriptor = CALVAVO.Model.SafetyInput.ISDDevice.FamilyDescriptor;
			Assert.Contains(project.QueryAddablePhysicalElements(project.Modules[0]), r => r.IsAvailable && r.Value == descriptor);
			Owner props = project.CreateDefaultElementProperties(project.Modules[0], descriptor, null);
			props.ISDChannel.Count = 3;
			Base isd = project.AddNewEquipmentElement(descriptor, props, true).AsElementBase;
			int channel = isd.Properties.ISDChannel.Index;
			Assert.Equal(3, project.ISDInputsArr[channel - 1].Count);
			Assert.Equal(isd.Properties.Name.Value, project.ISDDeviceNames[channel - 1]);
			Assert.NotEqual(0, project.IsdChannelRequired());

			Owner fewer = isd.Properties.CreateCopy();
			fewer.ISDChannel.Count = 2;
			project.UpdateElementProperties(isd, fewer);
			Assert.Equal(2, project.ISDInputs.Count);

			// Auto configuration: the chain read from the controller replaces the listed devices.
			Owner auto = isd.Properties.CreateCopy();
			auto.ISDChannel.Autoconfig = true;
			project.UpdateElementProperties(isd, auto);
			Assert.True(project.AutoConfig);
			int chain = Assert.Single(project.UpdateAutoconfig());
			Assert.Equal(channel - 1, chain);
			int[] types = new int[Project.NUM_OF_DEVICES];
			types[0] = 7;
			types[1] = 1;
			project.UpdateChain(chain, types);
			Assert.Equal(new[] { IsdNodeType.E_STOP, IsdNodeType.DOOR_SWITCH }, project.ISDInputsArr2[chain].Select(i => i.NodeType).ToArray());
			Assert.Equal(chain < 4 ? 2 : 3, project.IsdChannelRequired());

			project.DeleteEquipmentElement(isd);
			Assert.Empty(project.ISDInputs);
			Assert.Equal(0, project.IsdChannelRequired());
		}
	}
}
