using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.InputTracking;
using CALVAVO.Model.Rules;

using Terminal = CALVAVO.Model.Terminals.Terminal;

namespace CALVAVO.Model
{
  /// <summary>
  /// Container for all the information related to a specific project.
  /// </summary>
  public partial class Project : INotifyPropertyChanged
  {
    #region Public Constants

    public const int NUM_OF_CHANNELS = 8;

    public const int NUM_OF_DEVICES = 32;

    #endregion

    #region Private Fields

    /// <summary>
    /// Value for AutoConfig
    /// </summary>
    private bool _AutoConfig;

    private bool _ReversedOrder;

    private bool _PowerupAck;

    /// <summary>
    /// The base module that is hardcoded onto every project.
    /// </summary>
    private readonly BaseModule _BaseModule;

    private int _masterId;

    private LadderLogicModel _ladderLogicModel;

    /// <summary>
    /// Value for Properties
    /// </summary>
    private readonly Property.Owner _ProjectProperties;

    private readonly Property.Owner _EthernetProperties;

    /// <summary>
    /// Used to track the origin and the order of list change events
    /// in the ProjectUpdatedInfo event.
    /// </summary>
    private static int _projectIdSeed = 0;
    private bool _IsFull = false;
    private bool _IsEthercatAdded = false;

    /// <summary>
    /// The project-level ScanTime_Msec calculated from the response time analysis
    /// </summary>
    private int _ScanTimeMsec = -1;

    #endregion

    #region Private Static Fields

    /// <summary>
    /// Private static instance of Properties containing all the properties that are common to all projects.
    /// </summary>
    private static readonly Property.Owner _FamilyProjectProperties = new Property.Owner();
    private static readonly Property.Owner _FamilyEthernetProperties = new Property.Owner();

    /// <summary>
    /// The 1-based ISD channel of each input pin: two pins a channel, as in GetIndex.
    /// </summary>
    public static Dictionary<string, int> DictTerminalIndex = Enumerable.Range(1, 16).ToDictionary(n => "IN" + n, n => (n + 1) / 2);

    #endregion

    #region Public Static Fields

    public static readonly object UpdateEthernetPropertiesChangeContext = new object();

    #endregion

    #region Public Static Events

    /// <summary>
    /// Event that tiggers when a Project updates one of its collection
    /// </summary>
    public static EventInfo<Project, EventHandler<ChangesCompletedEventArgs>> ProjectUpdatedInfo =
      new EventInfo<Project, EventHandler<ChangesCompletedEventArgs>>();

    #endregion

    #region Delegates

    public void UpdateIsdInputs2(Property.ISDChannel channel)
    {
      // Channel.Index is 1-based, while the input arrays are indexed from 0.
      _ISDInputsArr[channel.Index - 1].Clear();
      foreach (var sensor in channel.Sensors)
      {
        _ISDInputsArr[channel.Index - 1].Add(new ISDInput(channel.Index, sensor.Type, sensor.Name));
      }
      FireEventIsdChanged(channel.Index - 1);
    }

    public void UpdateIsdInputsByChannel(Property.ISDChannel oldChannel, Property.ISDChannel newChannel)
    {
      if (oldChannel is null || newChannel is null)
      {
        throw new ArgumentNullException("Input channel is null.");
      }

      // Indices are 1-based, 1 to 8, matching NUM_OF_CHANNELS.
      if (oldChannel.Index < 1 || oldChannel.Index > NUM_OF_CHANNELS || newChannel.Index < 1 || newChannel.Index > NUM_OF_CHANNELS)
      {
        throw new ArgumentOutOfRangeException("Channel Index is out of range.");
      }

      int oldIndex = oldChannel.Index;
      int newIndex = newChannel.Index;

      // The sensor lists are compared with Equals. Unless the list type overrides it, two
      // different list instances always count as changed, and the inputs are rebuilt.
      if (!(oldChannel.Sensors.Equals(newChannel.Sensors)))
      {
        _ISDInputsArr[oldIndex - 1].Clear();
        foreach (var sensor in newChannel.Sensors)
        {
          // The rebuilt inputs carry the new index, but they are stored in the old slot. The move
          // below then relocates them.
          _ISDInputsArr[oldIndex - 1].Add(new ISDInput(newIndex, sensor.Type, sensor.Name));
        }
      }

      if (oldIndex != newIndex)
      {
        // Moving the name and the list to the new slot overwrites whatever that slot held. The old
        // slot is left empty, with a fresh list instead of a shared reference.
        _ISDDeviceNames[newIndex - 1] = _ISDDeviceNames[oldIndex - 1];
        _ISDDeviceNames[oldIndex - 1] = "";

        _ISDInputsArr[newIndex - 1] = _ISDInputsArr[oldIndex - 1];
        _ISDInputsArr[oldIndex - 1] = new List<ISDInput>();
      }

      // Both slots fire a change event, even when the indices are equal, so listeners can refresh
      // both.
      FireEventIsdChanged(oldIndex - 1);
      FireEventIsdChanged(newIndex - 1);
    }

