/*
 * Loads a fixed set of web settings from a name/value configuration section into static fields and
 * exposes them as read-only static properties. The configuration system calls Create when the
 * section is read. Create parses the section with NameValueSectionHandler, then sets every field
 * either from the parsed collection or, if parsing failed, from the matching default constant.
 * Until Create has run, the properties return the fields' type defaults (false, 0 or null) rather
 * than the constants. The four path properties combine a per-folder setting with a shared root
 * setting.
 */
using System.Xml;
using System.Configuration;
using System.IO;
using Brirelix.SystemFramework;

namespace Brirelix.Common
{
	public class BrirelixConfiguration : IConfigurationSectionHandler
	{
		#region Constants

		/// <summary>
		/// Keys looked up in the parsed section. Each one is passed to ReadSetting together with
		/// its matching default constant below, and that constant is also applied directly when the
		/// section cannot be read at all.
		/// </summary>
		private const string WEB_ENABLEPAGECACHE = "Brirelix.Web.EnablePageCache";
		private const string WEB_CACHEEXPIRESINMINS = "Brirelix.Web.APICacheExpiryInMins";
		private const string WEB_FORCELANG = "Brirelix.Web.ForceLanguage";
		private const string WEB_DEFAULTLANG = "Brirelix.Web.DefaultLanguage";
		private const string WEB_ITEMSPERPAGE = "Brirelix.Web.ItemsPerPage";
		private const string WEB_FAXMIMETYPE = "Brirelix.Web.FaxMIMEType";
		private const string WEB_VIEWINNEWWINDOW = "Brirelix.Web.ViewInNewWindow";
		private const string WEB_MSXSERVER = "Brirelix.Web.MSXServer";
		private const string WEB_BRIRELIX = "Brirelix.Web.Brirelix";
		private const string WEB_BRIRELIXSERVER = "Brirelix.Web.BrirelixServer";
		private const string WEB_BRIRELIXSYSTEM = "Brirelix.Web.BrirelixSystem";
		private const string WEB_BRIRELIXUSERS = "Brirelix.Web.BrirelixUsers";
		private const string WEB_BRIRELIXREQUEST = "Brirelix.Web.BrirelixRequest";
		private const string WEB_APIIMPERSONATION = "Brirelix.Web.APIImpersonation";

		private const bool WEB_ENABLEPAGECACHE_DEFAULT = true;
		private const int WEB_CACHEEXPIRESINMINS_DEFAULT = 15;
		private const string WEB_FORCELANG_DEFAULT = "";
		private const string WEB_DEFAULTLANG_DEFAULT = "en-us";
		private const int WEB_ITEMSPERPAGE_DEFAULT = 20;
		private const string WEB_FAXMIMETYPE_DEFAULT = "image/tiff";
		private const bool WEB_VIEWINNEWWINDOW_DEFAULT = true;
		/// <summary>
		/// These empty defaults drive the path properties: an empty per-folder path falls back to
		/// the root, and an empty root makes the result empty.
		/// </summary>
		private const string WEB_MSXSERVER_DEFAULT = "";
		private const string WEB_BRIRELIX_DEFAULT = "";
		private const string WEB_BRIRELIXSERVER_DEFAULT = "";
		private const string WEB_BRIRELIXSYSTEM_DEFAULT = "";
		private const string WEB_BRIRELIXUSERS_DEFAULT = "";
		private const string WEB_BRIRELIXREQUEST_DEFAULT = "";
		private const bool WEB_APIIMPERSONATION_DEF = false;

		#endregion

		#region Static members

		/// <summary>
		/// Static, so all callers share one set of values. Only Create writes them, and each call
		/// overwrites all fourteen, so the last section processed wins.
		/// </summary>
		private static bool fEnablePageCache;
		private static int nAPICacheExpiresInMins;
		private static string strForceLangString;
		private static string strDefaultLangString;
		private static int nItemsPerPage;
		private static string strFaxMIMEType;
		private static bool fViewInNewWindow;
		private static string strMSXServer;
		private static string strBrirelix;
		private static string strBrirelixServer;
		private static string strBrirelixSystem;
		private static string strBrirelixUsers;
		private static string strBrirelixRequest;
		private static bool fAPIImpersonation;

