/*
 * Renders one page of address items as an HTML table with checkboxes, lets the user page through
 * them and copies the checked entries into the opener window's To field. The hosting page sets
 * Addresses and DisplayNavButtons. DisplayItems clamps the start index, builds the rows, records
 * the start in view state and updates the status label and paging buttons. The item array is kept
 * in session and the page start in view state, because each request gets a fresh control whose
 * nStart_ is zero and whose array is unset. The paging handlers adjust the start and call
 * DisplayItems again.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Resources;

namespace Brirelix
{
    /// <summary>
    /// Lists address items.
    /// </summary>
    public abstract class AddressTable : UserControl
    {
        /// <summary>
        /// Session key under which the result array is kept between postbacks; every AddressTable
        /// in one session uses the same key.
        /// </summary>
        protected const string SESSION_ADDRESSES = "ZfAddresses";
        protected const string VIEWSTATE_LISTSTART = "liststart";

        protected System.Web.UI.WebControls.Literal ltlScriptSelectAll;
        protected System.Web.UI.WebControls.Literal ltlScriptOnAdd;
        protected HtmlTable tbl;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox cbM;
        protected System.Web.UI.WebControls.Literal ltlTo;
        protected System.Web.UI.WebControls.Literal ltlOrg;
        protected System.Web.UI.WebControls.Literal ltlNum;
        protected HtmlTableCell tdAdd;
        protected HtmlAnchor lnkAdd;
        protected HtmlAnchor lnkClose;
        protected System.Web.UI.WebControls.Label lblItems;
        protected System.Web.UI.WebControls.ImageButton ibtnFirst;
        protected System.Web.UI.WebControls.ImageButton ibtnPrev;
        protected System.Web.UI.WebControls.ImageButton ibtnNext;
        protected System.Web.UI.WebControls.ImageButton ibtnLast;

        protected bool fDisplayNavButtons_ = true;
        /// <summary>
        /// nStart_ is the array index of the first row shown, and nItemsPerPage_ is the fixed
        /// number of table rows per page, padding included.
        /// </summary>
        protected int nStart_ = 0;
        protected int nItemsPerPage_ = 10;

        protected AddressItem[] aai_;
        protected System.Resources.ResourceManager rm_;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The resource manager comes from the hosting page, so that page must derive from
            // PageBase or the cast throws.
            rm_ = ((PageBase)this.Page).ResMan;

            if (IsPostBack)
            {
                // On postback only the stored array is restored; the table is rebuilt when a
                // search or paging handler later calls DisplayItems.
                aai_ = (AddressItem[])Session[SESSION_ADDRESSES];
                return;
            }

            ltlTo.Text = rm_.GetString("ToHdr");
            ltlOrg.Text = rm_.GetString("OrgHdr");
            ltlNum.Text = rm_.GetString("FaxHdr");
            lnkAdd.InnerText = rm_.GetString("AddNum");
            lnkClose.InnerText = rm_.GetString("CloseBtn");
            ibtnFirst.ToolTip = rm_.GetString("FirstPage");
            ibtnPrev.ToolTip = rm_.GetString("PrevPage");
            ibtnNext.ToolTip = rm_.GetString("NextPage");
            ibtnLast.ToolTip = rm_.GetString("LastPage");
            cbM.Attributes["title"] = rm_.GetString("SelAllTtp");

            DisplayItems();
        }

        public void DisplayItems()
        {
            // Constrain display range.
            if (nStart_ < 0)
            {
                // A negative start, such as Prev on the first page produces, becomes zero.
                nStart_ = 0;
            }
            else if (nStart_ >= this.aai_.Length)
            {
                // A start at or past the end moves to the start of the last page. For 25 items it
                // becomes 24, then 2 after integer division and 20 after the multiply. For an
                // empty array it becomes -1, which divides to 0, so the start stays zero.
                nStart_ = this.aai_.Length - 1;
                nStart_ /= nItemsPerPage_;
                nStart_ *= nItemsPerPage_;
            }

            int nLen = BuildTable(this.aai_);

            // Saved after clamping so that Prev and Next continue from the page actually shown.
            this.ViewState[VIEWSTATE_LISTSTART] = nStart_;

            if (this.aai_.Length > 0)
            {
                // The label shows the one-based first and last positions and the total. A start of
                // 10 with 25 items gives 11, 20 and 25.
                lblItems.Text = String.Format(rm_.GetString("ListState"), nStart_ + 1, nStart_ + nLen, this.aai_.Length);

                tdAdd.Visible = true;
                Session[SESSION_ADDRESSES] = this.aai_;
            }
            else
            {
                lblItems.Text = rm_.GetString("EmptySearch");
                tdAdd.Visible = false;
            }

            // The paging buttons appear only when the items fill more than one page.
            if (this.aai_.Length > nItemsPerPage_)
            {
                ibtnFirst.Visible = true;
                ibtnPrev.Visible = true;
                ibtnNext.Visible = true;
                ibtnLast.Visible = true;
            }
            else
            {
                ibtnFirst.Visible = false;
                ibtnPrev.Visible = false;
                ibtnNext.Visible = false;
                ibtnLast.Visible = false;
            }

            // A false DisplayNavButtons overrides the settings above and also hides the status
            // label.
            if (!fDisplayNavButtons_)
            {
                lblItems.Visible = false;
                ibtnFirst.Visible = false;
                ibtnPrev.Visible = false;
                ibtnNext.Visible = false;
                ibtnLast.Visible = false;
            }
        }

        private int BuildTable(AddressItem[] aai_)
        {
            // Number of real rows on this page: a full page when it fits, otherwise the remainder,
            // so a start of 20 with 25 items gives 5. Padding rows then bring the rows added to
            // nItemsPerPage_.
            int nLen = ((nStart_ + nItemsPerPage_) <= aai_.Length) ? nItemsPerPage_ : (aai_.Length - nStart_);

            // The scripts are built from the real row count, not the padded one.
            MakeScript(nLen);

            for (int i = 0; i < nLen; ++i)
            {
                HtmlTableRow htr = AddItemRow(aai_[nStart_ + i], i);
                htr.Attributes["class"] = "listitem";
                tbl.Rows.Add(htr);
            }
            for (int i = nLen; i < nItemsPerPage_; ++i)
            {
                HtmlTableRow htr = AddEmptyRow();
                htr.Attributes["class"] = "listitem";
                tbl.Rows.Add(htr);
            }
            return nLen;
        }

        private void MakeScript(int nRows)
        {
            // OnSelectAll copies the header checkbox state to checkboxes cb0 through cb(nRows-1).
            // Their client names are built from the parent's ClientID, this control's ClientID and
            // the IDs that AddItemRow assigns.
            ltlScriptSelectAll.Text =
@"<script language=""javascript"">
<!--
    function OnSelectAll()
    {
        for (var i = 0; i < " + nRows + @"; ++i)
        {
            var cbox = eval(""document." + this.Parent.ClientID + "." + this.ClientID + @"_cb"" + i);
            cbox.checked = document." + this.Parent.ClientID + "." + this.ClientID + @"_cbM.checked;
        }
    }
-->
</script>
";
            // OnAdd checks cb0, cb1 and onward until one is missing, so the padding rows, which
            // have no IDs, end the loop. Each checked row's cells are joined as To@Org@Num or
            // To@Num, the layout AddressItem parses, with entries separated by "; ". The result is
            // appended to the txtTo field of the opener's SendFax form. The checked boxes and the
            // header box are cleared.
            ltlScriptOnAdd.Text =
@"<script language=""javascript"">
<!--
    function OnAdd()
    {
        var to = opener.document.forms[""SendFax""].elements[""txtTo""];
        var frm = document." + this.Parent.ClientID + @";
        var strAddr = """";

        document." + this.Parent.ClientID + "." + this.ClientID + @"_cbM.checked = false;

        for (var i = 0;; ++i)
        {
            var cbx = eval(""frm." + this.ClientID + @"_cb"" + i);
            if (cbx == null) break;
            if (cbx.checked)
            {
                var tc, strTo, strOrg, strNum;
                tc = document.getElementById(""" + this.ClientID + @"_to"" + i);
                strTo = tc.innerText;
                tc = document.getElementById(""" + this.ClientID + @"_org"" + i);
                strOrg = tc.innerText;
                tc = document.getElementById(""" + this.ClientID + @"_num"" + i);
                strNum = tc.innerText;

                if (strAddr.length > 0) strAddr = strAddr + ""; "";
                if (strOrg.length > 0)
                {
                    strAddr = strAddr + strTo + ""@"" + strOrg + ""@"" + strNum;
                }
                else
                {
                    strAddr = strAddr + strTo + ""@"" + strNum;
                }

                cbx.checked = false;
            }
        }

        if (strAddr.length > 0)
        {
            if (to.value.length > 0) to.value = to.value + ""; "";
            to.value = to.value + strAddr;
        }
    }
-->
</script>
";
        }

        private HtmlTableRow AddItemRow(AddressItem ai, int i)
        {
            // The IDs cb, to, org and num carry the row's position on the page, not its index in
            // the whole array, which matches the indices the scripts loop over.
            HtmlTableRow htr = new HtmlTableRow();

            HtmlTableCell htc = new HtmlTableCell();
            HtmlInputCheckBox hicb = new HtmlInputCheckBox();
            hicb.ID = "cb" + i;
            htc.Controls.Add(hicb);
            htr.Cells.Add(htc);

            htc = new HtmlTableCell();
            htc.Attributes["nowrap"] = "";
            htc.InnerText = ai.To;
            htc.ID = "to" + i;
            htr.Cells.Add(htc);

            htc = new HtmlTableCell();
            htc.Attributes["nowrap"] = "";
            htc.InnerText = ai.Organisation;
            htc.ID = "org" + i;
            htr.Cells.Add(htc);

            htc = new HtmlTableCell();
            htc.Attributes["nowrap"] = "";
            htc.InnerText = ai.FaxNumber;
            htc.ID = "num" + i;
            htr.Cells.Add(htc);

            return htr;
        }

        private HtmlTableRow AddEmptyRow()
        {
            // Padding row: its checkbox gets no ID, so the scripts' lookups by cbN never reach it.
            HtmlTableRow htr = new HtmlTableRow();

            HtmlTableCell htc = new HtmlTableCell();
            HtmlInputCheckBox hicb = new HtmlInputCheckBox();
            hicb.Style.Add("visibility", "hidden"); // prevent "empty checkboxes" being sent to OnAdd
            htc.Controls.Add(hicb);
            htc.ColSpan = 4; // 4 cells, makes blank space below headers are same size as headers
            htr.Cells.Add(htc);

            return htr;
        }

        public AddressItem[] Addresses
        {
            get { return aai_; }
            set { aai_ = value; }
        }

        public bool DisplayNavButtons
        {
            get { return fDisplayNavButtons_; }
            set { fDisplayNavButtons_ = value; }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Initialization function.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            this.Load += new System.EventHandler(this.Page_Load);
            ibtnFirst.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnFirst_Click);
            ibtnPrev.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnPrev_Click);
            ibtnNext.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnNext_Click);
            ibtnLast.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnLast_Click);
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

        private void ibtnFirst_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            nStart_ = 0;
            DisplayItems();
        }

        private void ibtnPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Prev and Next start from the index saved in view state, since nStart_ is back at
            // zero on each request. DisplayItems clamps a result that falls past either end.
            nStart_ = (int)this.ViewState[VIEWSTATE_LISTSTART];
            nStart_ -= nItemsPerPage_;
            DisplayItems();
        }

        private void ibtnNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            nStart_ = (int)this.ViewState[VIEWSTATE_LISTSTART];
            nStart_ += nItemsPerPage_;
            DisplayItems();
        }

        private void ibtnLast_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // int.MaxValue makes the clamp in DisplayItems work out the start of the last page.
            nStart_ = int.MaxValue;
            DisplayItems();
        }
    }
}
