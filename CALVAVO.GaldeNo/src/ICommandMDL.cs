using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Model information read by MDL (protocol below 11) or MDL2.
    /// </summary>
    public interface ICommandMDL
    {
        ModuleInformation BaseModuleInformation { get; }

        byte DetectedExpansionModules { get; }

        uint FirmwarePartNumber { get; }

        SoftwareVersion MicroCVersion { get; }

        SoftwareVersion MicroDVersion { get; }

        SoftwareVersion MicroEVersion { get; }

        SoftwareVersion2 MicroEVersion2 { get; }
    }
}
