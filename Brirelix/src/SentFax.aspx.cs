using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Brirelix 
{
	/// <summary>
	/// Summary description for SentFax.
	/// </summary>
	public class SentFax : PageBase
	{
		protected System.Web.UI.WebControls.Label lblIn;
		protected System.Web.UI.WebControls.Label lblOut;
		protected System.Web.UI.WebControls.Label lblSend;
		protected System.Web.UI.WebControls.Literal ltlInbox;
		protected System.Web.UI.WebControls.Literal ltlOutbox;
		protected System.Web.UI.WebControls.Literal ltlSend;
		protected System.Web.UI.WebControls.Label lblSentBlurb;
		protected System.Web.UI.HtmlControls.HtmlGenericControl title;
	
		/// <summary>
		/// The confirmation page shown after a send.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			base.Page_Load(sender, e);

			// The texts below rely on view state on postbacks.
			if(this.IsPostBack) return;

			// Shares the send page's title key.
			this.title.InnerText = this.rm.GetString("SendFaxTtl");

			this.lblIn.Text = this.rm.GetString("InTab");
			this.lblOut.Text = this.rm.GetString("OutTab");
			this.lblSend.Text = this.rm.GetString("SendTab");
			
			this.lblSentBlurb.Text = this.rm.GetString("SentText");

			this.ltlInbox.Text = this.rm.GetString("InboxTtl");
			this.ltlOutbox.Text = this.rm.GetString("OutboxTtl");
			this.ltlSend.Text = this.rm.GetString("SendFaxTtl");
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
