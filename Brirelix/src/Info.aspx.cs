/*
 * A popup that shows one fax's recipient, subject and status, together with its transmission
 * history. The folder and fax query parameters pick the message from the inbox or the outbox. Its
 * history entries are sorted by address number and then by date, and listed in a select box, with
 * a header line before the first entry of each address.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using ZfLib;
using System.Text;
using System.Collections;
using Brirelix.Common;

namespace Brirelix
{
	public class Info : PageBase
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl title;
		protected System.Web.UI.WebControls.Literal ltlTo;
		protected System.Web.UI.WebControls.Literal ltlToOut;
		protected System.Web.UI.WebControls.Literal ltlSubject;
		protected System.Web.UI.WebControls.Literal ltlSubjectOut;
		protected System.Web.UI.WebControls.Literal ltlStatus;
		protected System.Web.UI.WebControls.Literal ltlStatusOut;
		protected System.Web.UI.WebControls.Label lblTransHist;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.HtmlControls.HtmlSelect selRecipients;
		protected System.Web.UI.HtmlControls.HtmlAnchor lnkClose;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set before base.Page_Load so that the base handler sees the page as a popup.
			fPopup = true;
			base.Page_Load(sender, e);
            if(IsPostBack) return;
		
			title.InnerText = rm.GetString("InfoTtl");
			lnkClose.InnerText = rm.GetString("CloseBtn");
			lblInfo.Text = rm.GetString("InfoHdr");
			ltlTo.Text = rm.GetString("To");
			ltlSubject.Text = rm.GetString("Subject");
			ltlStatus.Text = rm.GetString("Status");
			lblTransHist.Text = rm.GetString("TransHist");
		
			// Folder is passed as an integer in the query string, and any value other than Inbox
			// reads from the outbox.
			BrirelixFolder folder = (BrirelixFolder) int.Parse(Request.Params["folder"]);
			Message msg;
			if(folder == BrirelixFolder.Inbox)
			{
				msg = zfUserSession.Inbox.GetMsg(Request.Params["fax"]);
			}
			else
			{
				msg = zfUserSession.Outbox.GetMsg(Request.Params["fax"]);
			}

			MessageInfo inf = msg.GetMsgInfo();

			ltlToOut.Text = HttpUtility.HtmlEncode(Utilities.TrimComment(inf.Comment));
			ltlSubjectOut.Text = HttpUtility.HtmlEncode(inf.Subject);
			ltlStatusOut.Text = rm.GetString(Utilities.GetResourceNameFromStatus(inf, folder));
		
			MessageHistories msgHists = msg.GetMsgHistories();
			
			// The entries are copied into an ArrayList so they can be sorted with
			// MessageHistoryComparer.
			ArrayList alHists = new ArrayList(msg.GetMsgHistories().Count);
			foreach(MessageHistory hist in msgHists)
			{
				alHists.Add(hist);
			}
			alHists.Sort(new MessageHistoryComparer());

			// Starting at -1 gives the first entry with an address of 0 or more a header. After
			// sorting, a header is added each time the address number rises, which means once per
			// recipient.
			int i = -1;
			foreach(object q in alHists)
			{
				MessageHistory hist = (MessageHistory) q;
				if(hist.AddrNum > i)
				{
					// The header looks like '--- Name, Organisation (RouteParams) ---', and the
					// organisation part is left out when it is empty.
					StringBuilder bld = new StringBuilder();
					bld.Append("--- ");
					bld.Append(hist.Name);
					if(hist.Organisation.Length > 0)
					{
						bld.Append(", ");
						bld.Append(hist.Organisation);
					}
					bld.Append(" (");
					bld.Append(hist.RouteParams);
					bld.Append(") ---");
					selRecipients.Items.Add(bld.ToString());
					i = hist.AddrNum;
				}				
				StringBuilder b = new StringBuilder();
				b.Append(hist.Date.ToString());
				b.Append(" ");
				b.Append(rm.GetString(Utilities.GetResourceNameFromEvent(hist.Event)));
				selRecipients.Items.Add(new ListItem(b.ToString()));	
			}
		}

		private class MessageHistoryComparer : IComparer
		{
			public int Compare(object o1, object o2)
			{
				MessageHistory m1 = (MessageHistory) o1;
				MessageHistory m2 = (MessageHistory) o2;

				// Orders by address number and then by date within one address, so each
				// recipient's events are grouped together and in time order.
				int r = m1.AddrNum - m2.AddrNum;
				if(r == 0)
				{
					r = m1.Date.CompareTo(m2.Date);
				}
				return r;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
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