    public void DeleteIsdChannel(int index)
    {
      // The index is 1-based. Zero or a value above 8 throws IndexOutOfRangeException.
      _ISDInputsArr[index - 1].Clear();
      _ISDDeviceNames[index - 1] = string.Empty;
      FireEventIsdChanged(index - 1);
    }


    /// <summary>
    /// Event that fires when a collection of IsdInputs has changed
    /// </summary>
    public event EventHandler<IsdChangedEventArgs> IsdChanged;

    private CALVAVO.Common.ChangeManager _ChangeManager;

    #endregion

    #region Public Methods

    private void RegenerateCheckList()
    {
      // The errors are cleared here, so the reconciliation below only ever adds to an empty list.
      // Warnings are not cleared and are reconciled in place.
      _CheckListErrors.Clear();
      var newErrors = new List<CheckList.Error>();
      var newWarnings = new List<CheckList.Warning>();

      #region Error: Input is Unconnected (//INPUT//)
      foreach (var input in _Inputs)
      {
        if (Rules.FunctionalDiagram.Case_NNNN_IsFunctionalInputInUse(this, input) != RulingType.VALID)
        {
          if (input is Model.NonSafetyInput.IOnOff)
          {
            newErrors.Add(new CheckList.Error(input, null, CheckListMessageType.INPUT_REQUIRES_CONNECTION_OR_TRACKING_INPUT, this));
          }
          else if (input is Model.NonSafetyInput.IManualReset)
          {
            newErrors.Add(new CheckList.Error(input, null, CheckListMessageType.INPUT_REQUIRES_CONNECTION_OR_MANUAL_RESET_OPTION, this));
          }
          else
          {
            newErrors.Add(new CheckList.Error(input, null, CheckListMessageType.INPUT_REQUIRES_CONNECTION, this));
          }
        }
      }
      #endregion

      #region Error: Function Block Improper Settings (//FUNCTION BLOCK//)
      foreach (var block in _FunctionBlocks)
      {
        if (Rules.FunctionalDiagram.Case_NNNN_IsFunctionalBlockProperlyConnected(this, block) != RulingType.VALID)
        {
          if (block is Element.LogicBlock)
          {
            newErrors.Add(new CheckList.Error(block, null, CheckListMessageType.LOGIC_BLOCK_REQUIRES_CONNECTIONS, this));
          }
          else
          {
            newErrors.Add(new CheckList.Error(block, null, CheckListMessageType.FUNCTION_BLOCK_REQUIRES_CONNECTIONS, this));
          }
        }

        if (block is FunctionBlock.MutingTHC)
        {
          if (Rules.TwoHandControlFunctionBlock.Case_NNNN_IsMutedTHCInputNodeRequired(block as FunctionBlock.MutingTHC) != RulingType.VALID)
          {
            newErrors.Add(new CheckList.Error(block, null, CheckListMessageType.TWO_HAND_CONTROL_BLOCK_REQUIRES_AT_LEAST_ONE_MUTED_THC_INPUT, this));
          }
        }

        if (block is FunctionBlock.EnablingDevice)
        {
          if (block.Properties.InputNodeEnablingDevice.ConnectedSourcesCount > 0)   // Enabling device function block is connected by any element
          {
            List<Property.OutputNode> upstreamNodes = new List<Property.OutputNode>();
            bool haveEDSourceSafetyInput = false;

            // Only the first connected source of the enabling-device node is walked upstream. Any
            // further sources are not searched for an enabling-device safety input.
            Rules.FunctionalDiagram.GetUpstreamOutputNodes(block.Properties.InputNodeEnablingDevice.ConnectedSources[0].Node, ref upstreamNodes);

            foreach (var node in upstreamNodes)
            {
              if (node.Owner.Parent is Model.SafetyInput.EnablingDevice)
              {
                haveEDSourceSafetyInput = true;
              }
            }

            if (!haveEDSourceSafetyInput)
            {
              newErrors.Add(new CheckList.Error(block, null, CheckListMessageType.ENABLING_DEVICE_ED_NODE_NEEDS_ED_INPUT_AS_CONTRIBUTOR, this));
            }
          }
        }
      }
      #endregion

      #region Error: Safety Output Improper Settings (//SAFETY OUTPUT//)
      foreach (var output in _SafetyOutputs)
      {
        if (Rules.FunctionalDiagram.Case_NNNN_IsFunctionalSafetyOutputProperlyConnected(this, output) != RulingType.VALID)
        {
          if (IsElementPartiallyConnected(output))
          {
            newErrors.Add(new CheckList.Error(output, null, CheckListMessageType.SAFETY_OUTPUT_REQUIRES_CONNECTIONS, this));
          }
          else
          {
            // A fully unconnected output is still reported when one visible non-primary input node
            // has no source. The break keeps it to one error per output.
            foreach (var node in output.Properties.InputNodes)
            {
              if (node is Property.InputNodePrimary) { continue; }
              if (node.Visibility != NodeVisibility.Visible) { continue; }

              if (node.ConnectedSources.Count <= 0)
              {
                newErrors.Add(new CheckList.Error(output, null, CheckListMessageType.SAFETY_OUTPUT_REQUIRES_CONNECTIONS, this));
                break;
              }
            }
          }
        }
      }
      if (Rules.SafetyOutputs.Case_NNNN_IsMinimumSafetyOutputCountValid(this) != RulingType.VALID)
      {
        newErrors.Add(new CheckList.Error(null, null, CheckListMessageType.ATLEAST_ONE_SAFETY_OUTPUT_MUST_BE_CONNECTED, this));
      }
      #endregion

      #region Error: Manual Reset Not Consistent with Manual Power-Up (//MANUAL POWER-UP//)
      if (Rules.ManualPowerUps.Case_NNNN_VerifyManualResetWithManualPowerUpIfRequired(this) != RulingType.VALID)
      {
        newErrors.Add(new CheckList.Error(null, null, CheckListMessageType.MANUAL_RESET_INPUT_NEEDED_WITH_RESET_OPTION_MANUAL_POWER_UP, this));
      }
      if (Rules.ManualPowerUps.Case_8775_VerifyManualPowerUpHasUsers(this) != RulingType.VALID)
      {
        newErrors.Add(new CheckList.Error(null, null, CheckListMessageType.MANUAL_RESET_MANUAL_POWERUP_NEEDS_USER, this));
      }
      #endregion

      #region Error: Virtual inputs need an Industrial Ethernet Card (//INDUSTRIAL ETHERNET CARD//)
      if (!_BaseModule.Properties.HasEthernet.Value && _VirtualNonSafetyInputs.Count > 0)
      {
        newErrors.Add(new CheckList.Error(null, null, CheckListMessageType.VIRTUALNONSAFETYINPUT_NEEDS_INDUSTRIAL_ETHERNET, this));
      }
      #endregion

      #region Warning: Virtual status outputs unassigned if Ethernet Card added
      if (_BaseModule.Properties.HasEthernet.Value && _VirtualStatusOutputs.Count <= 0)
      {
        newWarnings.Add(new CheckList.Warning(null, null, CheckListMessageType.VIRTUAL_STATUS_ASSIGNMENTS_EMPTY, this));
      }
      #endregion

      #region Error: Empty configuration
      {
        // Runs after every other error check on purpose. It only reports an empty configuration
        // when nothing else failed and there are no inputs and no function blocks.
        if (newErrors.Count <= 0 && _Inputs.Count <= 0 && _FunctionBlocks.Count <= 0)
        {
          newErrors.Add(new CheckList.Error(null, null, CheckListMessageType.CONFIGURATION_EMPTY, this));
        }
      }
      #endregion

      // Reconciles instead of replacing: entries in both the old and new lists stay in place, so
      // unchanged errors raise no remove/add notifications. Matching relies on the Error type's
      // Equals.
      _CheckListErrors.RemoveRange(_CheckListErrors.Where(o => !newErrors.Contains(o)).ToList());
      _CheckListErrors.AddRange(newErrors.Where(o => !_CheckListErrors.Contains(o)).ToList());

      // Warnings follow the same reconciliation as errors, so an unchanged warning keeps its
      // identity across regenerations.
      _CheckListWarnings.RemoveRange(_CheckListWarnings.Where(o => !newWarnings.Contains(o)).ToList());
      _CheckListWarnings.AddRange(newWarnings.Where(o => !_CheckListWarnings.Contains(o)).ToList());
    }

