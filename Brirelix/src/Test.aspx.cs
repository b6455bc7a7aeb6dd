/*
 * Runs a one-time diagnostic on the first, non-postback request and writes each step's outcome
 * into its own label. It checks the identities, the resource file, the API object, the user's
 * logon, inbox and outbox listing, and the contacts object, exchange alias, search type and
 * address search. Each stage is attempted only when the object from an earlier stage exists. A
 * failure marks that label with the "listerror" class and shows the exception message. Labels for
 * skipped stages keep whatever text the markup gives them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Security.Principal;

using ZfLib ;
using ZfMSXFramework;

namespace Brirelix
{
	/// <summary>
	/// Summary description for Test.
	/// </summary>
	public class Test : System.Web.UI.Page
	{
		const string strSucceeded = "Succeeded";
		const string strFailed = "Failed";


		protected System.Web.UI.WebControls.Label lblUser;
		protected System.Web.UI.WebControls.Label lblRunning;
		protected System.Web.UI.WebControls.Label lblAuthentication;
		protected System.Web.UI.WebControls.Label lblLang;
		protected System.Web.UI.WebControls.Label lblAPI;
		protected System.Web.UI.WebControls.Label lblLogon;
		protected System.Web.UI.WebControls.Label lblMSX;
		protected System.Web.UI.WebControls.Label lblExchangeAlias;
		protected System.Web.UI.WebControls.Label lblSearch;
		protected System.Web.UI.WebControls.Label lblAddrSeach;
		protected System.Web.UI.WebControls.Label lblQueryInbox;
	
	
	
	

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Returning on postback means the checks run only on the initial GET, so a postback
			// leaves every label without the text this method sets.
			if ( this.IsPostBack )
				return;
			
			//	User Id
			lblUser. Text = this. User. Identity. Name;
			// Shows the Windows account the code is actually running under, which can differ from
			// the authenticated web user shown just above.
			lblRunning. Text = WindowsIdentity. GetCurrent(). Name;
			lblAuthentication. Text = this. User. Identity. AuthenticationType;

			//	Show resource file used
			lblLang. Text = string. Empty;
			ResourceManager rm = PageBase. ConfigureResources(Request);
			if (rm != null)
				lblLang. Text = rm. GetString("Lang");
			// Covers both a null resource manager and a missing or empty "Lang" string. If rm is
			// null, Text stays string.Empty, has length 0, and shows Failed.
			if (lblLang. Text. Length <= 0)
			{
				this. lblLang. CssClass = "listerror";
				lblLang. Text = strFailed;
			}

			//	Check BrirelixAPI object
			ZfAPI zfAPI = null;
			try
			{
				zfAPI = new ZfAPIClass();
				this. lblAPI. Text = "Succeeded (" + zfAPI. Version + ")";
				// Directories are overridden only when a server is configured; otherwise the API
				// keeps its own settings.
				if (Brirelix.Common.BrirelixConfiguration. BrirelixServer != string. Empty)
				{
					zfAPI. SetBrirelixDirs(Brirelix.Common.BrirelixConfiguration. BrirelixServer, 
											Brirelix.Common.BrirelixConfiguration. BrirelixSystem, 
											Brirelix.Common.BrirelixConfiguration. BrirelixUsers, 
											Brirelix.Common.BrirelixConfiguration. BrirelixRequest); 
				}
				zfAPI. Escape("APPLICATION", 0x1057);
				zfAPI. AutoTempDirectory = true;
				zfAPI. EnableImpersonation = Brirelix.Common.BrirelixConfiguration. APIImpersonation; 
				//	Cannot be released here else the security context will not be used
				//	later on.
			}
			catch (Exception c)
			{
				this. lblAPI. CssClass = "listerror";
				this. lblAPI. Text = c. Message + ". You may need to upgrade your Brirelix API.";
			}

			//	Test logon
			ZfLib.UserSession zfUserSession = null;
			// zfAPI stays null when construction threw, so logon is skipped rather than failing
			// again.
			if (zfAPI != null)
			{
				try
				{
					zfUserSession = zfAPI. Logon(this. User. Identity. Name, false);
					this. lblLogon. Text = "Succeeded (" + zfUserSession. UserArea + ")";
				}
				catch (Exception c)
				{
					this. lblLogon. CssClass = "listerror";
					this. lblLogon. Text = c. Message;
				}
			}

			//	Check logon as user is able to query inbox.
			if (zfUserSession != null)
			{
				try
				{
					// The same variable is reused for the outbox list. The counts are captured
					// before the reuse, so both survive.
					Messages zfMessages = zfUserSession. Inbox. GetMsgList();
					int inCount = zfMessages. Count;
					zfMessages = zfUserSession. Outbox. GetMsgList();
					int outCount = zfMessages. Count;
					this. lblQueryInbox. Text = "Successful Inbox (" + inCount. ToString() + ") & Outbox (" + outCount. ToString() + ")";
				}
				catch (Exception c)
				{
					this. lblQueryInbox. CssClass = "listerror";
					this. lblQueryInbox. Text = c. Message;
				}
			}

			//	Test MSXFramework
			//---------------------
			//	Connect to Exchange server and
			//	search for contacts.
			//-----------------------
			CContacts msx = null;
			// zfUserSession may still be null here if logon failed or was skipped, yet the alias
			// is computed regardless.
			string search = Brirelix.Common.Utilities. GetExchangeAlias(zfUserSession, this. User. Identity. Name);
			try
			{
				msx = new CContactsClass();
				this. lblMSX. Text = strSucceeded;
			}
			catch (Exception c)
			{
				this. lblMSX. CssClass = "listerror";
				this. lblMSX. Text = c. Message;
			}
			//	Exchange alias.
			this. lblExchangeAlias. Text = search;
			// The server name is appended only when ExchServer is non-empty and does not begin
			// with "%%".
			if ((Brirelix.Common.BrirelixConfiguration. ExchServer. Length > 0) &&
				(!Brirelix.Common.BrirelixConfiguration. ExchServer. StartsWith("%%")))
				this. lblExchangeAlias. Text += " on " + Brirelix.Common.BrirelixConfiguration. ExchServer;

			//	What can this person search?
			if ((msx != null) && (zfUserSession != null))
			{
				try
				{
					SearchType st = msx. GetSearchType(Brirelix.Common.BrirelixConfiguration. ExchServer, search);
					// The switch has no default, so any other SearchType value leaves lblSearch's
					// text unchanged.
					switch (st)
					{
						case SearchType.NoResolution:
							lblSearch. Text = "None";
							break;
						case SearchType.GlobalResolution:
							lblSearch. Text = "Global only";
							break;
						case SearchType.GlobalandPersonalResolution:
							lblSearch. Text = "Personal and Global";
							break;
					}
				}
				catch (Exception c)
				{
					this. lblSearch. CssClass = "listerror";
					this. lblSearch. Text = c. Message;
				}
			}

			//	Try to search
			if ((msx != null) && (zfUserSession != null))
			{
				try
				{
					// The search result is discarded; success here means only that no exception
					// was thrown.
					msx.Search(Brirelix.Common.BrirelixConfiguration. ExchServer, search, "");
					this.lblAddrSeach. Text = "Successful";
				
				}
				catch (System.Runtime.InteropServices.COMException ec)
				{
					// The COMException handler must precede the general Exception handler, because
					// C# rejects a more specific catch placed after a broader one.
					this. lblAddrSeach. CssClass = "listerror";
					this. lblAddrSeach. Text = "An error occurred. Please check the version of cdo.dll. (" + ec. Message + ")";
				}
				catch (Exception c)
				{
					this. lblAddrSeach. CssClass = "listerror";
					this. lblAddrSeach. Text = c. Message;
				}
			}
			return;
		}
	
	
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent subscribes Page_Load to Load; without this call none of the
		/// diagnostics above would run.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
