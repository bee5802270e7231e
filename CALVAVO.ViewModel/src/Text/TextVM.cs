/*
 * TextVM is the base for display text that produces its string through Translate for a given
 * culture. Static factories turn model values into TextVM instances. Most enum factories look the
 * value up in an EnumMap and wrap the resulting TextKey in a KeyTextVM. Abbreviations, addresses
 * and module names are wrapped as literals in StringTextVM. FormatTextVM holds a format TextVM and
 * argument TextVMs. It translates all of them with the same culture before calling String.Format,
 * so nested formats translate recursively. Equality goes through == operators that deal with null
 * and identical references, then defer to the virtual Equals.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using CALVAVO.GaldeNo;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Device;
using CALVAVO.Model.Property;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Functional;
using log4net;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;
using CALVAVO.Model.Services;
using CALVAVO.Model.CheckList;
using CALVAVO.Networking;
using CALVAVO.Networking2;
using CALVAVO.ViewModel.Communication;

namespace CALVAVO.ViewModel.Text
{
    public abstract partial class TextVM : ViewModelBase
    {
        // We always want a string that corresponds
        // to our text ids
        public abstract string Translate( CultureInfo culture );

        /// <summary>
        /// Neutral English culture. AppendColon uses it so its colon test does not depend on the
        /// current UI culture.
        /// </summary>
        private static readonly CultureInfo _englishCulture = new CultureInfo( "en" );

        /// <summary>
        /// A single shared "{0}:" format that AppendColon reuses for every wrapped text.
        /// </summary>
        private static readonly StringTextVM _colonFormatTextVM = new StringTextVM( "{0}:" );

        public static TextVM Create( TextKey textKey )
        {
            return new KeyTextVM( textKey );
        }

        /// <summary>
        /// Checks the English translation with whitespace trimmed. "Name" becomes a FormatTextVM
        /// that yields "Name:", while "Name: " returns this same instance unchanged.
        /// </summary>
        public TextVM AppendColon()
        {
            if( this.Translate( _englishCulture ).Trim().EndsWith( ":" ) )
            {
                return this;
            }
            else
            {
                return new FormatTextVM( _colonFormatTextVM, this );
            }
        }

        /// <summary>
        /// The page number is 1-based: a page at list index 2 shows as "3". If IndexOf returns -1,
        /// the number shown is 0. Values 0 and 1 for ShortMedLong012 choose ABB_PAGE_NUMBER, and 2
        /// or any other value chooses MSG_PAGE_NUMBER. In each case the number is the format's {0}
        /// argument.
        /// </summary>
        public static TextVM FromFunctionalPage( Page page, int ShortMedLong012 = 2 )
        {          
            int pageIndex = ( page.Project.FunctionalPages.IndexOf( page ) + 1);

            TextVM format;
            TextVM arg = new StringTextVM(pageIndex.ToString());
            switch (ShortMedLong012)
            {
                case 0:
                    format = new KeyTextVM( TextKey.ABB_PAGE_NUMBER );
                    break;
                case 1:
                    format = new KeyTextVM( TextKey.ABB_PAGE_NUMBER );
                    break;
                case 2:
                default:
                    format = new KeyTextVM( TextKey.MSG_PAGE_NUMBER );
                    break;
            }

            return new FormatTextVM( format, arg );
        }

        /// <summary>
        /// Upper-cases the culture name with invariant rules, so "en-US" gives "EN-US". "zh-HK" is
        /// the only name that is changed, becoming "ZH-TW". The invariant culture gives an empty
        /// string.
        /// </summary>
        public static TextVM FromCultureInfo( CultureInfo culture )
        {
            var cultureName = culture.Name.ToUpperInvariant();
            if ( cultureName == "ZH-HK" )
                cultureName = "ZH-TW";

            return new StringTextVM( cultureName );
        }

        public static TextVM FromTextKey( TextKey textKey )
        {
            return new KeyTextVM( textKey );
        }

        public static TextVM FromInputNodeSource( InputNode.Source source )
        {
            // Walks Node.Owner.Parent. A null link anywhere on this path throws
            // NullReferenceException.
            return new StringTextVM(source.Node.Owner.Parent.FullName);
        }

        /// <summary>
        /// Converts the InputTrackingGroup group to a labal for CustomText.
        /// </summary>
        /// <param name="group">InputTracking Group to be converted</param>
        /// <returns></returns>
        public static TextVM FromInputTrackingGroup(InputTrackingGroupType group)
        {
            // The three known groups map to their own keys, and any other value maps to the
            // generic custom-groups key. FromInputTrackingGroupType differs only in its fallback,
            // which shows the enum name instead.
            switch (group) {
                case InputTrackingGroupType.INPUT_GROUP_1 :
                    return new KeyTextVM(TextKey.INPUTTRACKINGGROUPTYPE_INPUTSENABLED);
                case InputTrackingGroupType.INPUT_GROUP_2 :
                    return new KeyTextVM(TextKey.INPUTTRACKINGGROUPTYPE_INPUTSASSERTED);
                case InputTrackingGroupType.INPUT_GROUP_3 :
                    return new KeyTextVM(TextKey.INPUTTRACKINGGROUPTYPE_INPUTSASSIGNED);
                default:
                    return new KeyTextVM(TextKey.MSG_CUSTOM_INPUT_TRACKING_GROUPS);
            }
        }


        public static TextVM FromOutputDelayType( DelayType outputDelayType )
        {
            // The EnumMap indexer throws ArgumentException when the value had no TextKey at
            // startup. The same holds for every factory below that reads a map by index.
            return new KeyTextVM( _outputDelayTypeMap[outputDelayType] );
        }

        public static TextVM FromOneShotType( OneShotType oneShotType )
        {
            return new KeyTextVM( _oneShotModeTypeMap[oneShotType] );
        }

        public static TextVM FromMutingModeType( MutingModeType mutingModeType )
        {
            return new KeyTextVM( _mutingModeTypeMap[mutingModeType] );
        }

        public static TextVM FromIsdNodeType( IsdNodeType isdNodeType )
        {
            return new KeyTextVM( _isdNodeTypeMap[isdNodeType] );
        }

        public static TextVM FromBypassOverrideModeType( BypassOverrideModeType bypassOverrideModeType )
        {
            return new KeyTextVM( _bypassOverrideModeTypeMap[bypassOverrideModeType] );
        }

        public static TextVM FromManualResetOptionType( ManualResetOptionType option )
        {
            return new KeyTextVM( _manualResetOptionMap[option] );
        }
        
        public static TextVM FromCircuitType(CircuitType circuitType)
        {
            // The master-pair variant deliberately shows the same text as
            // _2XN_INPUT_MUTE_SUPERVISOR.
            if (circuitType == CircuitType._2XN_INPUT_MASTER_PAIR_MUTE_SUPERVISOR__2_BRIDGES)
            {
                return new KeyTextVM(_circuitTypeMap[CircuitType._2XN_INPUT_MUTE_SUPERVISOR]);
            }

            return new KeyTextVM( _circuitTypeMap[circuitType] );
        }

        public static TextVM FromPropertyType( PropertyType propertyType )
        {
            return new KeyTextVM( _propertyTypeMap[propertyType] );
        }

        /// <summary>
        /// Returns a short literal label chosen by the node's runtime type. The first `is` test
        /// that matches wins, so a node deriving from more than one listed type gets the label of
        /// the earliest test. Several labels change when the node's owner's parent is a
        /// PressControl.
        /// </summary>
        public static TextVM FunctionalConnectionToInitials( Model.Property.Node fc, bool unusedParam )
        {
            string text = null;

            if( fc is Model.Property.InputNodePrimary )
            {
                text = "IN";
            }
            else if( fc is Model.Property.OutputNodeSecondary )
            {
                text = "S";
                // The PressControl check first tests Owner for null, so a node without an owner
                // keeps the default label "S".
                if ( ( fc.Owner != null ) && 
                     ( fc.Owner.Parent is PressControl ) )
                {
                    text = "D";
                }
            }
            else if( fc is Model.Property.InputNodeAVM )
            {
                text = "AVM";
            }
            else if( fc is Model.Property.InputNodeBypass )
            {
                text = "BP";
            }
            else if( fc is Model.Property.InputNodeCancelDelay )
            {
                text = "CD";
            }
            else if( fc is Model.Property.InputNodeEDM )
            {
                text = "EDM";
            }
            else if( fc is Model.Property.InputNodeEnablingDevice )
            {
                text = "ED";
            }
            else if( fc is Model.Property.InputNodeESRP )
            {
                text = "ES";
                if ( ( fc.Owner != null ) && 
                     ( fc.Owner.Parent is PressControl ) )
                {
                    // Under a PressControl this label is a phrase rather than an initialism, "NM
                    // Safety" instead of "ES".
                    text = "NM Safety";
                }
            }
            else if( fc is Model.Property.InputNodeFaultReset )
            {
                text = "FR";
            }
            else if( fc is Model.Property.InputNodeJog )
            {
                text = "JOG";
            }
            else if( fc is Model.Property.InputNodeLatchReset )
            {
                text = "LR";
            }
            else if( fc is Model.Property.InputNodeMuteEnable )
            {
                text = "ME";
            }
            else if( fc is Model.Property.InputNodeMutePair1 )
            {
                text = "MP1";
            }
            else if( fc is Model.Property.InputNodeMutePair2 )
            {
                text = "MP2";
            }
            else if( fc is Model.Property.OutputNodePrimary )
            {
                text = "P";
                if ( ( fc.Owner != null ) && 
                     ( fc.Owner.Parent is PressControl ) )
                {
                    // Under a PressControl the primary output reads "U", the same label
                    // OutputNodeUp gets further down.
                    text = "U";
                }
            }
            else if( fc is Model.Property.InputNodeReset )
            {
                text = "RST";
            }
            else if( fc is Model.Property.InputNodeResetEnable )
            {
                text = "RE";
            }
            else if( fc is Model.Property.InputNodeSet )
            {
                text = "SET";
            }
            else if( fc is Model.Property.InputNodeTHC )
            {
                text = "TC";
                if ( ( fc.Owner != null ) && 
                     ( fc.Owner.Parent is PressControl ) )
                {
                    // Under a PressControl the label "TC" becomes "GO".
                    text = "GO";
                }
            }
            //Press Control
            else if( fc is Model.Property.InputNodePressControlTOS )
            {
                text = "TOS";
            }
            else if( fc is Model.Property.InputNodePressControlBOS )
            {
                text = "BOS";
            }
            else if( fc is Model.Property.InputNodePressControlMode )
            {
                text = "Mode";
            }
            else if( fc is Model.Property.InputNodeModeRun )
            {
                text = "Run";
            }
            else if( fc is Model.Property.InputNodeModeInchUp )
            {
                text = "Inch Up";
            }
            else if( fc is Model.Property.InputNodeModeInchDown )
            {
                text = "Inch Down";
            }
            else if( fc is Model.Property.InputNodePressControlInputs )
            {
                text = "PCI";
            }
            else if( fc is Model.Property.InputNodePressControlPIP )
            {
                text = "PIP";
            }
            else if( fc is InputNodePressControlSQS )
            {
                text = "SQS";
            }
            else if( fc is InputNodePressControlMutableSafety )
            {
                text = "M Safety";
            }
            else if( fc is InputNodePressControlFootPedal )
            {
                text = "Ft Switch";
            }
            else if( fc is Model.Property.InputNodePressControlPressure )
            {
                text = "PRS";
            }
            else if( fc is Model.Property.InputNodePressControlMuteSensor )
            {
                text = "M Sensor";
            }
            // Output Nodes
            else if( fc is Model.Property.OutputNodeUp )
            {
                text = "U";
            }
            else if( fc is Model.Property.OutputNodeDown )
            {
                text = "D";
            }
            else if( fc is Model.Property.OutputNodeHigh )
            {
                text = "H";
            }
            else if( fc is Model.Property.OutputNodeLow )
            {
                text = "L";
            }
            else
            {
                // Any node type not tested above gets an empty label rather than null.
                text = "";
            }

            return new StringTextVM( text );
        }

        public static TextVM FromCategoryType( CategoryType categoryType )
        {
            return new KeyTextVM( _categoryTypeMap[categoryType] );
        }

        public static TextVM FromCategoryTypePlural( CategoryType categoryType, bool usePlural )
        {
            // Uses the plural only when it is asked for and a plural key was found at startup.
            // Otherwise it returns the singular text, which throws if that key is missing too.
            if( usePlural && _categoryTypePluralMap.ContainsKey( categoryType ) )
            {
                return new KeyTextVM( _categoryTypePluralMap[categoryType] );
            }
            else
            {
                return FromCategoryType( categoryType );
            }
        }

        public static TextVM FromElementType( ElementType elementType )
        {
            return new KeyTextVM( _elementTypeMap[elementType] );
        }

        public static TextVM FromPowerUpType( PowerUpType powerUpType )
        {
            return new KeyTextVM( _powerUpTypeMap[powerUpType] );
        }
        /// <summary>
        /// Not translated. The enum name is shown between "??" markers, so value X displays as
        /// "??X??".
        /// </summary>
        public static TextVM FromAdvancedErrorCodeType(FaultLogRecord.AdvancedErrorCodeType errorCode)
        {
            string debugPrefix = "??";
            string debugPostfix = "??";
            return new StringTextVM( debugPrefix + errorCode.ToString() + debugPostfix );
        }
        public static TextVM FromGeneralErrorCodeType( FaultLogRecord.GeneralErrorCodeType errorCode )
        {
            return new KeyTextVM( _generalErrorCodeTypeMap[errorCode] );
        }

        public static TextVM FromSimultaneityType( SimultaneityType value )
        {
            return new KeyTextVM( _simultaneityTypeMap[value] );
        }

        public static TextVM FromConnectionErrorType( ConnectionErrorType value )
        {
            return new KeyTextVM( _connectionErrorTypeMap[value] );
        }

        public static TextVM FromLinkOptionType( LinkOptionType value )
        {
            return new KeyTextVM( _linkOptionTypeMap[value] );
        }

        /// <summary>
        /// Returns the format key. The text has a {0} slot that FromBuildEntry fills with the
        /// element name.
        /// </summary>
        public static TextVM FromBuildMessageType(CheckListMessageType value)
        {
            return new KeyTextVM(_buildMessageTypeFormatMap[value]);
        }
        public static TextVM FromSignalConventionType(SignalConventionType value)
        {
            return new KeyTextVM(_SignalConventionTypeMap[value]);
        }
        public static TextVM FromFlashingRateType(FlashingRateType value)
        {
            return new KeyTextVM(_FlashingRateTypeMap[value]);
        }
        public static TextVM FromInputClassType(InputClassType value)
        {
            return new KeyTextVM(_InputClassTypeMap[value]);
        }
        public static TextVM FromOffCauseType(OffCauseType value)
        {
            return new KeyTextVM(_offCauseTypeMap[value]);
        }
        public static TextVM FromOutputControlType(OutputControlType value)
        {
            return new KeyTextVM(_outputControlTypeMap[value]);
        }
        public static TextVM FromOffDelayCancelType(OffDelayCancelType value)
        {
            return new KeyTextVM(_offDelayCancelTypeMap[value]);
        }
        public static TextVM FromOneShotCancelType(OneShotCancelType value)
        {
            return new KeyTextVM(_oneShotCancelTypeMap[value]);
        }
        public static TextVM FromOffDelayEndLogicType(OffDelayEndLogicType value)
        {
            return new KeyTextVM(_offDelayEndLogicTypeMap[value]);
        }

        public static TextVM FromServiceType( ServiceType value )
        {
            return new KeyTextVM( _serviceTypeMap[value] );
        }

        /// <summary>
        /// A NamedService provides its own DisplayText. Any other service falls back to the text
        /// for its ServiceType.
        /// </summary>
        public static TextVM FromService( BaseService baseService )
        {
            NamedService _ns = baseService as NamedService;
            if( _ns != null )
            {
                return _ns.DisplayText;
            }
            else
            {
                return FromServiceType( baseService.ServiceType );
            }
        }

        public static TextVM FromGaldeNoSuccessCodeType( SuccessCodeType value )
        {
            // Shows the raw enum name in every culture, with no lookup.
            return new StringTextVM( value.ToString() );
        }

        public static TextVM FromGaldeNoResultCode( ResultCode value )
        {
            return new StringTextVM( value.ToString() );
        }

        public static TextVM FromControlMode( ControlModeType controlMode )
        {
            return new KeyTextVM( _controlModeTypeMap[controlMode] );
        }

        public static TextVM FromTrackerState( TrackerStateType value )
        {
            return new KeyTextVM( _trackerStateTypeMap[value] );
        }                                                               
        
        public static TextVM FromTimeSpan( TimeSpan value )
        {
            return new TimeSpanTextVM( value, false );
        }
        /// <summary>
        /// Maps each module type to a fixed model string, with no translation. Several types
        /// collapse to "SCx" when shortform is set, while the others ignore shortform. A type not
        /// listed gives an empty string.
        /// </summary>
        public static TextVM FromModuleType(ModuleType m, bool shortform=false)
        {
            
            string tmod = string.Empty;
            switch (m)
            {
                case ModuleType.XS26SI_DEI:
                    tmod = "CALVAVO-2de";
                    break;
                case ModuleType.XS26SI_DE:
                    tmod = shortform ? "SCx" : "SCx-B-26-2T-5";
                    break;
                case ModuleType.ETHERCAT:
                    tmod = shortform ? "SCx" : "SCx-N-Cat";
                    break;

                case ModuleType.XS26SI:
                    tmod = shortform ? "SCx" : "SCx-B-26-2T-8";
                    break;
                case ModuleType.SC26SI:
                    tmod = "SC26-2";
                    break;
                case ModuleType.SC26SI_DE:
                    tmod = "SC26-2de";
                    break;
                case ModuleType.SC26SI_E:
                    tmod = "SC26-2e";
                    break;
                case ModuleType.SC26SI_D:
                    tmod = "SC26-2d";
                    break;
                case ModuleType.XS26SI_E:
                    tmod = shortform ? "SCx" : "SCx-B-26-2T-6";
                    break;
                case ModuleType.SC26SI_EVM:
                    tmod = "SC26-2evm";
                    break;
                case ModuleType.XS26SI_D:
                    tmod = shortform ? "SCx" : "SCx-B-26-2T-7";
                    break;
                case ModuleType.XS8NSI:
                    tmod = "XS8ni";
                    break;
                case ModuleType.XS8SI:
                    tmod = "XS8si";
                    break;
                case ModuleType.XS16SI:
                    tmod = shortform ? "SCx" : "SCx-I-16";
                    break;
                case ModuleType.XS2SSO:
                    tmod = "XS2so";
                    break;
                case ModuleType.XS4SSO:
                    tmod = shortform ? "SCx" : "SCx-O-4T";
                    break;
                case ModuleType.XS2RSO:
                    tmod = shortform ? "SCx" : "SCx-O-2R";
                    break;
                case ModuleType.XS1RSO:
                    tmod = "XS1ro";
                    break;
                case ModuleType.SC10_2ROE:
                    tmod = "SCR P";
                    break;
                case ModuleType.SC10_2RO:
                    tmod = "SC10-2ro";
                    break;



            }

            return new StringTextVM(tmod); 
        }
        public static TextVM Fromxxx( ModuleInformation moduleInformation )
        {
            // Combines the module index and the model text into "M{0}:{1}". For example,
            // ModelIndex 2 and TextID T give "M2:T" once translated.
            return new FormatTextVM( new StringTextVM( "M{0}:{1}" ), 
                                            new StringTextVM( moduleInformation.ModelIndex.ToString() ), 
                                            FromModelType( moduleInformation.ModuleDescriptor ) );
        }

        public static TextVM FromModelType( CALVAVO.Device.ModuleDescriptor moduleDescriptor )
        {
            return new StringTextVM( moduleDescriptor.TextID );
        }

        public static TextVM FromElementDescriptor( ElementDescriptor descriptor )
        {
            return FromElementType( descriptor.ElementType );
        }

        /// <summary>
        /// A not-expandable rack message gets a dedicated key, with no element name, when the first
        /// module's IsExpandable is explicitly false. Modules[0] throws if the project has no
        /// modules. All other entries format the message's key with the element's full name, or
        /// with "" when there is no element.
        /// </summary>
        public static TextVM FromBuildEntry( Entry buildEntry )
        {
            if(buildEntry.MessageType == CheckListMessageType.ATTACHED_RACK_NOT_EXPANDABLE)
            {
                Module unitController = buildEntry.Project.Modules[0];
                // A null IsExpandable does not count as false, so the entry falls through to the
                // generic formatted message.
                if(unitController.Properties.IsExpandable != null
                    && unitController.Properties.IsExpandable.Value == false)
                {
                    return new KeyTextVM(TextKey.ISDEXTENDED_DONT_ALLOW_ISDOVERMAX);
                }
            }

            TextVM elementFullName;

            if( buildEntry.Element != null )
            {
                elementFullName = new StringTextVM( buildEntry.Element.FullName );
            }
            else
            {
                elementFullName = new StringTextVM( "" );
            }

            return new FormatTextVM( FromBuildMessageType( buildEntry.MessageType ), elementFullName );
        }

        public static TextVM FromInputTrackingGroupType( InputTrackingGroupType inputTrackingGroupType )
        {
            switch( inputTrackingGroupType )
            {
                case InputTrackingGroupType.INPUT_GROUP_1:
                    return new KeyTextVM( TextKey.INPUTTRACKINGGROUPTYPE_INPUTSENABLED );

                case InputTrackingGroupType.INPUT_GROUP_2:
                    return new KeyTextVM( TextKey.INPUTTRACKINGGROUPTYPE_INPUTSASSERTED );

                case InputTrackingGroupType.INPUT_GROUP_3:
                    return new KeyTextVM( TextKey.INPUTTRACKINGGROUPTYPE_INPUTSASSIGNED );

                default:
                    // Unlike FromInputTrackingGroup, other groups show their enum name instead of
                    // a generic key.
                    return new StringTextVM(inputTrackingGroupType.ToString());
            }
        }

        public static TextVM FromIPAddress(CALVAVO.Networking2.IPv4Address ipAddress)
        {
            return new StringTextVM(ipAddress.Text);
        }
        
        public static TextVM FromMacAddress(CALVAVO.Networking2.MACAddress macAddress)
        {
            // Prints each of the six bytes as two uppercase hex digits separated by colons. Bytes
            // 0, 10, 255, 1, 2, 3 give "00:0A:FF:01:02:03".
            return new StringTextVM(string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                    macAddress.Byte0, macAddress.Byte1, macAddress.Byte2, macAddress.Byte3, macAddress.Byte4, macAddress.Byte5));
        }


        /// <summary>
        /// Builds a "remaining" count message for a category. Status outputs show the smaller of
        /// the project's remaining total and the available Convertible_SSO terminals from the query
        /// for the given module. For example, 5 remaining and 3 available terminals give "3". Logic
        /// and function blocks share one count. Any other category returns null, which callers must
        /// handle.
        /// </summary>
        public static TextVM FromCategoryNRemaining(CategoryType itemCategory, Project project, Module module = null)
        {
            switch (itemCategory)
            {
                case CategoryType.STATUS_OUTPUT:
                    {
                        int totalValue = project.TotalRemainingStatusOutputs;
                        var QueryResults = project.QueryAvailableTerminals(module, CircuitPin.Convertible_SSO, null);
                        int available = QueryResults.Where(t => t.IsAvailable).Count();
                        return new FormatTextVM(new KeyTextVM(TextKey.MSG_REMAINING_STATUS_OUTPUTS), new StringTextVM(Math.Min(totalValue, available).ToString()));
                    }
                case CategoryType.VIRTUAL_STATUS_OUTPUT:
                    return new FormatTextVM(new KeyTextVM(TextKey.MSG_REMAINING_VIRTUAL_STATUS_OUTPUTS), new StringTextVM(project.TotalRemainingVirtualStatusOutputs.ToString()));
                case CategoryType.LOGIC_BLOCK:
                case CategoryType.FUNCTION_BLOCK:
                    return new FormatTextVM(new KeyTextVM(TextKey.MSG_REMAINING_FUNCTION_BLOCKS), new StringTextVM(project.TotalRemainingFunctionBlocks.ToString()));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Being static, this operator is chosen by compile-time type. Variables typed as TextVM
        /// use it, so subclasses are compared through their overridden Equals. Identical
        /// references, including two nulls, are equal, and a single null is not.
        /// </summary>
        public static bool operator ==( TextVM a, TextVM b )
        {
            if( Object.ReferenceEquals( a, b ) )
            {
                return true;
            }

            if( Object.ReferenceEquals( a, null ) )
            {
                return false;
            }

            if( Object.ReferenceEquals( b, null ) )
            {
                return false;
            }

            return a.Equals( b );
        }

        public static bool operator !=( TextVM a, TextVM b )
        {
            return !( a == b );
        }
    }
    /// <summary>
    /// Composite text: a format TextVM with argument TextVMs, combined at translation time.
    /// </summary>
    public class FormatTextVM : TextVM
    {
        public FormatTextVM( TextVM format, IEnumerable<TextVM> args )
        {
            _format = format;
            // ToArray copies the sequence, so later changes to the caller's collection do not
            // affect this instance. A null args throws here.
            _args = args.ToArray();
        }

        public FormatTextVM( TextVM format, params TextVM[] args )
        {
            _format = format;
            // Copies even the params array, so a caller that passes and later reuses an explicit
            // array does not alter this text.
            _args = args.ToArray();
        }

        public TextVM Format
        {
            get { return _format; }
        }

        public IEnumerable<TextVM> Args
        {
            get { return _args.AsEnumerable(); }
        }

        /// <summary>
        /// Every argument is translated with the same culture as the format. A format of "{0}:"
        /// with an argument "Name" gives "Name:". String.Format throws FormatException if the
        /// format refers to more arguments than were given.
        /// </summary>
        public override string Translate( CultureInfo culture )
        {
            object[] argsArray;
            object[] temp = ( from a in _args
                              select a.Translate( culture ) ).ToArray();

            argsArray = temp;

            return String.Format( _format.Translate( culture ), argsArray);
        }

        private TextVM _format;
        private TextVM[] _args;

        public static bool operator ==( FormatTextVM a, FormatTextVM b )
        {
            if( Object.ReferenceEquals( a, b ) )
            {
                return true;
            }

            if( Object.ReferenceEquals( a, null ) )
            {
                return false;
            }

            if( Object.ReferenceEquals( b, null ) )
            {
                return false;
            }

            // The _format fields are typed TextVM, so the base operator and virtual Equals compare
            // them. SequenceEqual uses each argument's Equals, so equality is structural down
            // through nested formats.
            return ( a._format == b._format )
                && a._args.SequenceEqual( b._args );
        }

        public static bool operator !=( FormatTextVM a, FormatTextVM b )
        {
            return !(a == b);
        }

        public override bool Equals( Object obj )
        {
            var other = obj as FormatTextVM;

            if( other == null )
            {
                return false;
            }

            // Requires the exact same runtime type, so a subclass instance never equals a plain
            // FormatTextVM.
            if( this.GetType() != other.GetType() )
            {
                return false;
            }

            return this == other;
        }

        /// <summary>
        /// Combines the format's hash and each argument's hash in order, matching the parts that ==
        /// compares. The multiplications wrap around on overflow in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 8845;
            hash = hash * 23 + _format.GetHashCode();
            foreach( var arg in _args )
            {
                hash = hash * 23 + arg.GetHashCode();
            }
            return hash;
        }
    }


}
