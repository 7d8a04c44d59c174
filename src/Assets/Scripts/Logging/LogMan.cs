using System.IO;
using log4net;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;

namespace Assets.Scripts.Logging
{
	/// <summary>
	/// Sets up log4net for the game's assembly: to the Unity console, plus a memory log that can be
	/// saved on request.
	/// </summary>
	public static class LogMan
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(LogMan));

		/// <summary>
		/// The Unity console ends each entry itself; the saved log needs the line break.
		/// </summary>
		public static readonly string LOG_PATTERN = "%date{HH:mm:ss.fff} %-5level [%logger] %message";

		/// <summary>
		/// Replaces any earlier configuration, so calling it again does not duplicate output.
		/// </summary>
		public static void SetupInitialLogging()
		{
			ILoggerRepository repository = GetRepository();
			repository.ResetConfiguration();

			UnityDebugAppender unityAppender = new UnityDebugAppender();
			unityAppender.Layout = CreateLayout(LOG_PATTERN);
			unityAppender.ActivateOptions();

			SaveOnRequestAppender saveOnRequestAppender = new SaveOnRequestAppender();
			saveOnRequestAppender.Layout = CreateLayout(LOG_PATTERN + "%newline");
			saveOnRequestAppender.ActivateOptions();

			BasicConfigurator.Configure(repository, unityAppender, saveOnRequestAppender);
		}

		/// <summary>
		/// Configures log4net from an XML config file (for example logConfig.xml, relative to the
		/// working directory). A missing file leaves the current configuration as it is.
		/// </summary>
		public static void SetupLoggingFromExternalFile(string path)
		{
			FileInfo configFile = new FileInfo(path);
			if (!configFile.Exists)
			{
				logger.WarnFormat("Logging config \"{0}\" not found; keeping the current logging setup.", configFile.FullName);
				return;
			}

			XmlConfigurator.Configure(GetRepository(), configFile);
		}

		private static ILoggerRepository GetRepository()
		{
			return LogManager.GetRepository(typeof(LogMan).Assembly);
		}

		private static PatternLayout CreateLayout(string pattern)
		{
			PatternLayout layout = new PatternLayout(pattern);
			layout.ActivateOptions();
			return layout;
		}
	}
}
