/*
 * Shows the error page. The message stored in Session["error"] is HTML-encoded and used as the
 * heading, and the tab links and labels come from localized resources. The page derives from Page,
 * not PageBase, so it gets its resource manager from the static PageBase.ConfigureResources.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Brirelix
{
	public class Error : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.HyperLink hlnkIn;
		protected System.Web.UI.WebControls.HyperLink hlnkOut;
		protected System.Web.UI.WebControls.HyperLink hlnkSend;
		protected System.Web.UI.WebControls.Label lblExHeader;
		protected System.Web.UI.WebControls.Label lblExTitle;
		protected System.Web.UI.WebControls.Label lblErrBlurb;
		protected System.Web.UI.WebControls.Literal ltlInbox;
		protected System.Web.UI.WebControls.Literal ltlOutbox;
		protected System.Web.UI.WebControls.Literal ltlSend;
		protected System.Web.UI.HtmlControls.HtmlGenericControl title;
		private void Page_Load(object sender, System.EventArgs e)
		{
            // Text is set only on the first request; on later postbacks the controls keep their
            // text through view state.
            if (IsPostBack) return;
		    try
		    {
			    // If the session value is missing or of the wrong type, the exception is swallowed
			    // and the label keeps its markup text.
			    lblExTitle.Text = "<h3>" + HttpUtility.HtmlEncode((String)Session["error"]) + "</h3>";		
            }
            catch(Exception){}		     
            try
            { 
                ResourceManager rm = PageBase.ConfigureResources(Request);
                // If there is no resource manager, the captions keep their markup text. If a
                // lookup throws, the captions already set stay and the rest keep their markup
                // text.
                if (rm != null )
                {    
			        title.InnerText = rm.GetString("ErrorTtl");
			        hlnkIn.Text = rm.GetString("InTab");
			        hlnkOut.Text = rm.GetString("OutTab");
			        hlnkSend.Text= rm.GetString("SendTab");
			        ltlInbox.Text = rm.GetString("InboxTtl");
			        ltlOutbox.Text = rm.GetString("OutboxTtl");
			        ltlSend.Text = rm.GetString("SendFaxTtl");
			        
			        lblExHeader.Text = "<h2>" + rm.GetString("ErrOccured") + "</h2>";
			        lblErrBlurb.Text = rm.GetString("ErrText");
			    }
            }
            catch(Exception){}		     
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Page_Load is wired here because the designer method is empty.
			this.Load += new System.EventHandler(Page_Load);
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
	}
}