    public bool HasISDInput()
    {
      return _Inputs.Any(i => i.Type == ElementType.SAFETY_INPUT_ISD_DEVICE);
    }

    /// <summary>
    /// Counts the number of ISD inputs in the input list.
    /// </summary>
    /// <returns>The number of elements in the input list of Type == SAFETY_INPUT_ISD_DEVICE</returns>
    public int ISDInputCount()
    {
      return _Inputs.Count(i => i.Type == ElementType.SAFETY_INPUT_ISD_DEVICE);
    }

    /// <summary>
    /// Gets whether or not each of the 8 Isd Channels are being used
    /// </summary>
    public bool[] IsdChannels
    {
      get
      {
        var isChannelUsed = new bool[NUM_OF_CHANNELS];
        var isdInputs = _Inputs.Where(i => i.Type == ElementType.SAFETY_INPUT_ISD_DEVICE);
        foreach (var input in isdInputs)
        {
          // GetIndex falls back to channel 0 for any unknown pin, so such inputs mark channel 0 as
          // used. The range check below never rejects its result.
          var index = GetIndex(input);
          if (index >= 0 && index < NUM_OF_CHANNELS)
            isChannelUsed[index] = true;
        }
        return isChannelUsed;
      }
    }

    /// <summary>
    /// Fills a List with the indices of the Channels that have Isd Inputs
    /// </summary>
    public List<int> UpdateAutoconfig()
    {
      var channelIndices = new List<int>();
      foreach (var input in _Inputs)
      {
        if (input.Category == CategoryType.SAFETY_INPUT && input.Type == ElementType.SAFETY_INPUT_ISD_DEVICE)
        {
          var indexISDNode = GetIndex(input);
          channelIndices.Add(indexISDNode);
          // ISDDeviceNames is indexed from 0 here, while UpdateIsdDeviceNames takes a 1-based
          // index.
          ISDDeviceNames[indexISDNode] = input.Properties.Name.Value;
          // Every ISD input overwrites this, so the last matching input decides the project-wide
          // flag.
          _PowerupAck = input.Properties.ISDChannel.PowerupAckRequired;
        }
      }
      return channelIndices;
    }

