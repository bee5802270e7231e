namespace CALVAVO.Model
{
    public class Constants
    {
        public static readonly int MAXIMUM_MODULE_NAME_LENGTH = 10;
        public static readonly int MAXIMUM_ELEMENT_NAME_LENGTH = 10;

        //CALVAVO module limits
        public static readonly int MAXIMUM_ADD_ON_MODULES = 8; //The number of input and output modules that can be connected
        /// <summary>
        /// Equals 9: the eight add-on modules plus the control module.
        /// </summary>
        public static readonly int MAXIMUM_MODULES = MAXIMUM_ADD_ON_MODULES + 1; //Number of max input and output modules + 1 logic control module.
        public static readonly int MAXIMUM_INPUTS = 154; //Maximum number of individual inputs 
        public static readonly int MAXIMUM_SAFETY_OUTPUTS = 68; //Maximum number of individual safety outputs
        /// <summary>
        /// Must stay a multiple of 8, since BitIndexer divides it by 8 to reserve whole bytes at
        /// the end.
        /// </summary>
        public static readonly int MAXIMUM_FUNCTION_BLOCKS = 64; //Max number of logic blocks
        public static readonly int MAXIMUM_STATUS_OUTPUTS = 32; //Max number of status outputs

        public static readonly int MAXIMUM_VIRTUAL_STATUS_OUTPUTS = 256;
        public static readonly int MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS = 8;
        
        //Module and terminal

        public static readonly int MAXIMUM_TERMINAL_ASSIGNMENTS = 6; //Number of terminals on any input or output module
        public static readonly int MAXIMUM_INPUT_NODE_CONNECTIONS = 5; //Max number of fan-ins to an input block
        public static readonly int MAXIMUM_OUTPUT_NODE_CONNECTIONS = 200; //Max number of fan-outs to an output block

        //Grid and block
        public static readonly int MAXIMUM_FUNCTIONAL_DIAGRAM_PAGES = 255; //Max number of grid pages for function blocks
        public static readonly int FUNCTIONAL_DIAGRAM_ROWS = 17;
        public static readonly int FUNCTIONAL_DIAGRAM_COLUMNS = 7;
        public static readonly int FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK = 4;
        /// <summary>
        /// Equals 119 entries per page, 17 rows by 7 columns.
        /// </summary>
        public static readonly int MAXIMUM_FUNCTIONAL_DIAGRAM_PAGE_ENTRIES = FUNCTIONAL_DIAGRAM_ROWS * FUNCTIONAL_DIAGRAM_COLUMNS;
        public static readonly int MAX_GRID_ROW_HEIGHT_LOGIC_BLOCK = 3;

        //Ladder logic
        public static readonly int LADDER_LOGIC_ROWS = 1000;
        public static readonly int LADDER_LOGIC_COLUMNS = 40;

        //Bit indexer
        public static readonly int MINIMUM_BIT_INDEXER_SIZE_BYTES = 3;
        /// <summary>
        /// BitIndexer sizes its map and places function blocks from this value, so changing it
        /// moves every block's bit.
        /// </summary>
        public static readonly int MAXIMUM_BIT_INDEXER_SIZE_BYTES = 32;
        /// <summary>
        /// Equals 255, the last bit of a 32 byte indexer; bit indexes therefore range 0 to 255.
        /// </summary>
        public static readonly int MAXIMUM_BIT_INDEXER_BIT_INDEX = (MAXIMUM_BIT_INDEXER_SIZE_BYTES * 8) - 1;

        public static readonly int MAXIMUM_XML_BUFFER_SIZE = 1000000;

        //Response time
        public static readonly int RESPONSE_TIME_BLOCKS_PER_SYSTEM_TICK = 8;
        public static readonly int RESPONSE_TIME_INPUT_MODULE_TIMEOUT_SCANS = 2;
        public static readonly int RESPONSE_TIME_OUTPUT_MODULE_TIMEOUT_SCANS = 3;
        public static readonly int RESPONSE_TIME_FIXED_SCAN_DELAY_USEC = 1000;
        public static readonly int RESPONSE_TIME_OUTPUT_PROCESSING_DELAY_USEC = 1000;
        public static readonly int RESPONSE_TIME_HARDWARE_DELAY_USEC = 1000;
        public static readonly int RESPONSE_TIME_BUS_MESSAGE_TIME_PER_MODULE_USEC = 666;
        public static readonly int RESPONSE_TIME_MISCELLANEOUS_MESSAGES_PER_SCAN = 1;
        public static readonly int RESPONSE_TIME_MECHANICAL_RELAY_DELAY_USEC = 5000;
        public static readonly int RESPONSE_TIME_SAFETY_MAT_DELAY_USEC = 3000;

        public static readonly int BUS_MONITOR_UPPER_VOLTAGE_LIMIT = 48000;
        public static readonly int BUS_MONITOR_LOWER_VOLTAGE_LIMIT = 0;
        public static readonly int BUS_MONITOR_VOLTAGE_STEP_SIZE = 500;

        public static readonly decimal BUS_MONITOR_VOLTAGE_CONVERTER_VER_2 = 1000;
    }
}
