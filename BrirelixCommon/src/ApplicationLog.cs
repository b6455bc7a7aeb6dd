using System;
using System.Diagnostics;
using System.Text;

namespace Brirelix.SystemFramework
{
	/// <summary>
	/// Writes the application's log through System.Diagnostics tracing. A level switch decides
	/// which entries are written; ApplicationConfiguration sets it and the log file at start.
	/// </summary>
	public class ApplicationLog
	{
		private static TraceSwitch levelSwitch = new TraceSwitch("Brirelix", "Brirelix log level", "Info");

		internal static void Configure(TraceLevel level, string strFile)
		{
			levelSwitch.Level = level;
			if (strFile != string.Empty)
			{
				Trace.Listeners.Add(new TextWriterTraceListener(strFile));
				Trace.AutoFlush = true;
			}
		}

		public static void WriteTrace(string message)
		{
			Write(TraceLevel.Verbose, message);
		}

		public static void WriteInfo(string message)
		{
			Write(TraceLevel.Info, message);
		}

		public static void WriteWarning(string message)
		{
			Write(TraceLevel.Warning, message);
		}

		public static void WriteError(string message)
		{
			Write(TraceLevel.Error, message);
		}

		/// <summary>
		/// The text to log for an exception: where it was caught, its type, message and stack.
		/// </summary>
		public static string FormatException(Exception ex, string catchInfo)
		{
			StringBuilder sb = new StringBuilder();
			if (catchInfo != null && catchInfo.Length > 0)
				sb.Append(catchInfo).Append(Environment.NewLine);
			sb.Append(ex.GetType().FullName).Append(": ").Append(ex.Message).Append(Environment.NewLine);
			sb.Append(ex.StackTrace);
			return sb.ToString();
		}

		private static void Write(TraceLevel level, string message)
		{
			if (levelSwitch.Level >= level)
				Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level.ToString() + ": " + message);
		}
	}
}
