/*
 * Holds an integer Id and six integer limits, all plain settable properties that default to zero
 * and are not validated here.
 */
namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class EIPInstanceDefinition
    {

        public int Id { get; set; }
        public int MaxVOState { get; set; }
        public int MaxVOFault { get; set; }
        public int MaxVIOnOffInput { get; set; }
        public int MaxVRCDResetCancelDelay { get; set; }
        public int MaxVRCDFeedback { get; set; }
        public int MaxVOFaultIndex {  get; set; }
    }
}
