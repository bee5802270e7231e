/*
 * Provides a fixed table of eight InstanceInfo records that GetInfo reads by index. Each record
 * pairs a name with input and output identifiers, held as strings, and their sizes. Entries 0–2
 * share output 112, entries 3–5 share output 113, and entries 6–7 share output 114.
 */
namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public static class InstanceInfos
    {
        /// <summary>
        /// The index is not range-checked, so any value outside 0–7 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static InstanceInfo GetInfo(int i)
        {
            return Infos[i];
        }

        private static InstanceInfo[] Infos =
        {
            new InstanceInfo(){Name="_STATUS_FAULT",Input="100",Output="112",InputSize=16,OutputSize=4},
            new InstanceInfo(){Name="_FAULT_INDEX_WORDS",Input="101",Output="112",InputSize=208,OutputSize=4},
            new InstanceInfo(){Name="_RESET_CANCEL_DELAY",Input="103",Output="112",InputSize=70,OutputSize=4},

            new InstanceInfo(){Name="_VI_STATUS_FAULT",Input="100",Output="113",InputSize=16,OutputSize=22},
            new InstanceInfo(){Name="_VI_FAULT_INDEX_WORDS",Input="101",Output="113",InputSize=208,OutputSize=22},
            new InstanceInfo(){Name="_VI_RESET_CANCEL_DELAY",Input="103",Output="113",InputSize=70,OutputSize=22},

            new InstanceInfo(){Name="_VRCD_PLUS_ISD",Input="104",Output="114",InputSize=224,OutputSize=28},
            new InstanceInfo(){Name="_EIGHT_ISD_CHAINS",Input="105",Output="114",InputSize=480,OutputSize=28}
        };
    }

    /// <summary>
    /// Plain settable record with no validation.
    /// </summary>
    public class InstanceInfo
    {
        public string Name { get; set; }
        public string Input { get; set; }
        public string Output { get; set; }
        public int InputSize { get; set; }
        public int OutputSize { get; set; }
    }
}
