using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.ComponentModel;
using Brirelix.Common;

namespace Brirelix
{
	/// <summary>
	///		Abstract TitleBanner Class.
	/// </summary>
	public abstract class TitleBanner : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblWhoAmI;

		#region Implement
		/// <summary>
		/// Fills the banner with the signed-in user's name on first load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if (this.IsPostBack)
				return;
			//	Who AmI..
			PageBase pb = (PageBase) this.Page;
			// The control must sit on a PageBase page, otherwise the cast throws. ZfAcc is a
			// format string whose {0} takes the user's from-name.
			lblWhoAmI. Text = string. Format(pb. ResMan. GetString("ZfAcc"), pb. UserSession. FromName);
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{		
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
