/*
 * Buffers log4net events in memory and writes them out only when SaveToFile is called, rendering
 * each event through the configured layout.
 */
using System.IO;
using log4net.Appender;
using log4net.Core;

namespace Assets.Scripts.Logging
{
	public class SaveOnRequestAppender : MemoryAppender
	{
		public void SaveToFile(string path)
		{
			// The parent folder is created first, and File.CreateText replaces any existing file.
			Directory.CreateDirectory(Path.GetDirectoryName(path));

			using (TextWriter fileWriter = File.CreateText(path))
			{
				LoggingEvent[] events = GetEvents();
				foreach (LoggingEvent loggingEvent in events)
				{
					RenderLoggingEvent(fileWriter, loggingEvent);
				}
			}
		}
	}
}
