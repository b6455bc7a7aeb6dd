using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;

namespace Brirelix.SystemFramework
{
	/// <summary>
	/// Loads the application's settings at start and reads single values from a settings
	/// collection, falling back to a default for a value that is absent or does not parse.
	/// </summary>
	public class ApplicationConfiguration
	{
		private const string CONFIG_SECTION = "BrirelixConfiguration";
		private const string LOG_LEVEL = "Brirelix.Log.Level";
		private const string LOG_FILE = "Brirelix.Log.File";

		/// <summary>
		/// Loading the section runs BrirelixConfiguration.Create, which fills its static
		/// properties. The log is set up from appSettings, a file name relative to the
		/// application root and with %VARIABLES% expanded.
		/// </summary>
		public static void OnApplicationStart(string appRoot)
		{
			ConfigurationManager.GetSection(CONFIG_SECTION);

			NameValueCollection settings = ConfigurationManager.AppSettings;
			TraceLevel level;
			try
			{
				level = (TraceLevel) Enum.Parse(typeof(TraceLevel), ReadSetting(settings, LOG_LEVEL, "Info"), true);
			}
			catch (ArgumentException)
			{
				level = TraceLevel.Info;
			}
			string strFile = Environment.ExpandEnvironmentVariables(ReadSetting(settings, LOG_FILE, string.Empty));
			if (strFile != string.Empty)
				strFile = System.IO.Path.Combine(appRoot, strFile);
			ApplicationLog.Configure(level, strFile);
		}

		public static bool ReadSetting(NameValueCollection settings, string key, bool defaultValue)
		{
			bool fValue;
			return bool.TryParse(settings[key], out fValue) ? fValue : defaultValue;
		}

		public static int ReadSetting(NameValueCollection settings, string key, int defaultValue)
		{
			int nValue;
			return int.TryParse(settings[key], out nValue) ? nValue : defaultValue;
		}

		public static string ReadSetting(NameValueCollection settings, string key, string defaultValue)
		{
			string strValue = settings[key];
			return strValue != null ? strValue : defaultValue;
		}
	}
}
