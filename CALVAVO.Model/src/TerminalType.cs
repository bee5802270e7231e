/*
 * Numbers each terminal kind with an explicit value running without gaps from 0 to 47. Power,
 * ground and input kinds come first, then solid-state and relay outputs, then status outputs and
 * indicator and level kinds.
 */
namespace CALVAVO.Model
{
    public enum TerminalType : int
    {
        /// <summary>
        /// NOT_DEFINED is zero, so an uninitialized TerminalType reads as not defined.
        /// </summary>
        NOT_DEFINED                   			=   0,
        POWER                         			=   1,
        GROUND                        			=   2,
        INPUT                         			=   3,
        ANALOG_INPUT                  			=   4,
        CONVERTIBLE_ONLY              			=   5,
        CONVERTIBLE_SSO               			=   6,
        /// <summary>
        /// Solid-state outputs pair A and B for channels 1 to 4 in order, so channel n has A at 5 +
        /// 2n and B at 6 + 2n; for example, channel 3 has A at 11 and B at 12.
        /// </summary>
        SOLID_STATE_OUTPUT_1A        			=   7,
        SOLID_STATE_OUTPUT_1B         			=   8,
        SOLID_STATE_OUTPUT_2A         			=   9,
        SOLID_STATE_OUTPUT_2B        			=  10,
        SOLID_STATE_OUTPUT_3A         			=  11,
        SOLID_STATE_OUTPUT_3B         			=  12,
        SOLID_STATE_OUTPUT_4A         			=  13,
        SOLID_STATE_OUTPUT_4B         			=  14,
        /// <summary>
        /// The contact numbers in relay names do not follow the values. NO pairs 13/14, 23/24,
        /// 43/44 and 53/54 take 15 to 22, NC pairs take 23 to 26, and NO pairs 33/34 and 63/64 come
        /// last at 27 to 30, so a value can't be worked out from its contact number.
        /// </summary>
        RELAY_OUTPUT_NO_13            			=  15,  
        RELAY_OUTPUT_NO_14            			=  16,  
        RELAY_OUTPUT_NO_23            			=  17,  
        RELAY_OUTPUT_NO_24            			=  18,
        RELAY_OUTPUT_NO_43            			=  19,  
        RELAY_OUTPUT_NO_44            			=  20,  
        RELAY_OUTPUT_NO_53            			=  21,  
        RELAY_OUTPUT_NO_54            			=  22,
        RELAY_OUTPUT_NC_31            			=  23,
        RELAY_OUTPUT_NC_32            			=  24,  
        RELAY_OUTPUT_NC_61            			=  25,
        RELAY_OUTPUT_NC_62            			=  26,
        RELAY_OUTPUT_NO_33            			=  27,  
        RELAY_OUTPUT_NO_34            			=  28,  
        RELAY_OUTPUT_NO_63            			=  29,  
        RELAY_OUTPUT_NO_64            			=  30,
        ISD_INPUT_1                   			=  31,
        ISD_INPUT_2                   			=  32,
        /// <summary>
        /// Status output and indicator terminal kinds that the live and simulation monitors test
        /// for; no module here defines them. They continue the numbering after 32.
        /// </summary>
        StatusOutputHFOutputSourcing  			=  33,
        StatusOutputHFOutputSinking   			=  34,
        StatusOutputOutputSinking     			=  35,
        StatusOutputOutputSourcing    			=  36,
        StatusOutputRelayOutputNO     			=  37,
        StatusOutputRelayOutputNC     			=  38,
        StatusOutputScanPulse         			=  39,
        /// <summary>
        /// Indicator and level kinds share one colour order, so each level value is its indicator
        /// value plus 4; for example, red goes from 41 to 45.
        /// </summary>
        kIndicatorGreen               			=  40,
        kIndicatorRed                 			=  41,
        kIndicatorOrange              			=  42,
        kIndicatorBlue                			=  43,
        kLevelGreen                   			=  44,
        kLevelRed                     			=  45,
        kLevelOrange                  			=  46,
        kLevelBlue                    			=  47
    }
}
