using System;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// One progress report: percentage (negative when unknown), status text, and a message code
    /// (-1 for none) such as a ProgressMsg value.
    /// </summary>
    public class ProgressReportArg
    {
        public enum ProgressMsg
        {
            PGMSG_START_UPDATE,
            PGMSG_PREPARING_CONTROLLER,
            PG_WRITING_FIRMWARE_FLASH_RANGE,
            PGMSG_WRIG_FIRMWARE_FLASH_RANGE_DONE,
            PGMSG_WRITE_FW_NUMBER,
            PGMSG_FIRMWARE_WRITE_PAGE_DONE,
            PGMSG_CRC_FIRMWARE,
            PGMSG_FIRMWARE_INSTALLED_TIMEOUT,
            PGMSG_FIRMWARE_INSTALLED_FAILED,
            PGMSG_FIRMWARE_INSTALLED,
            PGMSG_EXITING_FIRMWARE_UPDATE,
            PGMSG_RESETING_DEVICE_UPDATE
        }

        public ProgressReportArg(int percentageComplete, string lastStatus, int msgEnum = -1)
        {
            PercentageComplete = percentageComplete;
            LastStatus = lastStatus;
            MsgEnum = msgEnum;
        }

        public int PercentageComplete { get; }

        public string LastStatus { get; }

        public int MsgEnum { get; }

        /// <summary>
        /// Does nothing when progress is null.
        /// </summary>
        public static void SendProgress(IProgress<ProgressReportArg> progress, int percentageComplete, string lastStatus)
        {
            progress?.Report(new ProgressReportArg(percentageComplete, lastStatus));
        }
    }
}
