namespace com.bridara.common
{
    /// <summary>
    /// Android-style log calls, written to log4net under the caller's tag.
    /// </summary>
    public static class Log
    {
        public static void e(string tag, string msg)
        {
            log4net.LogManager.GetLogger(tag).Error(msg);
        }
    }
}
