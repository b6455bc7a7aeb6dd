/*
 * The inbox page connects its header keys, row builder and message source to the FolderItems
 * control, and handles Forward and Delete for the checked rows. Each row's checkbox value holds
 * the message Body and its status as "body:status", and the two Selected helpers split that value
 * again. Forward fills a new attachment list with the fax files and redirects to the send page.
 * Delete removes finished messages and aborts the others.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Runtime.InteropServices;
using ZfLib;
using Brirelix.Common;
using Brirelix.SystemFramework;
using System.Collections;

namespace Brirelix
{
	public class Inbox : PageBase
	{
		protected System.Web.UI.WebControls.Label lblIn;
		protected System.Web.UI.WebControls.Label lblOut;
		protected System.Web.UI.WebControls.Label lblSend;
		protected System.Web.UI.WebControls.LinkButton lbtnForward;
		protected System.Web.UI.WebControls.LinkButton lbtnDelete;
		protected System.Web.UI.HtmlControls.HtmlGenericControl title;
		protected FolderItems fiInbox;

		private string[] astrHeaders = new string[] {"StatusHdr", "FromHdr", "TimeHdr", "SizeHdr"};

		private void Page_Load(object sender, System.EventArgs e)
		{
			base.Page_Load(sender, e);

			// The callbacks are set on every request, postbacks included, because each request
			// creates a new control instance. The page's Load runs before the child control's
			// Load, so the callbacks are in place when FolderItems builds its table.
			fiInbox.GetHeadersCallback = new FolderItems.GetHeaders(GetInboxHeaders);
			fiInbox.AddItemCallback = new FolderItems.AddRow(AddInboxRow);
			fiInbox.GetMsgListCallback = new FolderItems.GetMsgList(GetInboxMsgList);
            
            if(IsPostBack) return;
            title.InnerText = rm.GetString("InboxTtl");
			lblIn.Text = rm.GetString("InTab");
			lblOut.Text = rm.GetString("OutTab");
			lblSend.Text = rm.GetString("SendTab");
			lbtnForward.Text = rm.GetString("Forward");
			lbtnDelete.Text = rm.GetString("Delete");
            lbtnForward.ToolTip = rm.GetString("ForwardTtp");
            lbtnDelete.ToolTip = rm.GetString("DeleteTtp");
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			lbtnForward.Click += new EventHandler(lbtnForward_Click);
			lbtnDelete.Click += new EventHandler(lbtnDelete_Click);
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

		protected string GetBodyFromSelected(object o)
		{
			string val = (string) o;
			// Body is the text before the first ':'. For "ab12:3" the body is "ab12", and the
			// status read below is 3.
			return val.Substring(0, val.IndexOf(':'));
		}

		protected StatusEnum GetStatusFromSelected(object o)
		{
			string val = (string) o;
			return (StatusEnum) int.Parse(val.Substring(val.IndexOf(':') + 1));
		}

		private void lbtnForward_Click(object sender, System.EventArgs e)
		{
			ArrayList collSelFaxes = fiInbox.SelectedItems;
			// Raising the visit number first changes the cache key, so GetFromCache returns a new,
			// empty list.
			SendFax.IncrementVisitNumber(this);
			AttachedFiles files = AttachedFiles.GetFromCache(this);
			foreach(object faxBody in collSelFaxes)
			{	
				string strFaxFile = Utilities.GetFaxFilename(zfUserSession, BrirelixFolder.Inbox, GetBodyFromSelected(faxBody));
                // When GetFaxFilename gives an empty name, that fax is skipped.
                if (strFaxFile != string.Empty)
				    files.Add(new AttachedFile(strFaxFile));
			}
			
			Response.Redirect("SendFax.aspx?fwd=1");
		}

		private void lbtnDelete_Click(object sender, System.EventArgs e)
		{
            ArrayList collSelFaxes = fiInbox.SelectedItems;
			ZfLib.Inbox inbox = zfUserSession.Inbox;
			StatusEnum status;
            foreach(object faxBody in collSelFaxes)
            {	
                status = GetStatusFromSelected(faxBody);
				// Sent and bad messages are deleted. Any other status is aborted instead, and a
				// COM failure during the abort is logged as a trace while the loop goes on.
				if(status == StatusEnum.spostSent ||
					status == StatusEnum.spostBad)
				{
					inbox.GetMsg(GetBodyFromSelected(faxBody)).DeleteMsg(true);
				}
				else
				{
					try
					{
						inbox.GetMsg(GetBodyFromSelected(faxBody)).AbortMsg();
					}
					catch(COMException ex)
					{
						ApplicationLog.WriteTrace(
                            ApplicationLog.FormatException(ex, "Failed to abort message: " + GetBodyFromSelected(faxBody)));
					}
				}
			}

			// The rebuild uses the nStart of FolderItems, which is 0 on each request, so the list
			// goes back to its first page.
			fiInbox.MakeTable();
		}

		public string[] GetInboxHeaders()
		{
			return astrHeaders;
		}
		
		private TableRow AddInboxRow(Message msg, int i)
		{
			TableCell tc;
			TableRow tr = new TableRow();
			
			MessageInfo msgInfo = msg.GetMsgInfo();
			int nFileLength = msgInfo.ImageSize;

			tc = new TableCell();
			HtmlInputCheckBox cb = new HtmlInputCheckBox();
			cb.ID = "cb" + i;
			// This "body:status" format must match what GetBodyFromSelected and
			// GetStatusFromSelected parse.
			cb.Value = msgInfo.Body + ":" + ((int)msgInfo.Status).ToString();
			tc.Controls.Add(cb);
			tr.Cells.Add(tc);
			
			tc = new TableCell();
			HtmlImage img = new HtmlImage();
			img.Src = Utilities.GetIconFromStatus(msgInfo, BrirelixFolder.Inbox);
			img.Alt = rm.GetString(Utilities.GetResourceNameFromStatus(msgInfo, BrirelixFolder.Inbox));
			tc.Controls.Add(img);
			tr.Cells.Add(tc);

			tc = new TableCell();
		
			string strComment = Utilities.TrimComment(msgInfo.Comment);
			// An empty comment is replaced by the 'unknown' string. The comment links to the
			// viewer only when the message has an image.
			strComment = strComment.Length > 0 ? strComment : rm.GetString("unknown");
			if(nFileLength > 0)
			{
				HyperLink hlnk = new HyperLink();
				hlnk.Text = HttpUtility.HtmlEncode(strComment);
				hlnk.NavigateUrl = "ViewFax.aspx?folder=0&fax=" + msgInfo.Body;
				if(BrirelixConfiguration.ViewInNewWindow) hlnk.Target = "_blank";
				tc.Controls.Add(hlnk);
			}
			else
			{
				tc.Text = HttpUtility.HtmlEncode(strComment);
			}
			tr.Cells.Add(tc);
			
			tc = new TableCell();

			MessageHistories ms = msg.GetMsgHistories();			

			if(ms.Count > 0)
			{
				// The time shown comes from the first history entry; with no history the cell
				// stays empty.
				System.DateTime d = ms[0].Date;				
                tc.Text = d.ToShortTimeString() + " " + d.ToShortDateString();
			}
			tr.Cells.Add(tc);

			tc = new TableCell();
			if(nFileLength > 0)
			{
				// Sizes above 1024 bytes are shown in whole KB, so 1500 gives 1 KB and 2048 gives
				// 2 KB, while exactly 1024 shows as 1024 B.
				if(nFileLength > 1024) tc.Text = (nFileLength/1024f).ToString("f0") + " " + rm.GetString("KB");
				else tc.Text = ((float)nFileLength).ToString("f0") + " " + rm.GetString("B");
			}
			tr.Cells.Add(tc);
			
			return tr;
		}

		private Messages GetInboxMsgList()
		{
			return zfUserSession.Inbox.GetMsgList();
		}
	}
}
