/*
 * Shows the user's outbox faxes as a table and runs actions on the rows the user ticks. A
 * FolderItems control builds the table by calling back into this page for the column header keys,
 * the outbox message list and one TableRow per message. Each row's checkbox carries the message
 * body and status as text. The click handlers parse that text back to find the message and, for
 * Delete, to choose between deleting and aborting. Rush, Hold, Release and Delete rebuild the
 * table afterwards, while Forward copies the fax files into the cached attachments and moves on to
 * the send page.
 */
namespace Brirelix 
{
	using System;
	using System.Collections;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Runtime.InteropServices;
	using ZfLib;
	using Brirelix.SystemFramework;
	using Brirelix.Common;

	/// <summary>
	/// Summary description for Outbox.
	/// </summary>
	public class Outbox : PageBase
	{
		protected System.Web.UI.WebControls.Label lblIn;
		protected System.Web.UI.WebControls.Label lblOut;
		protected System.Web.UI.WebControls.Label lblSend;
		protected System.Web.UI.WebControls.LinkButton lbtnForward;
		protected System.Web.UI.WebControls.LinkButton lbtnDelete;
		protected System.Web.UI.WebControls.LinkButton lbtnRush;
		protected System.Web.UI.WebControls.LinkButton lbtnHold;
		protected System.Web.UI.WebControls.LinkButton lbtnRelease;
		protected System.Web.UI.HtmlControls.HtmlGenericControl title;
		protected FolderItems fiOutbox;
		
		/// <summary>
		/// Resource keys for the column headers, in column order; AddOutboxRow emits a checkbox
		/// cell ahead of five cells in this same order (status, recipient, subject, sent time,
		/// size).
		/// </summary>
		private string[] astrHeaders = {
			"StatusHdr",
			"ToHdr",
			"SubHdr",
			"SentHdr",
			"SizeHdr"
			};


		private void Page_Load(object sender, System.EventArgs e)
		{
			base.Page_Load(sender, e);
			
			// The callbacks are set on every request, postbacks included, because delegates are
			// not kept between requests and the table needs them to rebuild after a button click.
			this.fiOutbox.GetHeadersCallback = new FolderItems.GetHeaders(GetOutboxHeaders);
			this.fiOutbox.AddItemCallback = new FolderItems.AddRow(AddOutboxRow);
			this.fiOutbox.GetMsgListCallback = new FolderItems.GetMsgList(GetOutboxMsgList);

			// Label and tooltip texts are set only on the first request; on postback the controls
			// keep them through view state.
			if(this.IsPostBack) return;

			this.title.InnerText = this.rm.GetString("OutboxTtl");

			this.lblIn.Text = this.rm.GetString("InTab");			
			this.lblOut.Text = this.rm.GetString("OutTab");
			this.lblSend.Text = this.rm.GetString("SendTab");
			this.lbtnForward.Text = this.rm.GetString("Forward");
			this.lbtnDelete.Text = this.rm.GetString("Delete");
			this.lbtnRush.Text = this.rm.GetString("Rush");
			this.lbtnHold.Text = this.rm.GetString("Hold");
			this.lbtnRelease.Text = this.rm.GetString("Release");

			this.lbtnForward.ToolTip = this.rm.GetString("ForwardTtp");
			this.lbtnDelete.ToolTip = this.rm.GetString("DeleteTtp");
			this.lbtnRush.ToolTip = this.rm.GetString("RushTtp");
			this.lbtnHold.ToolTip = this.rm.GetString("HoldTtp");
			this.lbtnRelease.ToolTip = this.rm.GetString("ReleaseTtp");
		}

		public string[] GetOutboxHeaders()
		{
			return this.astrHeaders;
		}

