/*
 * Turns model properties into display rows, each a KVPInfo holding a name text, a value text and
 * an optional help text. FromProperties walks a property sequence and hands each property to
 * FromProperty. FromProperty tests the property against a chain of concrete types and yields zero
 * or more rows for it. Some branches add extra rows, and some yield nothing, depending on the
 * owner's other nodes, the visibility of those nodes, and the requested KVPLocation. Both methods
 * are lazy iterators. No work is done, and no exception is raised, until the result is enumerated.
 */
using log4net;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Booleans;
using CALVAVO.Model.Property.Enumerations;
using CALVAVO.Model.Property.Locations;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.Model.Property.TimeLimits;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Info
{
  /// <summary>
  /// A key/value row with an optional help text. Rows come from the public constructor, or from the
  /// factories below, which use the private constructor with object initializers.
  /// </summary>
  public class KVPInfo
  {
    /// <summary>
    /// A single logger shared by the class. It is written only when FromProperty finds no branch
    /// for a property and warnings are enabled.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(KVPInfo));

    /// <summary>
    /// Only Summary is ever compared in this file. Any other member makes the InputNode and
    /// OutputNode branches stop early, and has no effect on the rest.
    /// </summary>
    public enum KVPLocation
    {
      QuickView = 0,
      Summary,
      Confirmation,
    }

    /// <summary>
    /// The setters are private, so a row is fixed once built. The factories set these through
    /// object initializers, which is possible only inside the class.
    /// </summary>
    public TextVM Name { get; private set; }
    public TextVM Value { get; private set; }
    public TextVM Help { get; private set; }

    /// <summary>
    /// Help defaults to null. None of the factory rows below set Help, so it stays null for all of
    /// them.
    /// </summary>
    public KVPInfo(TextVM name, TextVM value, TextVM help = null)
    {
      Name = name;
      Value = value;
      Help = help;
    }

    /// <summary>
    /// Lets the static factories build rows with initializers without having to supply the help
    /// argument.
    /// </summary>
    private KVPInfo() { }

    /// <summary>
    /// Flattens the rows of every property in order. An empty input gives an empty sequence.
    /// Because this is an iterator, a property that throws inside FromProperty does so only when
    /// enumeration reaches it.
    /// </summary>
    public static IEnumerable<KVPInfo> FromProperties(IEnumerable<Base> properties, KVPLocation location)
    {
      foreach(Base p in properties)
      {
        // Master and References are skipped here, so their branches in FromProperty run only when
        // FromProperty is called directly.
        if((p is Master) || (p is References)) { continue; }

        foreach(KVPInfo info in FromProperty(p, location))
        {
          yield return info;
        }
      }
    }

    /// <summary>
    /// The property type is matched top to bottom with "is", so a subtype must be tested before any
    /// base type it shares a branch with. A property that matches no branch yields nothing and only
    /// logs a warning. The location argument matters only for InputNode and OutputNode. Many
    /// branches read property.Owner without a null check, so those properties need an owner.
    /// </summary>
    public static IEnumerable<KVPInfo> FromProperty(Base property, KVPLocation location = KVPLocation.Summary)
    {
      // Each Boolean subtype with its own labels is tested inside this branch. Any other Boolean
      // falls to the last else, which uses the lockout activated/deactivated keys.
      if(property is Boolean)
      {
        Boolean p = (Boolean)property;

        // An InputActiveLockout adds a row only when its value is true. When it is false, no row
        // appears at all.
        if(p is InputActiveLockout)
        {
          if(p.Value)
          {
            yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new KeyTextVM(p.Value ? TextKey.PROPERTY_INPUT_ACTIVE_LOCKOUT_EDIT_CHKACTIVATED : TextKey.PROPERTY_INPUT_ACTIVE_LOCKOUT_EDIT_CHKDEACTIVATED) };
          }
        }
        else if(p is EnableStartupTest)
        {
          yield return new KVPInfo() { Name = TextVM.FromTextKey(TextKey.PROPERTY_OUTPUT_POWERUP_STARTUP_TEST), Value = new KeyTextVM(p.Value ? TextKey.PROPERTY_STARTUP_TEST_EDIT_CHKENABLED : TextKey.PROPERTY_STARTUP_TEST_EDIT_CHKDISABLED) };
        }
        else if(p is MonitoredReset)
        {
          yield return new KVPInfo() { Name = TextVM.FromTextKey(TextKey.PROPERTY_OUTPUT_POWERUP_MONITORED_RESET), Value = new KeyTextVM(p.Value ? TextKey.PROPERTY_MONITORED_RESET_EDIT_CHKENABLED : TextKey.PROPERTY_MONITORED_RESET_EDIT_CHKDISABLED) };
        }
        else if (p is MuteOnPowerUp)
        {
          yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new KeyTextVM(p.Value ? TextKey.PROPERTY_STARTUP_TEST_EDIT_CHKENABLED : TextKey.PROPERTY_STARTUP_TEST_EDIT_CHKDISABLED) };
        }
        else
          yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new KeyTextVM(p.Value ? TextKey.PROPERTY_INPUT_ACTIVE_LOCKOUT_EDIT_CHKACTIVATED : TextKey.PROPERTY_INPUT_ACTIVE_LOCKOUT_EDIT_CHKDEACTIVATED) };
      }
      else if(property is Circuit)
      {
        Circuit prop = (Circuit)property;
        // The first row always names the circuit type. The terminal rows follow only if terminals
        // exist.
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromCircuitType(prop.CircuitValue.Type) };

        // An empty terminal list stops here, leaving just the circuit type row.
        if(prop.TerminalsValue.Count > 0)
        {
          // These four circuit types read terminals at indexes 0 to 5 as three pins of two. For
          // example, pins A,B,C,D,E,F give "A, B", "C, D" and "E, F". A terminal list shorter than
          // six would throw when the index is read.
          if(prop.CircuitValue.Type == CircuitType.DualConvening || prop.CircuitValue.Type == CircuitType.OSSDTwoChannel || prop.CircuitValue.Type == CircuitType.OSSDFourChannel || prop.CircuitValue.Type == CircuitType.OSSDSixChannel)
          {
            yield return new KVPInfo() { Name = new KeyTextVM(TextKey.CIRCUIT_INPUT1), Value = new ConcatTextVM((new TextVM[] { new StringTextVM(prop.TerminalsValue[0].PinID), new StringTextVM(prop.TerminalsValue[1].PinID) }), new StringTextVM(", ")) };
            yield return new KVPInfo() { Name = new KeyTextVM(TextKey.CIRCUIT_INPUT2), Value = new ConcatTextVM((new TextVM[] { new StringTextVM(prop.TerminalsValue[2].PinID), new StringTextVM(prop.TerminalsValue[3].PinID) }), new StringTextVM(", ")) };

            // For four- and six-channel OSSD, pins 4 and 5 are labelled external OSSD. For
            // DualConvening and two-channel OSSD, they are labelled internal OSSD.
            if(prop.CircuitValue.Type == CircuitType.OSSDFourChannel || prop.CircuitValue.Type == CircuitType.OSSDSixChannel)
            {
              yield return new KVPInfo() { Name = new KeyTextVM(TextKey.CIRCUIT_EXTERN_OSSD), Value = new ConcatTextVM((new TextVM[] { new StringTextVM(prop.TerminalsValue[4].PinID), new StringTextVM(prop.TerminalsValue[5].PinID) }), new StringTextVM(", ")) };
            }
            else
            {
              yield return new KVPInfo() { Name = new KeyTextVM(TextKey.CIRCUIT_INTERN_OSSD), Value = new ConcatTextVM((new TextVM[] { new StringTextVM(prop.TerminalsValue[4].PinID), new StringTextVM(prop.TerminalsValue[5].PinID) }), new StringTextVM(", ")) };
            }
          }
          else
          {
            // For every other circuit type, all pins go into one row in list order. The array is
            // sized from Count and filled by the running index i.
            TextVM[] params_ = new TextVM[prop.TerminalsValue.Count];
            int i = 0;
            
            foreach(Model.Terminals.Terminal terminal in prop.TerminalsValue)
            {
              params_[i++] = new StringTextVM(terminal.PinID);
            }

            yield return new KVPInfo() { Name = new KeyTextVM(TextKey.PROPERTY_CIRCUIT_CONNECTION_EDIT_GRP_NAME_INPUTS_TT), Value = new ConcatTextVM(params_, new StringTextVM(", ")) };
          }
        }
      }
      else if(property is MutingMode)
      {
        MutingMode p = (MutingMode)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromMutingModeType(p.Value) };
      }
      else if(property is IsdSensorType)
      {
        IsdSensorType p = (IsdSensorType)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromIsdNodeType(p.Value) };
      }
      else if(property is BypassOverrideMode)
      {
        // This row is shown only when the owner has a bypass input node and that node is
        // Collapsed. With no node, or a node in any other visibility, the property gives no row.
        if(property.Owner.InputNodeBypass == null || property.Owner.InputNodeBypass.Visibility != NodeVisibility.Collapsed)
          yield break;

        BypassOverrideMode p = (BypassOverrideMode)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromBypassOverrideModeType(p.Value) };
      }
      else if(property is PowerUpMode)
      {
        PowerUpMode p = (PowerUpMode)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromPowerUpType(p.Value) };
      }
      else if(property is Simultaneity)
      {
        Simultaneity p = (Simultaneity)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromSimultaneityType(p.Value) };
      }
      else if(property is OutputControl)
      {
        // Same rule as the bypass mode: the row appears only when the owner's jog input node
        // exists and is Collapsed.
        if (property.Owner.InputNodeJog == null || property.Owner.InputNodeJog.Visibility != NodeVisibility.Collapsed)
          yield break;
        OutputControl p = (OutputControl)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromOutputControlType(p.Value) };
      }
      else if(property is SignalConvention)
      {
        SignalConvention p = (SignalConvention)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromSignalConventionType(p.Value) };
      }
      else if(property is FlashingRate)
      {
        FlashingRate p = (FlashingRate)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromFlashingRateType(p.Value) };
      }
      else if(property is InputClass)
      {
        InputClass p = (InputClass)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromInputClassType(p.Value) };
      }
      else if(property is SafetyOutputDelay)
      {
        SafetyOutputDelay prop = (SafetyOutputDelay)property;
        TextVM outDelay = TextVM.FromOutputDelayType(prop.DelayType);
        TextVM outDelayTime = new TimeSpanTextVM(prop.DelayValue);
        // A delay of NONE gives just this one row. Any other delay type adds the duration and
        // cancel rows, and possibly an end-logic row, for up to four rows in all.
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromOutputDelayType(prop.DelayType) };

        if(prop.DelayType != DelayType.NONE)
        {
          yield return new KVPInfo() { Name = new KeyTextVM(TextKey.GENERAL_DURATION), Value = new TimeSpanTextVM(prop.DelayValue) };
          yield return new KVPInfo() { Name = TextVM.FromTextKey(TextKey.PROPERTY_SAFETY_OUTPUT_DELAY_EDIT_OFF_DELAY_CANCEL_HEADER), Value = TextVM.FromOffDelayCancelType(prop.OffDelayCancelType) };

          // The end-logic row is added only when the control input cancels the off-delay.
          if(prop.OffDelayCancelType == OffDelayCancelType.CONTROL_INPUT_CANCELS)
          {
            OffDelayEndLogicType valueType = prop.OffDelayEndLogicType;
            yield return new KVPInfo() { Name = TextVM.FromTextKey(TextKey.PROPERTY_SAFETY_OUTPUT_DELAY_EDIT_OFF_DELAY_END_HEADER), Value = TextVM.FromOffDelayEndLogicType(prop.OffDelayEndLogicType) };
          }
        }
      }
      else if(property is OneShotMode)
      {
        OneShotMode prop = (OneShotMode)property;
        TextVM mode = TextVM.FromOneShotType(prop.OneShotModeType);
        TextVM time = new TimeSpanTextVM(prop.DelayValue);
        // Always gives exactly two rows: the one-shot mode and its duration.
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromOneShotType(prop.OneShotModeType) };
        yield return new KVPInfo() { Name = new KeyTextVM(TextKey.GENERAL_DURATION), Value = new TimeSpanTextVM(prop.DelayValue) };
      }
      else if(property is InputNode)
      {
        InputNode prop = (InputNode)property;

        // Each antivalent source gets its own row, numbered by its position in the full
        // ConnectedSources list plus one. If an AVM source sits third in the list, its label gets
        // "3", even when earlier entries are not AVM sources. These rows are produced for every
        // location.
        foreach(InputNodeAVM.AVMSource source in prop.ConnectedSources.OfType<InputNodeAVM.AVMSource>())
        {
          yield return new KVPInfo() { Name = new FormatTextVM(new KeyTextVM(TextKey.PROPERTY_ANTIVALENT_EDIT_GRP_CONN_SOURCE), new TextVM[] { new StringTextVM((prop.ConnectedSources.IndexOf(source) + 1).ToString()) }), Value = new TimeSpanTextVM(source.MonitoringTimeLimit) };
        }

        // Outside Summary the input node stops after the AVM rows. The source list and the
        // inverted and muted lists below appear only in the summary.
        if(location != KVPLocation.Summary)
        {
          yield break;
        }
        
        // textVMArray runs the query once so the sources can be counted. The row built below is
        // given the query itself.
        IEnumerable<TextVM> textVMs = prop.ConnectedSources.Select((InputNode.Source s) => TextVM.FromInputNodeSource(s));
        TextVM[] textVMArray = textVMs.ToArray();
        TextVM nameVM = TextVM.FromPropertyType(property.Type);

        // For the first mute pair, the label depends on the second pair. A second pair that exists
        // and is Collapsed gives the single label. Otherwise, including when no second pair
        // exists, the pair-1 label is used.
        if(prop is InputNodeMutePair1)
        {
          if(prop.Owner.InputNodeMutePair2 != null && prop.Owner.InputNodeMutePair2.Visibility == NodeVisibility.Collapsed)
          {
            nameVM = TextVM.FromTextKey(TextKey.PROPERTY_MUTE_PAIR1_EDIT_GRP_SINGLE);
          }
          else
          {
            nameVM = TextVM.FromTextKey(TextKey.PROPERTY_MUTE_PAIR1_EDIT_GRP_PAIR1);
          }
        }
        
        // A node with no connected sources gives no row here, and no inverted or muted row either.
        if(textVMArray.Length > 0)
        {
          yield return new KVPInfo() { Name = nameVM, Value = new ConcatTextVM(textVMs, new StringTextVM(", ")) };

          // The inverted row is shown only if the node is invertible and at least one source has
          // inverted polarity. Its name is nameVM put into the PROPERTY_INPUT_INVERTED format.
          TextVM[] invertedTextVMArray = prop.ConnectedSources.Where(s => s.Polarity == NodePolarity.Inverted).Select(s => TextVM.FromInputNodeSource(s)).ToArray();

          if(prop.IsInvertible && invertedTextVMArray.Length > 0)
          {
            yield return new KVPInfo() { Name = new FormatTextVM(TextVM.FromTextKey(TextKey.PROPERTY_INPUT_INVERTED), new TextVM[] { nameVM }), Value = new ConcatTextVM(invertedTextVMArray, new StringTextVM(", ")) };
          }

          // The muted row follows the same pattern: the node must be mutable and at least one
          // source must be marked Muted.
          TextVM[] mutableTextVMArray = prop.ConnectedSources.Where(s => s.Mutability == NodeMutability.Muted).Select(s => TextVM.FromInputNodeSource(s)).ToArray();

          if(prop.IsMutable && mutableTextVMArray.Length > 0)
          {
            yield return new KVPInfo() { Name = new FormatTextVM(TextVM.FromTextKey(TextKey.PROPERTY_INPUT_MUTABLE), new TextVM[] { nameVM }), Value = new ConcatTextVM(mutableTextVMArray, new StringTextVM(", ")) };
          }
        }
      }
      else if(property is Master)
      {
        Master prop = (Master)property;
        // Reached only through a direct FromProperty call, because FromProperties skips Master.
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = TextVM.FromFunctionalPage(prop.Value.Page, 2) };
      }
      else if(property is References)
      {
        References prop = (References)property;
        // Each referenced item's page goes into one comma-separated value. An empty reference list
        // still yields a row, with an empty concatenation.
        IEnumerable<TextVM> textVMs = prop.Value.Select(gp => TextVM.FromFunctionalPage(gp.Page, 2));
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new ConcatTextVM(textVMs, new StringTextVM(", ")) };
      }
      else if(property is OutputNode)
      {
        // Output nodes appear only in the summary. They are also skipped when the owner's parent
        // element is a SafetyOutput.
        if(location != KVPLocation.Summary)
        {
          yield break;
        }
        else if(!(property.Owner.Parent is CALVAVO.Model.Element.SafetyOutput))
        {
          OutputNode prop = (OutputNode)property;
          // Each destination is shown as the full name of its owner's parent element.
          IEnumerable<StringTextVM> textVMs = prop.Destinations.Select((InputNode d) => new StringTextVM(d.Owner.Parent.FullName));
          TextVM nameVM = TextVM.FromPropertyType(property.Type);

          // A primary node whose secondary node exists and is Collapsed takes the single-node
          // label. Otherwise the property-type name is kept.
          if(property is OutputNodePrimary && property.Owner.OutputNodeSecondary != null && property.Owner.OutputNodeSecondary.Visibility == NodeVisibility.Collapsed)
          {
            nameVM = TextVM.FromTextKey(TextKey.PROPERTY_SAFETY_OUTPUT_CONNECTED_OUTPUT_NODE_PRIMARY_EDIT_GRP_SINGLE);
          }

          // Only a Collapsed output node adds a row. Any other visibility ends with nothing.
          if(prop.Visibility != NodeVisibility.Collapsed)
            yield break;

          yield return new KVPInfo() { Name = nameVM, Value = new ConcatTextVM(textVMs, new StringTextVM(", ")) };
        }
      }
      else if(property is BypassBlock)
      {
        CALVAVO.Model.Element.FunctionBlock v = ((BypassBlock)property).Value;
        // This and the following selection branches show "none" text when no element is selected,
        // rather than leaving the row out.
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = v != null ? (TextVM)new StringTextVM(v.FullName) : new KeyTextVM(TextKey.GENERAL_NONE) };
      }
      else if(property is Input)
      {
        CALVAVO.Model.Element.Input v = ((Input)property).Value;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = v != null ? (TextVM)new StringTextVM(v.FullName) : new KeyTextVM(TextKey.GENERAL_NONE) };
      }
      else if(property is ManualResetInput)
      {
        CALVAVO.Model.NonSafetyInput.IManualReset v = ((ManualResetInput)property).Value;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = v != null ? (TextVM)new StringTextVM(v.FullName) : new KeyTextVM(TextKey.GENERAL_NONE) };
      }
      else if(property is CALVAVO.Model.Property.Selections.Module)
      {
        CALVAVO.Model.Module v = ((CALVAVO.Model.Property.Selections.Module)property).Value;
        // The module is shown by slot number placed into the M{0} pattern, so slot 3 reads "M3".
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = v != null ? (TextVM)new FormatTextVM(new StringTextVM("M{0}"), new TextVM[] { new StringTextVM(v.SlotNumber.ToString()) }) : new KeyTextVM(TextKey.GENERAL_NONE) };
      }
      else if (property is MutingBlock)
      {
        CALVAVO.Model.Element.FunctionBlock v = ((MutingBlock)property).Value;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = v != null ? (TextVM)new StringTextVM(v.FullName) : new KeyTextVM(TextKey.GENERAL_NONE) };
      }
      else if(property is ResetOptions)
      {
        ResetOptions prop = (ResetOptions)property;
        var valueType = prop.Value;
        int i = 0;

        foreach(ManualResetOptionType p in prop.Value)
        {
          // Options are numbered from 1 because i is incremented before it is converted. The
          // property-type name fills {0}, so the second option is labelled with that name followed
          // by " 2". An empty option list gives no rows.
          yield return new KVPInfo() { Name = new FormatTextVM(new StringTextVM("{0} " + (++i).ToString()), new TextVM[] { TextVM.FromPropertyType(prop.Type) }), Value = TextVM.FromManualResetOptionType(p) };
        }
      }
      else if (property is SafetyOutput)
      {
        CALVAVO.Model.Element.SafetyOutput v = ((SafetyOutput)property).Value;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = v != null ? (TextVM)new StringTextVM(v.FullName) : new KeyTextVM(TextKey.GENERAL_NONE) };
      }
      else if(property is LinkToSafetyOutput)
      {
        CALVAVO.Model.Element.SafetyOutput v = ((LinkToSafetyOutput)property).Value;

        // Unlike the other element selections, a missing safety output leaves out the row entirely
        // rather than showing "none".
        if(v != null)
          yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(v.FullName) };
      }
      else if(property is VirtualStatusOutputNumber)
      {
        VirtualStatusOutputNumber prop = (VirtualStatusOutputNumber)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(prop.Value.ToString()) };
      }
      else if(property is CALVAVO.Model.Property.Selections.FunctionBlock)
      {
        CALVAVO.Model.Property.Selections.FunctionBlock prop = (CALVAVO.Model.Property.Selections.FunctionBlock)property;
        // Value.FullName is read directly, so this branch expects a function block to be set.
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(prop.Value.FullName) };
      }
      else if(property is PressFunctionBlock)
      {
        PressFunctionBlock prop = (PressFunctionBlock)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(prop.Value.FullName) };
      }
      else if(property is PressControlColorConfig)
      {
        List<PressControl3ColorEvent> events = ((PressControlColorConfig)property).Value;
        StringBuilder sb = new StringBuilder();

        // Each event becomes one line of the form "Name: c1, c2, c3", using the enum descriptions
        // of its three colour values. AppendLine ends every line, including the last, with a
        // newline.
        foreach(PressControl3ColorEvent e in events)
        {
          string c1 = EditPropertyPressControlColorConfigVM.GetEnumDescription(e.C1Value);
          string c2 = EditPropertyPressControlColorConfigVM.GetEnumDescription(e.C2Value);
          string c3 = EditPropertyPressControlColorConfigVM.GetEnumDescription(e.C3Value);
          string s = string.Format("{0}: {1}, {2}, {3}", e.Name, c1, c2, c3);
          sb.AppendLine(s);
        }

        // All events share a single row. With no events, the value is an empty string.
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(sb.ToString()) };
      }
      else if(property is Author)
      {
        Author prop = (Author)property;
        // This and the text-string branches below show the raw string value unchanged.
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(prop.Value) };
      }
      else if(property is ConfigurationName)
      {
        ConfigurationName prop = (ConfigurationName)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(prop.Value) };
      }
      else if(property is CALVAVO.Model.Property.TextStrings.Name)
      {
        CALVAVO.Model.Property.TextStrings.Name prop = (CALVAVO.Model.Property.TextStrings.Name)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(prop.Value) };
      }
      else if(property is Note)
      {
        Note prop = (Note)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(prop.Value) };
      }
      else if(property is ProjectName)
      {
        ProjectName prop = (ProjectName)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new StringTextVM(prop.Value) };
      }
      else if(property is Bypass)
      {
        // The bypass time appears only when the owner's bypass input node exists and is Collapsed,
        // the same rule as the bypass mode.
        if (property.Owner.InputNodeBypass == null || property.Owner.InputNodeBypass.Visibility != NodeVisibility.Collapsed)
          yield break;
        Bypass prop = (Bypass)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new TimeSpanTextVM(prop.Value) };
      }
      else if(property is DebounceClosedOpen)
      {
        DebounceClosedOpen prop = (DebounceClosedOpen)property;
        // Under a TestOutput parent element, the signal-test "on" label replaces the property-type
        // name. This applies to both debounce directions.
        yield return new KVPInfo() { Name = property.Owner.Parent != null && property.Owner.Parent.Type == ElementType.TestOutput ? TextVM.FromTextKey(TextKey.PROPERTY_SIGNALTEST_DEBOUNCE_CLOSED_OPEN_LABEL_ON) : TextVM.FromPropertyType(property.Type), Value = new TimeSpanTextVM(prop.Value) };
      }
      else if(property is DebounceOpenClosed)
      {
        DebounceOpenClosed prop = (DebounceOpenClosed)property;
        yield return new KVPInfo() { Name = property.Owner.Parent != null && property.Owner.Parent.Type == ElementType.TestOutput ? TextVM.FromTextKey(TextKey.PROPERTY_SIGNALTEST_DEBOUNCE_OPEN_CLOSED_LABEL_ON) : TextVM.FromPropertyType(property.Type), Value = new TimeSpanTextVM(prop.Value) };
      }
      else if(property is MaximumEnabling)
      {
        MaximumEnabling prop = (MaximumEnabling)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new TimeSpanTextVM(prop.Value) };
      }
      else if(property is Muting)
      {
        Muting prop = (Muting)property;

        // The muting time is shown only when the first mute pair node exists and is Collapsed. An
        // infinite muting shows the PROPERTY_MUTING_INFINITE text instead of a duration.
        if(property.Owner.InputNodeMutePair1 != null && property.Owner.InputNodeMutePair1.Visibility == NodeVisibility.Collapsed)
          yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = prop.IsInfinite ? TextVM.FromTextKey(TextKey.PROPERTY_MUTING_INFINITE) : new TimeSpanTextVM(prop.Value) };
      }
      else if(property is MutingEndDelay)
      {
        MutingEndDelay prop = (MutingEndDelay)property;

        // The owner's MutingMode is read directly. A missing one, or one of another type, is null
        // and throws NullReferenceException at enumeration time.
        // The end delay is shown only for sequential muting.
        if(property.Owner.MutingMode.Value == MutingModeType.TWO_PAIR_DIRECTIONAL)
          yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new TimeSpanTextVM(prop.Value) };
      }
      else if(property is InchDutyCycle)
      {
        InchDutyCycle prop = (InchDutyCycle)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new TimeSpanTextVM(prop.Value) };
      }
      else if(property is InchPeriod)
      {
        InchPeriod prop = (InchPeriod)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(property.Type), Value = new TimeSpanTextVM(prop.Value) };
      }
      else if(property is VoltageRange)
      {
        VoltageRange prop = (VoltageRange)property;
        // The bounds are formatted with the current culture. For example, 19.2 and 28.8 give "19.2
        // V ~ 28.8 V".
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(prop.Type), Value = new StringTextVM(string.Format("{0} V ~ {1} V", prop.Value.LowerValue, prop.Value.UpperValue)) };
      }
      else if(property is VirtualInputBitIndex)
      {
        VirtualInputBitIndex prop = (VirtualInputBitIndex)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(prop.Type), Value = new StringTextVM(prop.Value.ToString()) };
      }
      else if(property is VirtualResetBitIndex)
      {
        VirtualResetBitIndex prop = (VirtualResetBitIndex)property;
        yield return new KVPInfo() { Name = TextVM.FromPropertyType(prop.Type), Value = new StringTextVM(prop.Value.ToString()) };
      }
      else if(_log.IsWarnEnabled)
        _log.WarnFormat("no KVPInfo generated for propertyType:{0}", property.Type.ToString());
    }
  }
}
