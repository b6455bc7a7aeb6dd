/*
 * Lifecycle hooks for the application and each session that log events and set up state. On start,
 * configuration is initialized with the application's physical path, the process identity is
 * logged and the localized string sets are loaded. Each session stores its user name so that the
 * name is still there when the session ends.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Resources;
using System.Reflection;
using System.Globalization;
using Brirelix.SystemFramework;
using System.Security.Principal;

namespace Brirelix
{
	public class Global : System.Web.HttpApplication
	{
		public Global()
		{
			InitializeComponent();
		}	
		
		protected void Application_Start(Object sender, EventArgs e)
		{
			ApplicationConfiguration.OnApplicationStart(Context.Server.MapPath(Context.Request.ApplicationPath));
			ApplicationLog.WriteTrace("--- Application Start ---");
			// WindowsIdentity.GetCurrent reports the Windows account the current thread runs
			// under.
			ApplicationLog.WriteTrace("Running As: " + WindowsIdentity.GetCurrent().Name);
			ResourceManager rm = new ResourceManager("Brirelix.strings", typeof(Global).Assembly);

			// GetResourceSet with createIfNotExists set to true loads each culture's set into this
			// manager now. With tryParents set to false, a culture that has no set gives null and
			// does not fall back to a parent culture.
			rm.GetResourceSet(new CultureInfo("de"), true, false);
			rm.GetResourceSet(new CultureInfo("es"), true, false);
			rm.GetResourceSet(new CultureInfo("fr"), true, false);
			rm.GetResourceSet(new CultureInfo("it"), true, false);
		}
 
		protected void Session_Start(Object sender, EventArgs e)
		{
			ApplicationLog.WriteTrace("--- Session Start ---");
			ApplicationLog.WriteTrace(string.Format("(SessionID, User): {0}, {1}", Session.SessionID, User.Identity.Name));
			// An anonymous request has an empty name, and that empty name is stored as it is.
			Session["User"] = User.Identity.Name;
		}
		
		protected void Application_BeginRequest(Object sender, EventArgs e)
		{	
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{	
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{	
		}

		protected void Application_Error(Object sender, EventArgs e)
		{	
		}

		protected void Session_End(Object sender, EventArgs e)
		{
			// Session_End runs without a request, so User is unavailable here; the name comes from
			// the session, where Session_Start put it.
			ApplicationLog.WriteTrace(string.Format("(SessionID, User): {0}, {1}", Session.SessionID, Session["User"]));
			ApplicationLog.WriteTrace("--- Session End ---");
		}

		protected void Application_End(Object sender, EventArgs e)
		{
			ApplicationLog.WriteTrace("--- Application End ---");
		}
			
		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
