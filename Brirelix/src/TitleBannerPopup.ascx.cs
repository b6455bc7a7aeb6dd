using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.ComponentModel;
using Brirelix.Common;

namespace Brirelix
{
	/// <summary>
	///		Abstract TitleBannerPopup Class.
	/// </summary>
	public abstract class TitleBannerPopup : System.Web.UI.UserControl
	{
		#region Implement
		/// <summary>
		/// Does nothing; the handler is only wired up by InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// The designer wiring must run before base.OnInit so Load is hooked before the control
		/// loads.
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
