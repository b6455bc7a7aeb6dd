using System;
using System.Web;
using System.Web.UI;
using System.Runtime.InteropServices;

using Brirelix.Common;
using ZfLib ;

namespace Brirelix
{
	/// <summary>
	/// Summary description for ViewFax.
	/// </summary>
	public class ViewFax : PageBase
	{
		#region Implement
		/// <summary>
		/// Streams one fax from the folder and id in the request; a missing or non-numeric folder
		/// value makes int.Parse throw.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			base. Page_Load(sender, e);
			//	Must access all resources through the Session to ensure thread
			//	safe access. Token is provided as a param.
			BrirelixFolder folder = (BrirelixFolder) int. Parse(Request. Params["folder"]);
			string fax = Request. Params["fax"];

			// Clears buffered output so only the fax bytes follow the content type.
			Response. Clear();

			//	Get fax as a UCOMIStream COM interface			
			Response. ContentType = BrirelixConfiguration. FaxMIMEType;
			UCOMIStream oFaxStream = Brirelix.Common.Utilities. GetFaxStream(zfUserSession, folder, fax);
			//	Determine size of fax
			STATSTG stat;
			int grfStateFlag = 0;
			oFaxStream. Stat(out stat, grfStateFlag);
			// A zero-length stream is reported as text instead of an empty image.
			if (stat. cbSize == 0)
			{
				Response. ContentType = "text/plain";
				Response. Write("Error: Unable to retrieve fax");
				return;
			}

			//Create byte array of stats.cbSize size ot hold Document object
			byte[] bytes = new byte[stat.cbSize];
			//Read in raw document object
			//	relax internal bytes read return count for now
			oFaxStream. Read(bytes, (int) stat.cbSize, IntPtr.Zero);

			//Dump raw document to open HTTP Communication stream for Browser to display
			Response.BinaryWrite(bytes);

			//	When viewing inbox mark message as read.
			if (folder == BrirelixFolder.Inbox)
				zfUserSession. Inbox. GetMsg(fax). MarkMsgAsRead();
			
			// The inbox message is marked read only after its bytes were written, so a failed read
			// leaves it unread.
			return;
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
