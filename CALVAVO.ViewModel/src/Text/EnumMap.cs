/*
 * Builds, for one enum type at a time, a table that pairs each enum member with the TextKey member
 * whose name comes from putting the member's name into a format pattern. Every map field of TextVM
 * builds its EnumMap when TextVM's static fields initialize. The constructor walks all values of
 * the enum, formats each name and parses the result as a TextKey without regard to case. A member
 * that has no matching key is logged as an error and left out, and construction goes on. The From…
 * factories in TextVM later read a map through ContainsKey or the indexer, and the indexer throws
 * for any member that was left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.GaldeNo;
using CALVAVO.Networking;

namespace CALVAVO.ViewModel.Text
{
    public abstract partial class TextVM : ViewModelBase
    {
        /// <summary>
        /// EType must be an enum, because Enum.GetValues throws for any other type. Since every
        /// instance is created in a static field initializer, such a failure would appear as a
        /// TypeInitializationException on TextVM.
        /// </summary>
        private class EnumMap<EType>
        {
            /// <summary>
            /// Holds only the members whose formatted name parsed as a TextKey. A member with no
            /// key is absent from the table rather than mapped to a default.
            /// </summary>
            private readonly Dictionary<EType, TextKey> _dic;

            /// <summary>
            /// enumFormatString takes the member name at {0}. For example, "OUTPUTDELAYTYPE_{0}"
            /// with a member named ABC gives "OUTPUTDELAYTYPE_ABC".
            /// </summary>
            public EnumMap( string enumFormatString )
            {
                _dic = new Dictionary<EType, TextKey>();

                // OfType turns the untyped Array returned by GetValues into typed EType values.
                foreach( var e in Enum.GetValues( typeof( EType ) ).OfType<EType>() )
                {
                    // If two members share one underlying value, GetValues lists that value once
                    // per name, and GetName returns the same name for both. The second Add of that
                    // key would then throw.
                    string enumVal = Enum.GetName( typeof( EType ), e );
                    string textKey = string.Format( enumFormatString, enumVal );

                    TextKey parsedResult;
                    // The case-insensitive parse lets "outputdelaytype_abc" match a TextKey member
                    // named OUTPUTDELAYTYPE_ABC.
                    if( Enum.TryParse( textKey, true, out parsedResult ) )
                    {
                        _dic.Add( e, parsedResult );                        
                    }
                    else if (_log.IsErrorEnabled)
                    {
                        // Only logs the error. The loop carries on, so one missing key never
                        // blocks the other members, and the gap shows up only when that member is
                        // looked up.
                        _log.ErrorFormat("expected TextKey: \"{0}\" for Enum:{1}.{2}", textKey, typeof(EType).Name, e.ToString());
                    }                    
                }
            }

            /// <summary>
            /// Lets a caller test for a key before using the indexer, as FromCategoryTypePlural
            /// does, and so avoid its exception.
            /// </summary>
            public bool ContainsKey( EType enumVal )
            {
                return _dic.ContainsKey( enumVal );
            }

            public TextKey this[ EType enumVal ]
            {
                get
                {
                    // A member that was skipped at construction ends up in the else branch.
                    if( _dic.ContainsKey( enumVal ) )
                    {
                        return _dic[enumVal];
                    }
                    else
                    {
                        throw new ArgumentException( string.Format( "Cannot find TextKey for {0}", enumVal.ToString() ) );                        
                    }
                }
            }

            /// <summary>
            /// A static field of a generic class, so each closed EnumMap type gets its own logger.
            /// It is read through a static access inside the constructor, which makes sure it is
            /// initialized before use.
            /// </summary>
            static readonly ILog _log = LogManager.GetLogger(typeof(EnumMap<EType>));
        }

        #region Enum Maps

        /// <summary>
        /// Each map is built once during static initialization. A missing TextKey is therefore
        /// logged at that point, but the exception comes only when that value is converted.
        /// </summary>
        static readonly EnumMap<DelayType> _outputDelayTypeMap = new EnumMap<DelayType>("OUTPUTDELAYTYPE_{0}");
        static readonly EnumMap<OneShotType> _oneShotModeTypeMap = new EnumMap<OneShotType>("ONESHOTMODETYPE_{0}");
        static readonly EnumMap<MutingModeType> _mutingModeTypeMap = new EnumMap<MutingModeType>("MUTINGMODETYPE_{0}");
        static readonly EnumMap<IsdNodeType> _isdNodeTypeMap = new EnumMap<IsdNodeType>("ISDNODETYPE_{0}");
        static readonly EnumMap<BypassOverrideModeType> _bypassOverrideModeTypeMap = new EnumMap<BypassOverrideModeType>("BYPASSOVERRIDEMODETYPE_{0}");
        static readonly EnumMap<ManualResetOptionType> _manualResetOptionMap = new EnumMap<ManualResetOptionType>("MANUALRESETOPTION_{0}");
        static readonly EnumMap<CircuitType> _circuitTypeMap = new EnumMap<CircuitType>("CIRCUITTYPE_{0}");
        static readonly EnumMap<PropertyType> _propertyTypeMap = new EnumMap<PropertyType>("PROPERTYTYPE_{0}");
        static readonly EnumMap<CategoryType> _categoryTypeMap = new EnumMap<CategoryType>("CATEGORYTYPE_{0}");
        /// <summary>
        /// Uses a "_PLURAL" suffix. Categories without a plural key are left out of this map, and
        /// FromCategoryTypePlural then falls back to the singular map.
        /// </summary>
        static readonly EnumMap<CategoryType> _categoryTypePluralMap = new EnumMap<CategoryType>( "CATEGORYTYPE_{0}_PLURAL" );
        static readonly EnumMap<ElementType> _elementTypeMap = new EnumMap<ElementType>("ELEMENTTYPE_{0}");
        static readonly EnumMap<PowerUpType> _powerUpTypeMap = new EnumMap<PowerUpType>("POWERUPTYPE_{0}");
        static readonly EnumMap<FaultLogRecord.GeneralErrorCodeType> _generalErrorCodeTypeMap = new EnumMap<FaultLogRecord.GeneralErrorCodeType>("GENERALERRORCODETYPE_{0}");
        static readonly EnumMap<SimultaneityType> _simultaneityTypeMap = new EnumMap<SimultaneityType>("SIMULTANEITYTYPE_{0}");
        static readonly EnumMap<ConnectionErrorType> _connectionErrorTypeMap = new EnumMap<ConnectionErrorType>("CONNECTIONERRORTYPE_{0}");
        static readonly EnumMap<LinkOptionType> _linkOptionTypeMap = new EnumMap<LinkOptionType>("LINKOPTIONTYPE_{0}");
        /// <summary>
        /// These keys end in "_FORMAT". FromBuildEntry uses them as the format of a FormatTextVM
        /// whose {0} receives the element's full name.
        /// </summary>
        static readonly EnumMap<CheckListMessageType> _buildMessageTypeFormatMap = new EnumMap<CheckListMessageType>("CHECKLISTMESSAGETYPE_{0}_FORMAT");
        static readonly EnumMap<SignalConventionType> _SignalConventionTypeMap = new EnumMap<SignalConventionType>("SIGNALCONVENTIONTYPE_{0}");
        static readonly EnumMap<FlashingRateType> _FlashingRateTypeMap = new EnumMap<FlashingRateType>("FLASHINGRATETYPE_{0}");
        static readonly EnumMap<InputClassType> _InputClassTypeMap = new EnumMap<InputClassType>("INPUTCLASSTYPE_{0}");
        static readonly EnumMap<OffCauseType> _offCauseTypeMap = new EnumMap<OffCauseType>("OFFCAUSETYPE_{0}");
        static readonly EnumMap<OutputControlType> _outputControlTypeMap = new EnumMap<OutputControlType>("OUTPUTCONTROLTYPE_{0}");
        static readonly EnumMap<OffDelayCancelType> _offDelayCancelTypeMap = new EnumMap<OffDelayCancelType>("OFFDELAYCANCELTYPE_{0}");
        static readonly EnumMap<OneShotCancelType> _oneShotCancelTypeMap = new EnumMap<OneShotCancelType>("ONESHOTCANCELTYPE_{0}");
        static readonly EnumMap<OffDelayEndLogicType> _offDelayEndLogicTypeMap = new EnumMap<OffDelayEndLogicType>("OFFDELAYENDLOGICTYPE_{0}");



        static readonly EnumMap<Model.Services.ServiceType> _serviceTypeMap
            = new EnumMap<Model.Services.ServiceType>( "SERVICETYPE_{0}" );
        static readonly EnumMap<ControlModeType> _controlModeTypeMap
            = new EnumMap<ControlModeType>( "CONTROLMODETYPE_{0}" );
        static readonly EnumMap<TrackerStateType> _trackerStateTypeMap
            = new EnumMap<TrackerStateType>( "TRACKERSTATETYPE_{0}" );


        #endregion
    }
}
