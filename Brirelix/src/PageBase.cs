using System;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Web;
using System.Web.Caching;
using ZfLib;
using Brirelix.Common;
using Brirelix.SystemFramework;

namespace Brirelix
{
	/// <summary>
	/// Base of the fax pages: picks the language, logs the browser user on to the fax server and
	/// sends any failure to the error page (the popup error page for a popup).
	/// </summary>
	public class PageBase : System.Web.UI.Page
	{
		private const string CACHE_API = "ZfAPI_";
		private const string CACHE_USERSESSION = "ZfUserSession_";

		private static ResourceManager resources = new ResourceManager("Brirelix.strings", typeof(PageBase).Assembly);

		protected ResourceManager rm;
		protected ZfLib.UserSession zfUserSession;
		protected bool fPopup = false;

		public ResourceManager ResMan
		{
			get { return rm; }
		}

		public ZfLib.UserSession UserSession
		{
			get { return zfUserSession; }
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			rm = ConfigureResources(Request);
			InitZfComponents();
		}

		/// <summary>
		/// Sets the thread's cultures to the forced language, else the browser's first one, else
		/// the default language.
		/// </summary>
		public static ResourceManager ConfigureResources(HttpRequest request)
		{
			string strLang = BrirelixConfiguration.ForceLangString;
			if (strLang == string.Empty && request.UserLanguages != null && request.UserLanguages.Length > 0)
				strLang = request.UserLanguages[0].Split(';')[0].Trim();
			if (strLang == string.Empty)
				strLang = BrirelixConfiguration.DefaultLangString;
			CultureInfo ci;
			try
			{
				ci = CultureInfo.CreateSpecificCulture(strLang);
			}
			catch (ArgumentException)
			{
				ci = CultureInfo.CreateSpecificCulture(BrirelixConfiguration.DefaultLangString);
			}
			Thread.CurrentThread.CurrentUICulture = ci;
			Thread.CurrentThread.CurrentCulture = ci;
			return resources;
		}

		/// <summary>
		/// Logs the browser user on; with the page cache on, the API object and the session are
		/// kept in the cache for the configured minutes (sliding) and reused.
		/// </summary>
		protected void InitZfComponents()
		{
			string strUser = User.Identity.Name;
			if (BrirelixConfiguration.EnablePageCache)
			{
				zfUserSession = (ZfLib.UserSession) Cache[CACHE_USERSESSION + strUser];
				if (zfUserSession != null && Cache[CACHE_API + strUser] != null)
					return;
			}

			ZfAPI zfAPI = new ZfAPIClass();
			if (BrirelixConfiguration.BrirelixServer != string.Empty)
			{
				zfAPI.SetBrirelixDirs(BrirelixConfiguration.BrirelixServer,
					BrirelixConfiguration.BrirelixSystem,
					BrirelixConfiguration.BrirelixUsers,
					BrirelixConfiguration.BrirelixRequest);
			}
			zfAPI.Escape("APPLICATION", 0x1057);
			zfAPI.AutoTempDirectory = true;
			zfAPI.EnableImpersonation = BrirelixConfiguration.APIImpersonation;
			zfUserSession = zfAPI.Logon(strUser, false);

			if (BrirelixConfiguration.EnablePageCache)
			{
				TimeSpan expiry = TimeSpan.FromMinutes(BrirelixConfiguration.APICacheExpiresInMins);
				Cache.Insert(CACHE_API + strUser, zfAPI, null, Cache.NoAbsoluteExpiration, expiry);
				Cache.Insert(CACHE_USERSESSION + strUser, zfUserSession, null, Cache.NoAbsoluteExpiration, expiry);
			}
		}

		protected override void OnError(EventArgs e)
		{
			Exception ex = Server.GetLastError();
			if (ex is HttpUnhandledException && ex.InnerException != null)
				ex = ex.InnerException;
			ApplicationLog.WriteError(ApplicationLog.FormatException(ex, Request.Url.ToString()));
			Session["error"] = ex.Message;
			Server.ClearError();
			Response.Redirect(fPopup ? "PopupError.aspx" : "Error.aspx", false);
		}
	}
}
