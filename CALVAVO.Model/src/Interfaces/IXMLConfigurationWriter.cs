/*
 * Contract for writing a Project out to a memory stream.
 */
using System.IO;

namespace CALVAVO.Model.Interfaces
{
    public interface IXMLConfigurationWriter
    {
        MemoryStream WriteToStream(Project project);
    }
}