		#endregion

		#region IConfigurationSectionHandler interface

		public object Create(object parent, object configContext, XmlNode section)
		{

			// Read the values
			NameValueSectionHandler nvsh = new NameValueSectionHandler();
			System.Collections.Specialized.NameValueCollection ht;
			// Any failure in parsing, or in the cast below, is swallowed and turned into a null
			// collection. A malformed section therefore yields the defaults instead of a
			// configuration error.
			try
			{
				ht = (System.Collections.Specialized.NameValueCollection)
					nvsh.Create(parent, configContext, section);
			}

			catch
			{
				ht = null;
			}

			// Fall back to the defaults if no settings could be read
			if (ht == null)
			{
				// Every field is reset here, so no value from an earlier Create call survives a
				// failed read.
				fEnablePageCache = WEB_ENABLEPAGECACHE_DEFAULT;
				nAPICacheExpiresInMins = WEB_CACHEEXPIRESINMINS_DEFAULT;
				strForceLangString = WEB_FORCELANG_DEFAULT;
				strDefaultLangString = WEB_DEFAULTLANG_DEFAULT;
				nItemsPerPage = WEB_ITEMSPERPAGE_DEFAULT;
				strFaxMIMEType = WEB_FAXMIMETYPE_DEFAULT;
				fViewInNewWindow = WEB_VIEWINNEWWINDOW_DEFAULT;
				strMSXServer = WEB_MSXSERVER_DEFAULT;
				strBrirelix = WEB_BRIRELIX_DEFAULT;
				strBrirelixServer = WEB_BRIRELIXSERVER_DEFAULT;
				strBrirelixSystem = WEB_BRIRELIXSYSTEM_DEFAULT;
				strBrirelixUsers = WEB_BRIRELIXUSERS_DEFAULT;
				strBrirelixRequest = WEB_BRIRELIXREQUEST_DEFAULT;
				fAPIImpersonation = WEB_APIIMPERSONATION_DEF;
			}
			else
			{
				// Each ReadSetting call is given the default constant. The overload is chosen by
				// that constant's type, which matches the bool, int or string field it fills.
				fEnablePageCache = ApplicationConfiguration.ReadSetting(
					ht, WEB_ENABLEPAGECACHE, WEB_ENABLEPAGECACHE_DEFAULT); 
				nAPICacheExpiresInMins = ApplicationConfiguration.ReadSetting(
					ht, WEB_CACHEEXPIRESINMINS, WEB_CACHEEXPIRESINMINS_DEFAULT);
				strForceLangString = ApplicationConfiguration.ReadSetting(
					ht, WEB_FORCELANG, WEB_FORCELANG_DEFAULT);
				strDefaultLangString = ApplicationConfiguration.ReadSetting(
					ht, WEB_DEFAULTLANG, WEB_DEFAULTLANG_DEFAULT);
				nItemsPerPage = ApplicationConfiguration.ReadSetting(
					ht, WEB_ITEMSPERPAGE, WEB_ITEMSPERPAGE_DEFAULT);
				strFaxMIMEType = ApplicationConfiguration.ReadSetting(
					ht, WEB_FAXMIMETYPE, WEB_FAXMIMETYPE_DEFAULT);
				fViewInNewWindow = ApplicationConfiguration.ReadSetting(
					ht, WEB_VIEWINNEWWINDOW, WEB_VIEWINNEWWINDOW_DEFAULT);
				strMSXServer = ApplicationConfiguration.ReadSetting(
					ht, WEB_MSXSERVER, WEB_MSXSERVER_DEFAULT);
				strBrirelix = ApplicationConfiguration.ReadSetting(
					ht, WEB_BRIRELIX, WEB_BRIRELIX_DEFAULT);
				strBrirelixServer = ApplicationConfiguration.ReadSetting(
					ht, WEB_BRIRELIXSERVER, WEB_BRIRELIXSERVER_DEFAULT);
				strBrirelixSystem = ApplicationConfiguration.ReadSetting(
					ht, WEB_BRIRELIXSYSTEM, WEB_BRIRELIXSYSTEM_DEFAULT);
				strBrirelixUsers = ApplicationConfiguration.ReadSetting(
					ht, WEB_BRIRELIXUSERS, WEB_BRIRELIXUSERS_DEFAULT);
				strBrirelixRequest = ApplicationConfiguration.ReadSetting(
					ht, WEB_BRIRELIXREQUEST, WEB_BRIRELIXREQUEST_DEFAULT);
				fAPIImpersonation = ApplicationConfiguration.ReadSetting(
					ht, WEB_APIIMPERSONATION, WEB_APIIMPERSONATION_DEF);
			}

