/*
 * Copies an INF file into the Windows driver store through setupapi's SetupCopyOEMInf and appends
 * a trace of each run to InfRegister.log in the temp folder. The INF path is the first
 * command-line argument that does not start with "-", resolved against the folder holding the
 * executable. Main logs the arguments and derived paths, attempts the copy, then logs the outcome,
 * the destination name and, on failure, the Win32 error code with its system message.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;

namespace InfRegister
{
    class Program
    {
        [DllImport("Kernel32.dll", SetLastError = false, CharSet = CharSet.Auto)]
        public static extern uint GetLastError();

        #region Enums
        internal enum OemSourceMediaType
        {
            SPOST_NONE = 0,
            SPOST_PATH = 0x1,
            SPOST_URL = 0x2,
            SPOST_MAX = 0x3,
        }
        internal enum OemCopyStyle
        {
            SP_COPY_NEWER = 0x00000004,
            SP_COPY_NEWER_ONLY = 0x00010000,
            SP_COPY_OEMINF_CATALOG_ONLY = 0x00040000,
        }

        private enum SetupUOInfFlags : uint
        {
            NONE = 0U,
            SUOI_FORCEDELETE = 0x00000001,
        }
        #endregion

        #region DllImports
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupCopyOEMInf(
            string SourceInfFileName,
            string OEMSourceMediaLocation,
            OemSourceMediaType OEMSourceMediaType,
            OemCopyStyle CopyStyle,
            StringBuilder DestinationInfFileName,
            int DestinationInfFileNameSize,
            ref int RequiredSize,
            string DestinationInfFileNameComponent);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupUninstallOEMInf(
            string InfFileName,
            SetupUOInfFlags Flags,
            IntPtr Reserved);
        #endregion

        #region Properties
        /// <summary>
        /// Returns a constant true, so Log writes on every call.
        /// </summary>
        private static bool IsLoggingEnabled
        {
            get
            {
                return true;
            }
        }

        private static bool IsInstall
        {
            get
            {
                return true;
            }
        }

        private static string InfPath
        {
            get
            {
                // Skip(1) drops the executable path that GetCommandLineArgs places first; for
                // "app.exe -q drv.inf" the result is "drv.inf", and it is null when every argument
                // starts with "-".
                return Environment.GetCommandLineArgs()
                    .Skip(1)
                    .Where(x => !x.StartsWith("-"))
                    .FirstOrDefault();
            }
        }

        private static string ExePath
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        private static string InfPathFull
        {
            get
            {
                // Path.Combine returns InfPath unchanged when it is rooted, so an absolute
                // argument ignores ExePath.
                return Path.Combine(ExePath, InfPath);
            }
        }
        #endregion

        #region Methods
        private static void Log(string s)
        {
            if (!IsLoggingEnabled)
                return;

            var f = Path.Combine(Path.GetTempPath(), "InfRegister.log");
            // FileMode.Append creates the log if absent and writes at its end, so successive runs
            // accumulate lines.
            using (var fs = File.Open(f, FileMode.Append))
            using (var sw = new StreamWriter(fs))
            {
                sw.WriteLine(s);
            }
        }

        static void Main(string[] args)
        {
            Log(DateTime.Now.ToString());
            Environment.GetCommandLineArgs().ToList().ForEach(x => Log($"CommandLine:{x}"));
            Log($"IsInstall:{IsInstall}");
            Log($"ExePath:{ExePath}");
            Log($"InfPath:{InfPath}");
            Log($"InfPathFull:{InfPathFull}");

            // Its capacity of 100 is passed as the buffer size, and requiredSize receives the
            // length setupapi reports as needed.
            StringBuilder destinationInfFileNameStringBuilder = new StringBuilder(100);
            int requiredSize = 0;

            // No source media location is given, and SP_COPY_NEWER_ONLY makes the copy depend on
            // the version of any INF already present.
            bool success = SetupCopyOEMInf(
                    InfPathFull,
                    "",
                    OemSourceMediaType.SPOST_NONE,
                    OemCopyStyle.SP_COPY_NEWER_ONLY,
                    destinationInfFileNameStringBuilder,
                    destinationInfFileNameStringBuilder.Capacity,
                    ref requiredSize,
                    null);

            // Read straight after the call, because SetLastError = true stores the native error,
            // and later interop could replace it.
            int lastError = Marshal.GetLastWin32Error();

            Log($"success:{success}");
            Log($"Destination:{destinationInfFileNameStringBuilder.ToString()}");

            if(!success)
            {
                try
                {
                    uint err = (uint)lastError;
                    Log($"GetLastError:{err}");
                    // Win32Exception turns the numeric code into the system's error message text.
                    string message = new Win32Exception((int)err).Message;
                    Log($"LastErrorMessage:{message}");
                }
                catch(Exception ex)
                {
                    Log($"could not retrieve last error: {ex.Message}");
                }
            }

            Log("DONE");
        }
        #endregion
    }
}