		private TableRow AddOutboxRow(ZfLib.Message msg, int i)
		{
			TableCell tc;
			TableRow tr = new TableRow();

			ZfLib.MessageInfo mi = msg.GetMsgInfo();
			int nImageSize = mi.ImageSize;

			//Add the checkbox.
			tc = new TableCell();
			System.Web.UI.HtmlControls.HtmlInputCheckBox cb = new HtmlInputCheckBox();
			cb.ID = "cb" + i.ToString();
			// Stored as body:status, for example "abc:3"; GetBodyFromSelected and
			// GetStatusFromSelected split it at the first colon on postback.
			cb.Value = mi.Body + ":" + ((int)mi.Status).ToString();
			tc.Controls.Add(cb);
			tr.Cells.Add(tc);

			//Add the status icon.
			tc = new TableCell();
			tc.Attributes["valign"] = "middle";
			HtmlImage hi = new HtmlImage();
			hi.Src = Brirelix.Common.Utilities.GetIconFromStatus(mi, BrirelixFolder.Outbox);
			hi.Alt = this.rm.GetString(Brirelix.Common.Utilities.GetResourceNameFromStatus(mi, BrirelixFolder.Outbox));
			tc.Controls.Add(hi);
			//Add the info icon.
			hi = new HtmlImage();
			hi.Src = "images/info.gif";
			hi.Alt = this.rm.GetString("Info");
			hi.Style["cursor"] = "hand";
			hi.Attributes["OnClick"] = "OnInfo(\"" + mi.Body + "\")";
			tc.Controls.Add(hi);
			tr.Cells.Add(tc);

			//Add the To cell.
			tc = new TableCell();
			string strTo = Brirelix.Common.Utilities.TrimComment(mi.Comment);
			strTo = strTo.Length > 0 ? strTo : this.rm.GetString("unknown");
			tc.Text = HttpUtility.HtmlEncode(strTo);
			tr.Cells.Add(tc);

			//Add the Subject cell.
			tc = new TableCell();
			string strSub = mi.Subject;
			strSub = strSub.Length > 0 ? strSub : this.rm.GetString("unknown");
			// Only messages with a rendered image (size above zero) get a link to the viewer;
			// otherwise the subject is plain encoded text.
			if(nImageSize > 0)
			{
				HyperLink hl = new HyperLink();
				hl.Text = HttpUtility.HtmlEncode(strSub);
				hl.NavigateUrl = "ViewFax.aspx?folder=1&fax=" + mi.Body;
				if(BrirelixConfiguration.ViewInNewWindow) hl.Target = "_blank";
				tc.Controls.Add(hl);
			}
			else
				tc.Text = HttpUtility.HtmlEncode(strSub);
			tr.Cells.Add(tc);

			//Add the Sent cell.
			tc = new TableCell();
			ZfLib.MessageHistories mh = msg.GetMsgHistories();
			System.DateTime date;
			// The send time is the date of the first history entry, shown as time then date; with
			// no history the cell stays empty.
			if(mh.Count > 0)
			{
				date = mh[0].Date;
				tc.Text = date.ToShortTimeString() + " " + date.ToShortDateString();
			}
			tr.Cells.Add(tc);

			//Add the Size cell.
			tc = new TableCell();
			if(nImageSize > 0)
			{
				// Sizes above 1024 bytes show in KB rounded to whole numbers: 2048 gives "2 KB",
				// 1500 gives "1 KB" (1.46 rounded), while exactly 1024 stays "1024 B"; a zero size
				// leaves the cell empty.
				if(nImageSize > 1024)
					tc.Text = (nImageSize / 1024f).ToString("f0") + " " + this.rm.GetString("KB");
				else
					tc.Text = ((float)nImageSize).ToString("f0") + " " + this.rm.GetString("B");
			}
			tr.Cells.Add(tc);

			return tr;
		}

