using System;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Brirelix 
{
	/// <summary>
	/// Summary description for PopupError.
	/// </summary>
	public class PopupError : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblExHeader;
		protected System.Web.UI.WebControls.Label lblExTitle;
		protected System.Web.UI.WebControls.Label lblErrBlurb;
		protected System.Web.UI.HtmlControls.HtmlAnchor lnkClose;
		protected System.Web.UI.HtmlControls.HtmlGenericControl title;
	
		/// <summary>
		/// Derives from Page rather than PageBase, and takes only its resources from
		/// PageBase.ConfigureResources. Each step has its own catch so a failure in one does not
		/// block the other.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(this.IsPostBack) return;

			try
			{
				// A missing session value gives an empty heading. Any exception leaves the label's
				// markup text.
				this.lblExTitle.Text = "<h3>" + (string)Session["error"] + "</h3>";
			}
			catch(Exception) {}

			try
			{
				ResourceManager rm = PageBase.ConfigureResources(Request);
				// Without a resource manager the labels keep their markup text.
				if(rm != null)
				{
					this.title.InnerText = rm.GetString("ErrorTtl");
					this.lblExHeader.Text = "<h2>" + rm.GetString("ErrOccured") + "</h2>";
					this.lblErrBlurb.Text = rm.GetString("ErrText");
					this.lnkClose.InnerText = rm.GetString("CloseBtn");
				}
			}
			catch(Exception) {}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			this.Load += new System.EventHandler(this.Page_Load);

			base.OnInit(e);
		}
		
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
