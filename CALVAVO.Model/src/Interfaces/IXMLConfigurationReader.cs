/*
 * Contract for reading a Project from a memory stream; the project factory delegate is optional
 * and defaults to null.
 */
using System;
using System.IO;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.Interfaces
{
    public interface IXMLConfigurationReader
    {
        Project ReadFromStream(MemoryStream projectStream, Func<Owner, Owner, Owner, bool, int, Project> fnCreateProject = null);
    }
}
