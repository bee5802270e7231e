/*
 * Exposes static wrappers over functions in a native interop library: XML-to-binary conversion and
 * back, CRC calculation, a binary rule check and a version query. Each wrapper forwards its
 * arguments to the matching DllImport declaration, converting only the bool of BinaryRuleCheck to
 * a byte. Output buffers are arrays that the native side writes into, so callers allocate them at
 * the stated maximum length first. The actual sizes and CRCs come back through ref uints.
 */
using System;
using System.Runtime.InteropServices;

namespace CALVAVO.Model.Services
{
    public class XS26InteropLibrary
    {
        #region private data

        /// <summary>
        /// The DLL is loaded on the first call; if it cannot be found, that call throws
        /// DllNotFoundException.
        /// </summary>
        [DllImport(@"SC.Interop.dll")]
        private static extern uint CALVAVO_GetLibraryVersion();

        /// <summary>
        /// Each byte[] is marshaled as a pointer to its first element, so the native code writes
        /// into the caller's arrays directly and learns their usable length only from the separate
        /// length arguments.
        /// </summary>
        [DllImport(@"SC.Interop.dll")]
        private static extern int CALVAVO_XMLToBinary([MarshalAs(UnmanagedType.LPArray)] byte[] XMLBuffer,
                                                   uint XMLBufferLength,
                                                   [MarshalAs(UnmanagedType.LPArray)] byte[] BinaryBuffer,
                                                   uint BinaryBufferMaxLength,
                                                   ref uint BinaryBufferSize,
                                                   ref uint BinaryBufferCRC,
                                                   [MarshalAs(UnmanagedType.LPArray)] byte[] NotesBuffer,
                                                   uint NotesBufferMaxLength,
                                                   ref uint NotesBufferSize,
                                                   ref uint NotesCRC);

        [DllImport(@"SC.Interop.dll")]
        private static extern int CALVAVO_BinaryToXML([MarshalAs(UnmanagedType.LPArray)] byte[] BinaryBuffer,
                                                   uint BinaryBufferLength,
                                                   [MarshalAs(UnmanagedType.LPArray)] byte[] NotesBuffer,
                                                   uint NotesBufferLength,
                                                   [MarshalAs(UnmanagedType.LPArray)] byte[] XMLBuffer,
                                                   uint XMLBufferMaxLength);

        [DllImport(@"SC.Interop.dll")]
        private static extern uint CALVAVO_CalculateCRC([MarshalAs(UnmanagedType.LPArray)] byte[] BinaryBuffer,
                                                     uint BinaryBufferLength);

        [DllImport(@"SC.Interop.dll")]
        private static extern uint CALVAVO_BinaryRuleCheck(uint MasterID,
                                                        uint FormatID,
                                                        byte IsConfirmed,
                                                        [MarshalAs(UnmanagedType.LPArray)] byte[] BinaryBuffer,
                                                        uint BinaryBufferLength);

        /// <summary>
        /// The private constructor keeps the class from being instantiated; all access goes through
        /// the static methods.
        /// </summary>
        private XS26InteropLibrary()
        {
        }

        #endregion

        #region public methods

        public static uint GetLibraryVersion()
        {
            return CALVAVO_GetLibraryVersion();
        }

        /// <summary>
        /// The ref on the arrays is never used to replace them: the same arrays go to the native
        /// call, so BinaryBuffer and NotesBuffer must already hold at least their max-length bytes.
        /// The native int result is returned unchanged.
        /// </summary>
        public static int XMLToBinary(byte[] XMLBuffer,
                                       uint XMLBufferLength,
                                       ref byte[] BinaryBuffer,
                                       uint BinaryBufferMaxLength,
                                       ref uint BinaryBufferSize,
                                       ref uint BinaryBufferCRC,
                                       ref byte[] NotesBuffer,
                                       uint NotesBufferMaxLength,
                                       ref uint NotesBufferSize,
                                       ref uint NotesCRC)
        {
            return CALVAVO_XMLToBinary(XMLBuffer, XMLBufferLength, BinaryBuffer, BinaryBufferMaxLength, ref BinaryBufferSize, ref BinaryBufferCRC, NotesBuffer, NotesBufferMaxLength, ref NotesBufferSize, ref NotesCRC);
        }

        /// <summary>
        /// XMLBuffer must be preallocated to at least XMLBufferMaxLength bytes; the native call
        /// fills it in place, and its int result is passed through.
        /// </summary>
        public static int BinaryToXML(byte[] BinaryBuffer,
                                       uint BinaryBufferLength,
                                       byte[] NotesBuffer,
                                       uint NotesBufferLength,
                                       ref byte[] XMLBuffer,
                                       uint XMLBufferMaxLength)
        {
            return CALVAVO_BinaryToXML(BinaryBuffer, BinaryBufferLength, NotesBuffer, NotesBufferLength, XMLBuffer, XMLBufferMaxLength);

        }

        /// <summary>
        /// The array carries no length across the native boundary, so BinaryBufferLength alone
        /// tells the library how many bytes to use.
        /// </summary>
        public static uint CalculateCRC(byte[] BinaryBuffer,
                                        uint BinaryBufferLength)
        {
            return CALVAVO_CalculateCRC(BinaryBuffer, BinaryBufferLength);
        }

        public static uint BinaryRuleCheck(uint MasterID,
                                           uint FormatID,
                                           bool IsConfirmed,
                                           byte[] BinaryBuffer,
                                           uint BinaryBufferLength)
        {
            // The native signature takes a byte, so IsConfirmed is sent as 1 for true and 0 for
            // false.
            return CALVAVO_BinaryRuleCheck(MasterID, FormatID, Convert.ToByte(IsConfirmed ? 1 : 0), BinaryBuffer, BinaryBufferLength);
        }

        public static int StartSimulation(byte[] configurationBuffer, uint configurationBufferLength)
        {
            return 0;
        }

        public static int StepSimulation(uint iterations)
        {
            return 0;
        }

        public static int OverrideSimulationInput(uint bitIndex, uint newState)
        {
            return 0;
        }

        /// <summary>
        /// Zero-fills the first BitArrayBufferMaxLength entries, so the array must be at least that
        /// long or the loop throws IndexOutOfRangeException.
        /// </summary>
        public static int GetSimulationBitArray(ref byte[] BitArrayBuffer,
                                                uint BitArrayBufferMaxLength)
        {
            for (int i = 0; i < BitArrayBufferMaxLength; i++) {
                BitArrayBuffer[i] = 0;
            }
            return 0;
        }

        #endregion
    }
}
