using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Brirelix 
{
	/// <summary>
	/// Summary description for PrevRecip.
	/// </summary>
	public class PrevRecip : PageBase
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl title;
		protected System.Web.UI.HtmlControls.HtmlForm frmPrevRecip;
		protected AddressTable atPrevRecip;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set before base.Page_Load so the base handler sees that this is a popup.
			base.fPopup = true;
			base.Page_Load(sender, e);

			if(this.IsPostBack) return;

			this.title.InnerText = this.rm.GetString("PrevRecipTtl");

			PrevRecipCookie prc = new PrevRecipCookie(this);
			this.atPrevRecip.DisplayNavButtons = false;
			// Newest first, as kept by PrevRecipCookie.
			this.atPrevRecip.Addresses = prc.GetAll();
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