    /// <summary>
    /// UpdateChain takes in a channel index and the numeric types of sensors that correspond to that channel
    /// </summary>
    public void UpdateChain(int index, int[] types)
    {
      if (index < 0 || index >= NUM_OF_CHANNELS) // arrays only have 8 elements
      {
        return;
      }

      _ISDInputsArr2[index].Clear(); // clear list so UpdateChain can fill list with new Isd Inputs in a new order 

      // A zero type ends the chain. At most NUM_OF_DEVICES entries are read, so types must have at
      // least that many elements unless a zero comes first.
      for (int i = 0; i < NUM_OF_DEVICES; ++i)
      {
        if (types[i] == 0)
        {
          break;
        }

        // The chain list is indexed from 0, but each ISDInput stores the 1-based channel number.
        var isd = new ISDInput(index + 1, GetIsdNodeType(types[i]), "");
        _ISDInputsArr2[index].Add(isd);
      }
    }

    /// <summary>
    /// Gets the Isd channel index that the first terminal of the input corresponds to
    /// </summary>
    private static int GetIndex(Element.Input input)
    {
      // Only the first terminal decides the channel. Pins are paired two per channel, for example
      // IN5 or IN6 gives channel 2.
      var terminalPinID = input.Properties.Circuit.TerminalsValue.ElementAt(0).PinID;
      switch (terminalPinID)
      {
        case "IN1":
          return 0;
        case "IN2":
          return 0;
        case "IN3":
          return 1;
        case "IN4":
          return 1;
        case "IN5":
          return 2;
        case "IN6":
          return 2;
        case "IN7":
          return 3;
        case "IN8":
          return 3;
        case "IN9":
          return 4;
        case "IN10":
          return 4;
        case "IN11":
          return 5;
        case "IN12":
          return 5;
        case "IN13":
          return 6;
        case "IN14":
          return 6;
        case "IN15":
          return 7;
        case "IN16":
          return 7;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Returns the corresponding IsdNodeType
    /// Currently only 3 are used as a reference.
    /// IsdNodeType.NONE is returned when there is no corresponding IsdNodeType for what you specified
    /// </summary>
    /// <param name = "node" > isd node type from the .ini file</param>
    private static IsdNodeType GetIsdNodeType(int node)
    {
      switch (node)
      {
        case 1:
          return IsdNodeType.DOOR_SWITCH;
        case 7:
          return IsdNodeType.E_STOP;
        case 9:
          return IsdNodeType.CONNECTION_BOX;
        default:
          return IsdNodeType.NONE;
      }
    }

    /// <summary>
    /// Determine ISD configuration required
    /// </summary>
    /// <returns>0 = no ISD, 1 = ISD card, 2 = Ext. Modules, 3 = ISD card, 4 = ISD card and Ext. Modules</returns>
    public int IsdChannelRequired()
    {
      if (!HasISDInput()) { return 0; }

      // Master id 4 needs only the ISD card, whatever channels hold inputs.
      if (_masterId == 4)
      {
        return 1; // just require ISD card
      }

      bool extended = false, onCard = false;
      if (_AutoConfig)
      {
        // Channels 0 to 3 count as extension-module channels and channels 4 to 7 as ISD-card
        // channels. AutoConfig chooses which array is examined.
        extended = _ISDInputsArr2.Take(4).Any(l => l.Count > 0);
        onCard = _ISDInputsArr2.Skip(4).Any(l => l.Count > 0);
      }
      else
      {
        extended = _ISDInputsArr.Take(4).Any(l => l.Count > 0);
        onCard = _ISDInputsArr.Skip(4).Any(l => l.Count > 0);
      }

      if (extended && !onCard) { return 2; } // ext. mods only
      if (!extended && onCard) { return 3; } // ISD card only
      if (extended && onCard) { return 4; } // ISD card + ext. mods
      // Reached when ISD inputs exist but no channel list holds any entries.
      return 0;
    }

    /// <summary>
    /// Track how many ISD channels are filled
    /// </summary>
    public int IsdChannelCount
    {
      get
      {
        // Only _ISDInputsArr is null-checked, even when AutoConfig reads _ISDInputsArr2.
        if (_ISDInputsArr == null) { return 0; }
        if (!_AutoConfig) { return _ISDInputsArr.Count(l => l.Count > 0); }
        return _ISDInputsArr2.Count(l => l.Count > 0);
      }
    }

    public void UpdateIsdDeviceNames(string name, int index)
    {
      _ISDDeviceNames[index - 1] = name;
    }

    /// <summary>
    /// Get a complete collection of the ISD 
    /// Inputs from the specified project
    /// and returns it in a (iterable) list format
    /// </summary>
    public List<ISDInput> ISDInputs
    {
      get
      {
        // The same list instance is cleared and refilled on every get. A reference kept by a
        // caller changes on the next read.
        _ISDInputs.Clear();
        for (var i = 0; i < NUM_OF_CHANNELS; i++)
        {
          _ISDInputs.AddRange(_ISDInputsArr[i]);
        }
        return _ISDInputs;
      }
    }

    /// <summary>
    /// Clears ISD Inputs, used so that if a new ISD card is selected, the input
    /// won't show up
    /// </summary>
    public void ClearISDInputs()
    {
      for (var i = 0; i < NUM_OF_CHANNELS; i++)
      {
        if (_ISDInputsArr[i].Count > 0)
        {
          _ISDInputsArr[i].Clear();
        }
      }
    }

    public List<ISDInput>[] ISDInputsArr
    {
      get { return _ISDInputsArr; }
    }

    public List<ISDInput>[] ISDInputsArr2
    {
      get { return _ISDInputsArr2; }
    }

    public string[] ISDDeviceNames
    {
      get { return _ISDDeviceNames; }
    }

    public bool AutoConfig
    {
      get { return _AutoConfig; }
      set { _AutoConfig = value; }
    }

    public bool ReversedOrder
    {
      get { return _ReversedOrder; }
      set { _ReversedOrder = value; }
    }

    public bool PowerupAck
    {
      get { return _PowerupAck; }
      set { _PowerupAck = value; }
    }

    /// <summary>
    /// Calls the IsdChanged event if the event handler is set.
    /// </summary>
    private void FireEventIsdChanged(int index)
    {
      // Copying the handler into a local avoids a race if it is unsubscribed between the check and
      // the invoke.
      var handler = IsdChanged;
      handler?.Invoke(this, new IsdChangedEventArgs(index));
    }

    private void RegnerateSafetyOutputResponseTimes()
    {
      List<ResponseTimeSet> tempResponseTimeSets = new List<ResponseTimeSet>();
      int scanTimeMicroseconds = 0;
      foreach (var module in _Modules)
      {
        foreach (var safetyOutput in module.SafetyOutputs)
        {
          ResponseTimeSet responseTimeSet = new ResponseTimeSet(safetyOutput);

          // Contributors are deduplicated and ordered by FullName, so the response-time rows come
          // out in a stable order between runs.
          foreach (var contributor in (from c in safetyOutput.InputSourcesRecursive
                                       where CALVAVO.Model.Rules.ResponseTimes.Case_NNNN_IsInputValid(c) == RulingType.VALID
                                       select c).Distinct().OrderBy(c => c.FullName).ToList())
          {
            // First, check to see if there are any non-exempt paths
            Predicate<Property.InputNode.Source> fnSourceExempt = src =>
            {
              if (Rules.ResponseTimes.Case_NNNN_IsBlockNonExempt(src.Input.Owner.Parent) != RulingType.VALID)
              {
                return true;
              }

              if (src.IsInvertable && src.Polarity == NodePolarity.Inverted)
              {
                return true;
              }
              if (src.Node.IsInvertible && src.Node.Polarity == NodePolarity.Inverted)
              {
                return true;
              }

              return false;
            };

            Predicate<LogicalPath> fnPathExempt = path => { return path.InputSources.Any(src => fnSourceExempt(src)); };

            // This holds every path from the contributor to the output. Whether a path is exempt
            // is decided below, per path.
            List<LogicalPath> allPaths = LogicalPath.FindPaths(contributor, safetyOutput).ToList();
            if (allPaths.Count > 0)
            {
              // One exempt path is enough to report a zero time for this contributor, even if
              // other paths carry off-delays.
              if (allPaths.Any(path => fnPathExempt(path)))
              {
                // A logical path was found, and at least 1 of the 
                // paths is exempt from response time calculations.
                // Report a zero response time and move on.
                responseTimeSet.AddResponseTime(contributor,
                  TimeSpan.FromMilliseconds(0),
                  TimeSpan.FromMilliseconds(0),
                  true);

                continue;
              }

              // Paths with the same off-delay block count and total delay give the same
              // calculation. For example, three paths with (1 block, 500 ms) and one with (0, 0)
              // need only two calculators.
              List<ResponseTimeCalculator> responseTimes =
                allPaths.GroupBy(p => new { p.OffDelayBlockCount, p.OffDelayTotalAmount })
                  .ToList().Select(odi =>
                      ResponseTimeCalculator.Create(this, safetyOutput, contributor, odi.Key.OffDelayBlockCount, odi.Key.OffDelayTotalAmount))
                    .ToList();

              TimeSpan responseTimeMinimum = responseTimes.Min(rt => rt.ResponseTime);
              TimeSpan responseTimeMaximum = responseTimes.Max(rt => rt.ResponseTime);

              // Each contributor with a calculated time overwrites this, so the scan time comes
              // from the last one processed and not from a maximum.
              scanTimeMicroseconds = (int)responseTimes.First().ST;

              responseTimeSet.AddResponseTime(contributor, responseTimeMinimum, responseTimeMaximum, false);
              continue;
            }
          }
          if (responseTimeSet.ResponseTimes.Count > 0)
          {
            tempResponseTimeSets.Add(responseTimeSet);
          }
        }
      }

      // Clear and AddRange replace the whole set. Outputs with no contributors were already left
      // out above.
      _SafetyOutputResponseTimeSets.Clear();     // Clear with a single change notification
      _SafetyOutputResponseTimeSets.AddRange(tempResponseTimeSets);
      // The division is integer division on an int, so the result is truncated before Convert
      // runs. For example, 2999 becomes 2. If no contributor had a calculated time, this stays 0.
      ScanTimeMsec = Convert.ToInt32(scanTimeMicroseconds / 1000);
    }

    /// <summary>
    /// Adds a virtual status output to the project.  This function ensures the initial output is valid.
    /// It is the caller's responsibility to add this to a valid function diagram.
    /// </summary>
    /// <param name="descriptor">The element type of the virtual output to create</param>
    /// <param name="initialProperties">Initial properties to use on the peripheral</param>
    /// <returns>Created item with correct input nodes, output nodes and defaults</returns>
    public Element.VirtualStatusOutput AddNewVirtualStatusOutput(VirtualElementDescriptor descriptor, CALVAVO.Model.Property.Owner initialProperties)
    {
      // The final item to return
      Element.VirtualStatusOutput created = null;

      // Step 1: Make sure there are no null paramaters or invalid values
      {
        if (descriptor == null) { throw new ArgumentNullException("Descriptor"); }
        if (initialProperties == null) { throw new ArgumentNullException("InitialProperties"); }

        if (_VirtualStatusOutputs.Count >= Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS)
        {
          throw new Exception("Too many virtual status outputs were added");
        }

        int index = initialProperties.VirtualStatusOutputNumber.Value;
        if (index < 0 || index >= Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS)
        {
          throw new Exception("virtual status number out of range");
        }

        // Each virtual status number may be held by only one output at a time.
        if (_VirtualStatusAssignments[index] != null)
        {
          throw new Exception("Virtual status assignment already in use.");
        }
      }

      // Step 2: Make the new status output
      created = descriptor.CreateOutput(initialProperties);
      if (created == null)
      {
        throw new Exception("Failure creating new logic block");
      }

      using (ChangeManager.CreateChangeHandle())
      {
        // Common Step: Add this to the project and hookup events
        _VirtualStatusOutputs.Add(created);
        // The list and the assignment table are updated together under one change handle, so
        // listeners see both at once.
        _VirtualStatusAssignments[initialProperties.VirtualStatusOutputNumber.Value] = created;

        // SPECIAL STEP: If this has input tracking then let the manager know about it
        if (created.Type == ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1 ||
            created.Type == ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2 ||
            created.Type == ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3)
        {
          // Only the track-input-group types are registered. Delete must unregister the same set,
          // so the two checks have to stay in sync.
          _InputTrackingGroupManagerVirtuals.AddEntry(created, created.Properties.InputSelector.Value);
        }
      }

      // Done - return to caller
      return created;
    }

    public void DeleteVirtualStatusOutput(Element.VirtualStatusOutput targetOutput)
    {
      // Step 1: Verify input parameters
      {
        if (targetOutput == null) { throw new ArgumentNullException("targetOutput"); }
        if (!_VirtualStatusOutputs.Contains(targetOutput)) { throw new Exception("Specified element is not in the list"); }
        if (targetOutput.Properties.VirtualStatusOutputNumber.Value < 0 ||
            targetOutput.Properties.VirtualStatusOutputNumber.Value >= Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS)
        {
          throw new Exception("Index out of range");
        }
        // The assignment table must point back at this output. Otherwise clearing the slot would
        // free a number held by a different output.
        if (_VirtualStatusAssignments[targetOutput.Properties.VirtualStatusOutputNumber.Value] != targetOutput)
        {
          throw new Exception("Internal numeric assignment mismatch");
        }
      }

      // Step 2: Remove
      using (ChangeManager.CreateChangeHandle())
      {
        // SPECIAL Step: If this has input tracking then let the manager know about it
        if (targetOutput is CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup1 ||
            targetOutput is CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup2 ||
            targetOutput is CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup3)
        {
          _InputTrackingGroupManagerVirtuals.RemoveEntry(targetOutput);
        }

        // The slot is freed before removal from the list. If removal fails, the exception leaves
        // the slot already cleared.
        _VirtualStatusAssignments[targetOutput.Properties.VirtualStatusOutputNumber.Value] = null;
        if (_VirtualStatusOutputs.Remove(targetOutput) == false)
        {
          throw new Exception("Internal error removing item from list");
        }
      }
    }

    public void DeleteAllVirtualInputs()
    {
      using (ChangeManager.CreateChangeHandle())
      {
        // The array snapshot is needed because DeleteEquipmentElement changes the collection while
        // it is being iterated.
        foreach (var input in _VirtualNonSafetyInputs.ToArray())
        {
          DeleteEquipmentElement(input);
        }
      }
    }

    #endregion
  }
}