		private ZfLib.Messages GetOutboxMsgList()
		{
			return this.zfUserSession.Outbox.GetMsgList();
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			this.lbtnForward.Click += new System.EventHandler(this.lbtnForward_Click);
			this.lbtnDelete.Click += new System.EventHandler(this.lbtnDelete_Click);
			this.lbtnRush.Click += new System.EventHandler(this.lbtnRush_Click);
			this.lbtnHold.Click += new System.EventHandler(this.lbtnHold_Click);
			this.lbtnRelease.Click += new System.EventHandler(this.lbtnRelease_Click);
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

		/// <summary>
		/// Returns the text before the first colon of a selected item's body:status value; for
		/// "abc:3" that is "abc".
		/// </summary>
		protected string GetBodyFromSelected(object o)
		{
			string str = (string)o;
			return str.Substring(0, str.IndexOf(':'));
		}

		/// <summary>
		/// Parses the integer after the first colon as the status, so "abc:3" gives status 3; this
		/// is the status recorded when the row was built, not one re-read from the server.
		/// </summary>
		protected StatusEnum GetStatusFromSelected(object o)
		{
			string str = (string)o;
			return (StatusEnum)int.Parse(str.Substring(str.IndexOf(':') + 1));
		}

		private void lbtnForward_Click(object sender, System.EventArgs e)
		{
			ArrayList alSelected = this.fiOutbox.SelectedItems;

			// Files go into the cached attachment list that SendFax reads back when loaded with
			// fwd=1; messages for which no file name comes back are skipped.
			SendFax.IncrementVisitNumber(this);
			AttachedFiles at = AttachedFiles.GetFromCache(this);
			string strFile;
			foreach(object o in alSelected)
			{
				strFile = Brirelix.Common.Utilities.GetFaxFilename(this.zfUserSession, BrirelixFolder.Outbox, GetBodyFromSelected(o));
				if(strFile != string.Empty)
					at.Add(new AttachedFile(strFile));
			}

			Response.Redirect("SendFax.aspx?fwd=1");
		}

		private void lbtnDelete_Click(object sender, System.EventArgs e)
		{
			ArrayList alSelected = this.fiOutbox.SelectedItems;
			ZfLib.Outbox obox = this.zfUserSession.Outbox;

			StatusEnum status;
			foreach(object o in alSelected)
			{
				status = GetStatusFromSelected(o);
				// Messages in these states are removed outright; any other status is aborted
				// instead.
				if(status == StatusEnum.Delayed || status == StatusEnum.Held ||
					status == StatusEnum.spostSent || status == StatusEnum.spostBad)
				{
					obox.GetMsg(GetBodyFromSelected(o)).DeleteMsg(true);
				}
				else
				{
					try
					{
						obox.GetMsg(GetBodyFromSelected(o)).AbortMsg();
					}
					catch(COMException e2)
					{
						// A message that cannot be aborted is only logged, so the remaining
						// selections are still processed.
						ApplicationLog.WriteTrace(ApplicationLog.FormatException(e2, "Failed to abort message: " + GetBodyFromSelected(o)));
					}
				}
			}
			// Rebuilds the table so it reflects the changes made above.
			this.fiOutbox.MakeTable();
		}

		private void lbtnRush_Click(object sender, System.EventArgs e)
		{
			ArrayList alSelected = this.fiOutbox.SelectedItems;
			ZfLib.Outbox obox = this.zfUserSession.Outbox;
			foreach(object o in alSelected)
			{
				// Each selected message is looked up by its body text and rushed, then the table
				// is rebuilt; Hold and Release follow the same pattern.
				obox.GetMsg(GetBodyFromSelected(o)).RushMsg();
			}
			this.fiOutbox.MakeTable();
		}

		private void lbtnHold_Click(object sender, System.EventArgs e)
		{
			ArrayList alSelected = this.fiOutbox.SelectedItems;
			ZfLib.Outbox obox = this.zfUserSession.Outbox;
			foreach(object o in alSelected)
			{
				obox.GetMsg(GetBodyFromSelected(o)).HoldMsg();
			}
			this.fiOutbox.MakeTable();
		}

		private void lbtnRelease_Click(object sender, System.EventArgs e)
		{
			ArrayList alSelected = this.fiOutbox.SelectedItems;
			ZfLib.Outbox obox = this.zfUserSession.Outbox;
			foreach(object o in alSelected)
			{
				obox.GetMsg(GetBodyFromSelected(o)).ReleaseMsg();
			}
			this.fiOutbox.MakeTable();
		}
	}
}
