/*
 * Plain data holder pairing an integer id and instance category with its input and output assembly
 * strings.
 */
namespace CALVAVO.ViewModel.IndustrialEthernet {
    public class EIPCategory {
        public int Id { get; set; }
        public string InstanceCategory { get; set; }
        public string InputAssembly { get; set; }
        public string OutputAssembly { get; set; }
        public EIPCategory() { }
    }
}
