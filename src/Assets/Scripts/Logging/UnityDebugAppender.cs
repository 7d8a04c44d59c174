/*
 * Sends log4net events to the Unity console by level: Error and above as errors, Warn as warnings,
 * and anything lower as plain logs.
 */
using log4net.Appender;
using log4net.Core;
using UnityEngine;

namespace Assets.Scripts.Logging
{
	public class UnityDebugAppender : AppenderSkeleton
	{
		protected override void Append(LoggingEvent loggingEvent)
		{
			if (loggingEvent.Level >= Level.Error)
			{
				Debug.LogError(RenderLoggingEvent(loggingEvent));
			}
			else if (loggingEvent.Level >= Level.Warn)
			{
				Debug.LogWarning(RenderLoggingEvent(loggingEvent));
			}
			else
			{
				Debug.Log(RenderLoggingEvent(loggingEvent));
			}
		}

		/// <summary>
		/// Returning true makes log4net require a layout, which RenderLoggingEvent uses to format
		/// the text.
		/// </summary>
		protected override bool RequiresLayout
		{
			get { return true; }
		}
	}
}
