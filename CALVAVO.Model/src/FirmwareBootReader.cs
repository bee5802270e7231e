/*
 * Holds a parsed firmware boot file and the compatibility rules attached to it. FirmwareBootFile
 * checks that its key fields are set and splits the binary into 512-byte pages, mapping a page
 * number to its byte offset. FirmwareCompatibilityRule stores a part number, a major.minor version
 * and a comparison operator, turning each into a number as it is set. ResultMatch is a plain flag
 * that is stored here but never computed.
 */
using System;

namespace CALVAVO.Model
{
    public class FirmwareBootFile
    {
        /// <summary>
        /// A fixed page size of 512 bytes, used as the sector size in both sector methods.
        /// </summary>
        public uint PageSize => 512;
        public string PartNumber { get; set; }
        public string FileName { get; set; }
        public string FilePath {get; set;}
        public string FwFileInternalDate { get; set; }
        public string Model { get; set; }
        public string Version { get; set; }


        public byte[] FwBinaryData { get; set; }
        /// <summary>
        /// Sector counts are taken from this value, not from the length of FwBinaryData.
        /// </summary>
        public uint FwBinaryActualSize { get; set; }
        public string BootFileBottomCRC { get; set; }
        public uint AddressStart { get; set; }
        public uint AddressEnd { get; set; }
        public uint FwCRC { get; set; }
        public uint FwSectorCRC { get; set; }
        public uint[] FwSectorCRCTable { get; set; }

        /// <summary>
        /// Returns true only when both addresses and FwCRC are non-zero, FwBinaryData is set and
        /// Version is not the empty string; a null Version passes the Version test.
        /// </summary>
        public bool ValidateBootFile()
        {
            if((AddressStart != 0) 
               && (AddressEnd != 0) 
               && (FwBinaryData != null) 
               && (Version != "") 
               && (FwCRC != 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rounds up. For example, 1300 bytes gives 1300/512 = 2 with remainder 276, so 3 sectors;
        /// 1024 bytes gives exactly 2; 0 gives 0. It throws ArgumentException when FwBinaryData is
        /// null, even though the count comes from FwBinaryActualSize.
        /// </summary>
        public uint GetTotalNumSectors()
        {
            uint totalNumSectors = 0;
            
            if(FwBinaryData == null)
            {
                throw new ArgumentException("BINARY_DATA_NOT_SET");
            }
            
            totalNumSectors = FwBinaryActualSize / PageSize;

            if ((FwBinaryActualSize % PageSize) > 0)
            {
                totalNumSectors++;
            }
            
            return totalNumSectors;
        }


        /// <summary>
        /// Returns the byte offset where a sector starts, so sector 2 starts at 1024. It throws
        /// when the data is unset or when sectorNum is not below the sector count, so with 3
        /// sectors only 0 to 2 are accepted.
        /// </summary>
        public uint GetSectorBinaryDataIndex(uint sectorNum)
        {
            uint binaryDataIdx;

            if (FwBinaryData == null)
            {
                throw new NullReferenceException("BINARY_DATA_NOT_SET");
            }

            if (sectorNum >= GetTotalNumSectors())
            {
                throw new ArgumentOutOfRangeException("sectorNum");
            }

            binaryDataIdx = sectorNum * PageSize;
     
            return binaryDataIdx;
        }

        public FirmwareCompatibilityRule[] Rules { get; set; }
        
    }

    public class FirmwareCompatibilityRule
    {
        public enum EMicroName
        {
            UNKNOWN,
            MICRO_AB,
            MICRO_C,
            MICRO_D
        }

        private enum EComparison
        {
            GREATER_EQUAL,
            GREATER,
            LESS_EQUAL,
            LESS,
            EQUAL,
            NOT_EQUAL
        }

        private const string GreaterEqu = ">=";
        private const string Greater = ">";
        private const string LessEqu = "<=";
        private const string Less = "<";
        private const string Equal = "=";
        private const string NotEqual = "!=";


        private string _partNumber;
        private string _microVersion;
        private bool _resultMatch;
        
        public string PartNumber 
        {
            get { return _partNumber; }

            set 
            { 
                if(value == null) 
                {
                    throw new ArgumentNullException("value");
                }
                _partNumber = value;
                uint pn;
                // The result of TryParse is ignored, so a part number that is not a plain unsigned
                // integer sets PartNumberValue to 0.
                uint.TryParse(_partNumber, out pn);
                PartNumberValue = pn;
            }
        }

        public string MicroVersion 
        {
            get { return _microVersion; }
            set 
            {
                if(value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _microVersion = value;
                // Version.Parse needs at least major.minor, so "3" throws FormatException, while
                // "2.5" gives major 2 and minor 5. Each part is cast to a byte, so in the default
                // unchecked context 300 would become 44.
                Version v = Version.Parse(_microVersion);
                VersionMajor = (Byte)(v.Major);
                VersionMinor = (Byte)(v.Minor);
            }
        }
        
        public string RuleOperator { get; set; }
        public Byte VersionMajor { get; set; }
        public Byte VersionMinor { get; set; }
        public uint PartNumberValue { get; set; }
        

        /// <summary>
        /// Holds the EComparison position as a byte: 0 for GREATER_EQUAL up to 5 for NOT_EQUAL.
        /// </summary>
        public Byte RuleOperatorEnum { get; set; }

        
        public bool ResultMatch
        {
            get { return _resultMatch; }
            set { _resultMatch = value; }
        }

        /// <summary>
        /// Maps the operator text onto EComparison, so "&gt;=" gives 0 and "!=" gives 5.
        /// RuleOperator always keeps the raw text, but an unrecognised string leaves
        /// RuleOperatorEnum at its previous value.
        /// </summary>
        public void SetRuleComparison(string ruleInput)
        {
            RuleOperator = ruleInput;

            // Each test compares the whole string, so ">" cannot match ">=", and the order of the
            // tests does not change the result.
            if (ruleInput == GreaterEqu)
            {
                RuleOperatorEnum = (Byte)(EComparison.GREATER_EQUAL);
                return;
            }
            if (ruleInput == Greater)
            {
                RuleOperatorEnum = (Byte)(EComparison.GREATER);
                return;
            }
            if (ruleInput == LessEqu)
            {
                RuleOperatorEnum = (Byte)(EComparison.LESS_EQUAL);
                return;
            }
            if(ruleInput == Less)
            {
                RuleOperatorEnum = (Byte)(EComparison.LESS);
                return;
            }
            if(ruleInput == Equal)
            {
                RuleOperatorEnum = (Byte)(EComparison.EQUAL);
                return;
            }
            if(ruleInput == NotEqual)
            {
                RuleOperatorEnum = (Byte)(EComparison.NOT_EQUAL);
                return;
            }
        }
    }
}
