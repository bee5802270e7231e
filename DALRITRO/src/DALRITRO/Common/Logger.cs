namespace DALRITRO.Common
{
	/// <summary>
	/// The library's logger, written to log4net.
	/// </summary>
	public class Logger
	{
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Logger));

		public static Logger Instance { get; } = new Logger();

		public void Info(string format, params object[] args)
		{
			// Arguments are placed into format as string.Format does.
			_log.InfoFormat(format, args);
		}

		public void Error(string format, params object[] args)
		{
			_log.ErrorFormat(format, args);
		}
	}
}
