/*
 * Parses a firmware boot file given as XML, either from a path on disk or from an in-memory
 * stream, and fills one shared FirmwareBootFile with its results. ParseSoftwareUpdateFile reads
 * the boot flash range, the compatibility rules and the image metadata. It then turns the Intel
 * HEX lines inside the image element into a flat byte payload and computes CRCs over it.
 * ComputeSectorCRC runs last because it reads the payload that the parse step stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using GalaSoft.MvvmLight;
using IntelHexFormatReader;
using IntelHexFormatReader.Model;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using CALVAVO.Model;
using MessageBox = System.Windows.MessageBox;

namespace CALVAVO.ViewModel.FirmwareDownload
{
    public class FirmwareBootFileReader : ViewModelBase
    {
        #region Centralized variables
        /// <summary>
        /// Created once in the constructor and reused by every parse, so each call overwrites the
        /// fields it sets, and any field it skips keeps the value it already had.
        /// </summary>
        private FirmwareBootFile _firmwareBootFile;
        private string _firmwareFilePath;
        #endregion

        #region Getters and Setters
        public FirmwareBootFile FirmwareBootFile { get { return _firmwareBootFile; } set { _firmwareBootFile = value; } }
        public string FirmwareFilePath { get { return _firmwareFilePath; } set { _firmwareFilePath = value; } }
        #endregion

        #region Public methods
        public FirmwareBootFileReader()
        {
            _firmwareBootFile = new FirmwareBootFile();
        }

        /// <summary>
        /// At least one of memStream and filePath must be non-null, or doc stays null and doc.Root
        /// throws; when both are given, the XML comes from the stream and the path is only used for
        /// the bottom CRC and FilePath.
        /// </summary>
        public void ParseSoftwareUpdateFile(MemoryStream memStream, string filePath)
        {
            try
            {
                //Calculate crc from the bottom of the file and remove special characters
                //The intent is to calculate this crc as soon as a file is selected even if it is for a firmware upgrade
                if (!string.IsNullOrEmpty(filePath))
                {
                    // ReadLines().Last() throws InvalidOperationException on an empty file.
                    string lastLineInFile = File.ReadLines(filePath).Last();
                    // Every character outside letters, digits, underscore and dot is removed; for
                    // example, a last line of "<!-- CRC: AB12 -->" yields "CRCAB12".
                    _firmwareBootFile.BootFileBottomCRC = Regex.Replace(lastLineInFile, "[^a-zA-Z0-9_.]+", "", RegexOptions.Compiled);
                }

                XDocument doc = null;
                if (memStream == null)
                {
                    if (filePath != null)
                    {
                        doc = XDocument.Load(filePath);
                    }
                }
                else
                {
                    //  we are reading from a memory stream..we don't need to verify DTD as we do this only for SFW messages that we already know are a good format
                    //Load xml  
                    memStream.Position = 0;
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreWhitespace = true;
                    settings.IgnoreComments = true;
                    settings.CheckCharacters = true;
                    settings.CloseInput = true;
                    settings.IgnoreProcessingInstructions = false;
                    settings.ValidationFlags = new XmlSchemaValidationFlags();
                    settings.ValidationType = ValidationType.None;
                    XmlReader reader = XmlReader.Create(memStream, settings);

                    doc = XDocument.Load(reader);
                }
                XElement xmlRootNode = doc.Root;
                if (xmlRootNode == null)
                {
                    System.Windows.Forms.MessageBox.Show("Firmware file may be incorrect, please contact Fabrikam Controls.", "Invalid Input File", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return;
                }
                _firmwareBootFile.FilePath = filePath;
                XNamespace ns = xmlRootNode.GetDefaultNamespace();
                // First() throws if the document has no boot element; the requirements and image
                // lookups below behave the same way.
                XElement elementBoot = doc.Descendants(ns + "boot").Select(c => c).First();
                var tmpNode = elementBoot.Attribute("bootloader");
                string bootloaderVersion = tmpNode != null ? tmpNode.Value : null;
                tmpNode = elementBoot.Attribute("Flash_Ranges");
                var rangeStr = tmpNode != null ? tmpNode.Value : null;
                // With no Flash_Ranges attribute, AddressStart and AddressEnd keep whatever values
                // the shared object already held.
                if (rangeStr != null)
                {
                    // The text must split into at least two parts, and both must be hex, with an
                    // optional 0x prefix; for example, "0800-0FFF" gives a start of 0x800 and an
                    // end of 0xFFF.
                    var rangeStrArray = Regex.Split(rangeStr, "-");
                    _firmwareBootFile.AddressStart = Convert.ToUInt32(rangeStrArray[0], 16);
                    _firmwareBootFile.AddressEnd = Convert.ToUInt32(rangeStrArray[1], 16);
                }

                //reading the rules
                XElement elementRequirement = doc.Descendants(ns + "requirements").Select(c => c).First();
                List<FirmwareCompatibilityRule> firmwareCompatibilityRules = new List<FirmwareCompatibilityRule>();
                XNode nextNode = elementRequirement.FirstNode;
                if (nextNode != null)
                {
                    // Execute action
                    do
                    {
                        // Only element nodes are read as rules; a comment or text node
                        // between rules is skipped.
                        if (nextNode is XElement)
                        {
                            FirmwareCompatibilityRule rule = ParseFirmwareRuleFromXNode(nextNode);
                            firmwareCompatibilityRules.Add(rule);
                        }

                        // Update to next node. 
                        nextNode = nextNode.NextNode;
                    } while (nextNode != null);
                }
                else
                {
                    // An empty requirements element is treated as an error instead of producing an
                    // empty rule list.
                    throw new ArgumentNullException("elementRequirement.FirstNode");
                }
                // The LINQ orderby is a stable sort, so rules with equal PartNumberValue keep
                // their document order.
                var rulesToSort = from x in firmwareCompatibilityRules
                                  orderby x.PartNumberValue
                                  select x;
                _firmwareBootFile.Rules = rulesToSort.ToArray();

                //reading the image
                XElement elementImage = doc.Descendants(ns + "image").Select(c => c).First();
                tmpNode = elementImage.Attribute("partnumber");
                _firmwareBootFile.PartNumber = tmpNode != null ? tmpNode.Value : null;
                tmpNode = elementImage.Attribute("version");
                _firmwareBootFile.Version = tmpNode != null ? tmpNode.Value : null;
                tmpNode = elementImage.Attribute("modified");
                _firmwareBootFile.FwFileInternalDate = tmpNode != null ? tmpNode.Value : null;

                // Only the image element's first child node is used, and it is split on any CR, LF
                // or CRLF line ending, so each item is one HEX record line.
                var imageList = Regex.Split(elementImage.FirstNode.ToString(), "\r\n|\r|\n");

                //FLASH ADDRESSES ALIGNMENT

                if (_firmwareBootFile.AddressEnd < _firmwareBootFile.AddressStart)
                {
                    throw new InvalidDataException("Flash_Ranges end address is lower than the start address.");
                }

                // The arithmetic is done in long so that a full 0x0-0xFFFFFFFF range gives
                // 4294967296 without overflow; the inclusive range 0x800-0xFFF is 2048 bytes.
                long rangeLength = (long)_firmwareBootFile.AddressEnd - _firmwareBootFile.AddressStart + 1;
                if (rangeLength * 2 > int.MaxValue)
                {
                    throw new InvalidDataException("Flash_Ranges address range is too large.");
                }

                var availableSpace = (int)rangeLength;

                // The buffer holds twice the range length and starts zero-filled, so positions
                // past the copied data stay 0; for the 2048-byte range above it is 4096 bytes.
                var finalFwPayLoad = Enumerable.Repeat((byte)0, availableSpace * 2).ToArray();

                int actualFileSize = 0;

                for (int i = 0; i < imageList.Length; i++)
                {
                    try
                    {

                        // A line that fails to parse, such as a blank line, is skipped silently by
                        // the catch below.
                        var recordParsed = HexFileLineParser.ParseLine(imageList[i]);

                        switch (recordParsed.RecordType)
                        {
                            case RecordType.Data:
                                // Data bytes are packed one after another in line order, and the
                                // address field of each record is not used to place them; copying
                                // stops once the buffer is full.
                                foreach (byte b in recordParsed.Bytes)
                                {
                                    if (actualFileSize >= finalFwPayLoad.Length)
                                    {
                                        break;
                                    }
                                    finalFwPayLoad[actualFileSize] = b;
                                    actualFileSize++;
                                }
                                break;
                            default:
                                // Ignore the other record types
                                break;
                        }

                    }
                    catch (Exception)
                    {
                        // theres something wrong with the hex line, skip it cause maybe is a comment
                    }
                }

                // The count is compared with the range length, not with the doubled buffer size; a
                // mismatch only shows a message, and parsing continues with the data it has.
                if (actualFileSize != availableSpace)
                {

                    System.Windows.Forms.MessageBox.Show(
                        "The size of the firmware byte array is different from the image payload");


                }



                _firmwareBootFile.FwBinaryActualSize = (uint)actualFileSize;
                _firmwareBootFile.FwBinaryData = finalFwPayLoad;
                // The whole-image CRC starts from a seed of 0 and covers only the bytes actually
                // copied, not the zero padding.
                _firmwareBootFile.FwCRC = CrcOp.update_crc(0, _firmwareBootFile.FwBinaryData,
                    _firmwareBootFile.FwBinaryActualSize);

                // This must follow the assignment of FwBinaryData, because ComputeSectorCRC reads
                // from it.
                ComputeSectorCRC();

            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        ///     Parse a firmware compatibility rule from an XML node.
        /// </summary>
        /// <returns>Return the firmware compatibility rule.</returns>
        private FirmwareCompatibilityRule ParseFirmwareRuleFromXNode(XNode node)
        {
            FirmwareCompatibilityRule firmwareRule = new FirmwareCompatibilityRule();
            var xNode = node as XElement;
            // Each rule element needs partnumber, version and rule attributes, and if any one is
            // missing, Attribute returns null and .Value throws.
            string partnumberStr = xNode.Attribute("partnumber").Value;
            string versionStr = xNode.Attribute("version").Value;
            string ruleStr = xNode.Attribute("rule").Value;

            firmwareRule.PartNumber = partnumberStr;
            firmwareRule.MicroVersion = versionStr;
            firmwareRule.SetRuleComparison(ruleStr);
            return firmwareRule;
        }

        /// <summary>
        /// The CRC is chained across sectors, so each table entry is the running CRC of all sectors
        /// up to and including that one, and FwSectorCRC equals the last entry.
        /// </summary>
        private void ComputeSectorCRC()
        {
            var numSectors = _firmwareBootFile.GetTotalNumSectors();
            uint totalFileCrc = 0;
            uint sectorSize = _firmwareBootFile.PageSize;
            uint[] crcArray = new uint[numSectors];

            for (uint i = 0; i < numSectors; i++)
            {
                var binaryIndex = _firmwareBootFile.GetSectorBinaryDataIndex(i);
                byte[] arraySector = null;

                //work on the block
                arraySector = new byte[sectorSize];
                // Copies a full PageSize block, and Array.Copy throws if binaryIndex plus PageSize
                // runs past the end of FwBinaryData.
                Array.Copy(_firmwareBootFile.FwBinaryData, binaryIndex, arraySector, 0, sectorSize);

                if (arraySector != null)
                {
                    // The previous total is passed back in as the seed, so sector i's entry
                    // depends on the contents of every earlier sector.
                    totalFileCrc = CrcOp.update_crc(totalFileCrc, arraySector, (uint)arraySector.Length);
                    crcArray[i] = totalFileCrc;
                }



            }


            _firmwareBootFile.FwSectorCRC = totalFileCrc;
            _firmwareBootFile.FwSectorCRCTable = crcArray;


        }


        #endregion

    }
}
