/*
 * Builds and sends a new fax from a form of recipients, subject, note, priority, cover sheet and
 * letterhead. The first load fills labels and drop-downs from resources and server data. ResetForm
 * then either reads defaults from a fresh message or, when reached through forwarding, shows the
 * files already in the cached attachment list. On a valid submit lbtnSend_Click creates a message,
 * splits the semicolon-separated To field into recipients, adds the cached attachments, sends it,
 * stores the recipients in the previous-recipients cookie and redirects to SentFax.aspx. A session
 * counter of send-page visits is kept through the static visit-number helpers.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using ZfLib;
using ZfMSXFramework;
using Brirelix.Common;
using Brirelix.SystemFramework;

namespace Brirelix 
{
	/// <summary>
	/// Summary description for SendFax.
	/// </summary>
	public class SendFax : PageBase
	{
		private const string strAddressRegex = @"[^;@]+(@[^;@]+)?@[0-9,\-()+ ]+";
		/// <summary>
		/// Accepts one or more entries of the form text@number or text@text@number, separated by
		/// semicolons, with an optional trailing semicolon; the number part may hold only digits,
		/// commas, hyphens, parentheses, plus signs and spaces, so "Ann@Acme@+1 (555)
		/// 0100;Bob@555-0101;" matches.
		/// </summary>
		private const string strAddressesRegex = @"[^;@]+(@[^;@]+)?@[0-9,\-()+ ]+(;[^;@]+(@[^;@]+)?@[0-9,\-()+ ]+)*;?";
		private const string SESSION_SENDPAGE_VISITNUMBER = "ZfSendVisit";

		protected System.Web.UI.WebControls.Label lblIn;
		protected System.Web.UI.WebControls.Label lblOut;
		protected System.Web.UI.WebControls.Label lblSend;
		protected System.Web.UI.WebControls.LinkButton lbtnSend;
		protected System.Web.UI.WebControls.Literal ltlAttach;
		protected System.Web.UI.WebControls.Literal ltlPrevRecip;
		protected System.Web.UI.WebControls.Label lblPriority;
		protected System.Web.UI.WebControls.DropDownList ddPriority;
		protected System.Web.UI.WebControls.Label lblCoversheet;
		protected System.Web.UI.WebControls.DropDownList ddCoversheet;
		protected System.Web.UI.WebControls.Label lblLetterhead;
		protected System.Web.UI.WebControls.DropDownList ddLetterhead;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblOrg;
		protected System.Web.UI.WebControls.Label lblNum;
		protected System.Web.UI.WebControls.Label lblFaxAddr;
		protected System.Web.UI.WebControls.Literal ltlTo;
		protected System.Web.UI.WebControls.Label lblTo;
		protected System.Web.UI.WebControls.TextBox txtTo;
		protected System.Web.UI.WebControls.Label lblSubject;
        protected System.Web.UI.WebControls.TextBox txtSubject;
		protected System.Web.UI.WebControls.Label lblAttachList;
		protected System.Web.UI.WebControls.TextBox txtNote;
		protected System.Web.UI.WebControls.Literal ltlAddNum;
		protected System.Web.UI.WebControls.CheckBox cbRetPrev;
		protected System.Web.UI.WebControls.Label lblRetPrev;
		protected System.Web.UI.WebControls.LinkButton lbtnSend2;
		protected System.Web.UI.WebControls.CustomValidator vcAttachOrNote;
		protected System.Web.UI.WebControls.RequiredFieldValidator vrfTo;
		protected System.Web.UI.WebControls.RegularExpressionValidator vreTo;
		protected System.Web.UI.HtmlControls.HtmlGenericControl title;
		protected System.Web.UI.HtmlControls.HtmlAnchor lbtnTo;

        protected ZfLib.NewMessage zfNewMessage;

		private void Page_Load(object sender, System.EventArgs e)
		{
			base.Page_Load(sender, e);

			if(this.IsPostBack) 
				return;

			this.title.InnerText = this.rm.GetString("SendFaxTtl");

			this.lblIn.Text = this.rm.GetString("InTab");			
			this.lblOut.Text = this.rm.GetString("OutTab");
			this.lblSend.Text = this.rm.GetString("SendTab");
			
			this.lbtnSend.Text = this.rm.GetString("Send");
			this.lbtnSend2.Text = this.rm.GetString("Send");
			this.ltlAttach.Text = this.rm.GetString("AttachDlg");
			this.ltlPrevRecip.Text = this.rm.GetString("PrevRecipDlg");

			this.lblRetPrev.Text =	this.rm.GetString("RetPrev");
			this.lblPriority.Text = this.rm.GetString("Priority");
			this.lblCoversheet.Text = this.rm.GetString("Coversheet");
			this.lblLetterhead.Text = this.rm.GetString("Letterhead");

			this.lblName.Text = this.rm.GetString("Name");
			this.lblOrg.Text = this.rm.GetString("Org");
			this.lblNum.Text = this.rm.GetString("Num");
			this.lblFaxAddr.Text = this.rm.GetString("FaxAddr");
			this.ltlAddNum.Text = this.rm.GetString("AddNum");
			this.lblTo.Text = this.rm.GetString("To");
			// The address-book link stays hidden unless the Exchange contact lookup below reports
			// a known search type for the user's alias; then it replaces the plain To label, and a
			// COM failure leaves the plain label.
			this.lbtnTo.Visible = false;
			this.txtTo.ToolTip = this.rm.GetString("ToTtp");
			try
			{
				IEqContacts c = new CContactsClass();
				string strAlias = Utilities.GetExchangeAlias(this.zfUserSession, this.User.Identity.Name);
				if(c.GetSearchType(BrirelixConfiguration.ExchServer, strAlias) != ZfMSXFramework.SearchType.Unknown)
				{
					this.ltlTo.Text = this.rm.GetString("ToBtn");
					this.lbtnTo.Visible = true;
					this.lblTo.Visible = false;
				}
			}
			catch(COMException) {}

			this.lblSubject.Text = this.rm.GetString("Subject");
			this.lblAttachList.Attributes["OnClick"] = "OnAttach()";
			this.lblAttachList.Style["Cursor"] = "hand";
			
			this.vrfTo.ErrorMessage = this.rm.GetString("ErrorNoAddr");
			this.vreTo.ErrorMessage = this.rm.GetString("ErrorTo");
			vreTo.ValidationExpression = strAddressesRegex;
			this.vcAttachOrNote.ErrorMessage = this.rm.GetString("ErrorNoNote");

			// Item order matters: GetPriorityFromDropDownList maps index 0, 1 and 2 to Low, Normal
			// and High, and Normal is preselected.
			this.ddPriority.Items.Add(this.rm.GetString("Background"));
			this.ddPriority.Items.Add(this.rm.GetString("Normal"));
			this.ddPriority.Items.Add(this.rm.GetString("Urgent"));
			this.ddPriority.SelectedIndex = 1;

			try
			{
				// The "none" entry sits at index 0, which GetCoversheetFromDropDownList turns into
				// an empty cover sheet name; a COM failure while reading the server list leaves
				// only that entry.
				this.ddCoversheet.Items.Add(this.rm.GetString("none"));
				Coversheets cs = this.zfUserSession.Server.GetServerInfo().Coversheets;
				foreach(CoverSheet c in cs)
				{
					this.ddCoversheet.Items.Add(c.Name);
				}
			}
			catch(COMException e2)
			{
				ApplicationLog.WriteInfo(e2.Message);
			}

			try
			{
				this.ddLetterhead.Items.Add(this.rm.GetString("none"));
				Letterheads lh = this.zfUserSession.Server.GetServerInfo().Letterheads;
				foreach(Letterhead l in lh)
				{
					this.ddLetterhead.Items.Add(l.Name);
				}
			}
			catch(COMException e2)
			{
				ApplicationLog.WriteInfo(e2.Message);
			}

			string strFwd = Request.Params["fwd"];
			// Any non-zero integer fwd parameter, as sent by the outbox Forward action with fwd=1,
			// switches to forwarding mode.
			bool fFwd = strFwd != null ? int.Parse(strFwd) != 0 : false;
			this.ResetForm(fFwd);
         }

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			this.lbtnSend.Click += new System.EventHandler(this.lbtnSend_Click);
			this.lbtnSend2.Click += new System.EventHandler(this.lbtnSend_Click);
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

		protected void ResetForm(bool fForwarding)
		{
			this.txtTo.Text = string.Empty;
			this.txtSubject.Text = string.Empty;
			this.txtNote.Text = string.Empty;
			// A fresh message is created only to read the server's default cover sheet and
			// letterhead; the first drop-down item whose text equals the default is selected and
			// every other item cleared, so at most one stays selected.
			if(!fForwarding)
			{
				try
				{
					this.zfNewMessage = this.zfUserSession.CreateNewMsg();
					bool b = false;
					foreach(ListItem li in this.ddCoversheet.Items)
					{
						if(!b && li.Text == this.zfNewMessage.CoverSheet)
							li.Selected = b = true;
						else
							li.Selected = false;
					}
					b = false;
					foreach(ListItem li in this.ddLetterhead.Items)
					{
						if(!b && li.Text == this.zfNewMessage.Letterhead)
							li.Selected = b = true;
						else
							li.Selected = false;
					}
				}
				catch(COMException e)
				{
					ApplicationLog.WriteWarning(e.Message);
				}
					
				// Only a new, non-forwarded form bumps the visit counter here; the Forward action
				// bumps it itself before redirecting.
				SendFax.IncrementVisitNumber(this);

				return;
			}

			//We're forwarding.
			this.ddCoversheet.Items[0].Selected = true;
			this.ddLetterhead.Items[0].Selected = true;

			AttachedFiles at = AttachedFiles.GetFromCache(this);
			if(at.Count > 0)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder(at[0].DisplayName);
				for(int i = 1; i < at.Count; i++)
				{
					sb.Append("; ");
					sb.Append(at[i].DisplayName);
				}
				this.lblAttachList.Text = sb.ToString();
			}
		}

		private void lbtnSend_Click(object sender, System.EventArgs e)
		{
			if(!this.IsValid) return;

			this.InitZfComponents();

			//Create new fax and fill properties based on dialog inputs.
			this.zfNewMessage = this.zfUserSession.CreateNewMsg();

			//Start with the dropdown lists.
			this.zfNewMessage.Priority = GetPriorityFromDropDownList();
			this.zfNewMessage.CoverSheet = GetCoversheetFromDropDownList();

			// With a cover sheet the note becomes the cover text; without one it becomes the
			// message body text.
			if(this.zfNewMessage.CoverSheet != string.Empty)
				this.zfNewMessage.Covertext = txtNote.Text;
			else
				this.zfNewMessage.Text = txtNote.Text;
			this.zfNewMessage.Letterhead = GetLetterheadFromDropDownList();

			//Set the fax subject.
			this.zfNewMessage.Subject = this.txtSubject.Text;

			//Check hold function.
			this.zfNewMessage.Hold = this.cbRetPrev.Checked;

			//Parse recipient list.
			int nStartIndex = -1, nLastIndex;
			// Worked example for "a@1;b@2;": trimming gives "a@1;b@2"; the first pass finds ';' at
			// 3 and takes "a@1", the next starts at 4, finds none and takes "b@2", ending the
			// loop. Each address goes both to the message and to the cookie list.
			string strReg = this.txtTo.Text.TrimEnd(';'); //The validator allows one trailing semicolon.
			PrevRecipCookie prc = new PrevRecipCookie(this);
			string strAddr;
			AddressItem ai;
			do
			{
				nLastIndex = nStartIndex + 1;
				nStartIndex = strReg.IndexOf(';', nLastIndex); //Search for semicolon after the index of the last semicolon.
				if(nStartIndex != -1)
				{
					strAddr = strReg.Substring(nLastIndex, nStartIndex - nLastIndex);
				}
				else
				{
					strAddr = strReg.Substring(nLastIndex);
				}
				ai = new AddressItem(strAddr);
				this.zfNewMessage.Recipients.AddFaxRecipient(ai.To, ai.Organisation, ai.FaxNumber);
				prc.Add(ai);
			} while(nStartIndex != -1);
			
			//Add files.
			this.zfNewMessage.SendTime = SendTimeEnum.Now;
			this.zfNewMessage.Preview = true;
			AttachedFiles at = AttachedFiles.GetFromCache(this);
			foreach(AttachedFile af in at)
			{
				this.zfNewMessage.Files.Add(af.Path);
			}

			//Send fax and return status.
			this.zfNewMessage.Send();
			// The cookie is saved only after Send returns, so recipients of a send that throws are
			// not remembered.
			prc.Save();
			Response.Redirect("SentFax.aspx");
		}

		private PriorityEnum GetPriorityFromDropDownList()
		{
			switch(this.ddPriority.SelectedIndex)
			{
			case 0:
				return PriorityEnum.Low;
			case 1:
				return PriorityEnum.Normal;
			case 2:
				return PriorityEnum.High;
			// Any other index falls back to High.
			default:
				return PriorityEnum.High;
			}
		}

		private string GetCoversheetFromDropDownList()
		{
			// Index 0 is the "none" entry added in Page_Load and yields an empty name.
			if(ddCoversheet.SelectedIndex != 0)
				return this.ddCoversheet.SelectedItem.Text;
			return string.Empty;
		}

		private string GetLetterheadFromDropDownList()
		{
			if(ddLetterhead.SelectedIndex != 0)
				return this.ddLetterhead.SelectedItem.Text;
			return string.Empty;
		}

		public static int GetVisitNumber(System.Web.UI.Page page)
		{
			object o = page.Session[SESSION_SENDPAGE_VISITNUMBER];
			// Returns 0 when the counter was never set, which is also the value stored by the
			// first increment.
			if(o == null) return 0;
			return (int)o;
		}

		public static void IncrementVisitNumber(System.Web.UI.Page page)
		{
			object o = page.Session[SESSION_SENDPAGE_VISITNUMBER];
			int i;
			// The first call stores 0 and later calls add one, so the stored values run 0, 1, 2
			// and so on.
			if(o != null) i = (int)o + 1;
			else i = 0;
			page.Session[SESSION_SENDPAGE_VISITNUMBER] = i;
		}

		protected void DisplayAttachments()
		{
			AttachedFiles at = AttachedFiles.GetFromCache(this);
			// Joins attachment display names with "; "; with no cache entry or an empty list the
			// label keeps its current text.
			if(at != null && at.Count > 0)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append(at[0].DisplayName);
				for(int i = 1; i < at.Count; i++)
				{
					sb.Append("; ");
					sb.Append(at[i].DisplayName);
				}
				this.lblAttachList.Text = sb.ToString();
			}
		}

		protected void AttachNoteServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{
			// The form passes when there is either a note or at least one cached attachment, so a
			// fax must carry a note or a file.
			args.IsValid = this.txtNote.Text.Length > 0 || AttachedFiles.GetFromCache(this).Count > 0;
		}
	}
}