			// The raw collection, or null after a failure, is what the configuration system hands
			// back to whoever asked for the section. The typed values are reached through the
			// static properties instead.
			return ht;

		}

		#endregion

		#region Static interface

		public static bool EnablePageCache
		{
			get
			{
				return fEnablePageCache;
			}
		}

		/// <summary>
		/// Filled from the key ending in APICacheExpiryInMins, whose name differs from this
		/// property's. It is 15 when the section could not be read.
		/// </summary>
		public static int APICacheExpiresInMins
		{
			get
			{
				return nAPICacheExpiresInMins;
			}
		}

		public static string ForceLangString
		{
			get
			{
				return strForceLangString;
			}
		}

		public static string DefaultLangString
		{
			get
			{
				return strDefaultLangString;
			}
		}

		public static int ItemsPerPage
		{
			get
			{
				return nItemsPerPage;
			}
		}

		public static string FaxMIMEType
		{
			get
			{
				return strFaxMIMEType;
			}
		}

		public static bool ViewInNewWindow
		{
			get
			{
				return fViewInNewWindow;
			}
		}

		/// <summary>
		/// Exposes the MSXServer setting under a different property name.
		/// </summary>
		public static string ExchServer
		{
			get
			{
				return strMSXServer;
			}
		}

		/// <summary>
		/// Before Create runs, the fields are null. Null is not equal to string.Empty, so the
		/// explicit field is returned as it stands.
		/// </summary>
		public static string BrirelixServer
		{
			get
			{
				// An explicit server path wins. Otherwise the path is derived under the Brirelix
				// root. For example, a root of "C:\Brirelix" gives "C:\Brirelix\Server". With
				// neither set, the result is empty.
				if (strBrirelixServer != string.Empty)
					return strBrirelixServer;
				else if (strBrirelix != string.Empty)
					return Path.Combine(strBrirelix, "Server");
				else
					return string.Empty;
			}
		}

		public static string BrirelixSystem
		{
			get
			{
				// Same precedence as BrirelixServer, with "System" under the root.
				if (strBrirelixSystem != string.Empty)
					return strBrirelixSystem;
				else if (strBrirelix != string.Empty)
					return Path.Combine(strBrirelix, "System");
				else
					return string.Empty;
			}
		}

		public static string BrirelixUsers
		{
			get
			{
				// Same precedence as BrirelixServer, with "Users" under the root.
				if (strBrirelixUsers != string.Empty)
					return strBrirelixUsers;
				else if (strBrirelix != string.Empty)
					return Path.Combine(strBrirelix, "Users");
				else
					return string.Empty;
			}
		}

		public static string BrirelixRequest
		{
			get
			{
				// Same precedence as BrirelixServer, with "Request" under the root.
				if (strBrirelixRequest != string.Empty)
					return strBrirelixRequest;
				else if (strBrirelix != string.Empty)
					return Path.Combine(strBrirelix, "Request");
				else
					return string.Empty;
			}
		}

		/// <summary>
		/// False when the section could not be read.
		/// </summary>
		public static bool APIImpersonation
		{
			get
			{
				return fAPIImpersonation;
			}
		}

		#endregion

	}
}
