/*
 * A user control that renders one page of a fax folder as a table, with a checkbox column and
 * paging buttons. The host page supplies three delegates: the message source, the header resource
 * keys and a builder for each item row. They must be set before this control's Load, which builds
 * the table on the first request. MakeTable clamps the start index, fills the page from the end of
 * the list backwards, pads it with blank rows and saves the start in view state, where the paging
 * handlers read it on postback.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Resources;
using ZfLib;
using Brirelix.Common;

namespace Brirelix
{
	public abstract class FolderItems : System.Web.UI.UserControl
	{
		public delegate TableRow	AddRow(Message msg, int i);
		public delegate string[]	GetHeaders();
		public delegate Messages	GetMsgList();

        /// <summary>
        /// View-state key for the start index of the page shown. The nStart field itself is 0 again
        /// on every request.
        /// </summary>
        protected const string VIEWSTATE_LISTSTART = "liststart";
        protected Messages	    zfMsgs = null;
        protected int			nStart = 0;
        /// <summary>
        /// Rows per page. Both the padding of the table and the scan in SelectedItems depend on
        /// this value.
        /// </summary>
        protected int			nItemsPerPage = BrirelixConfiguration.ItemsPerPage;
        protected Table			tbl;		
        protected LinkButton    lbtnRefresh;		
        protected ImageButton   ibtnFirst;		
        protected ImageButton   ibtnPrev;
        protected ImageButton   ibtnNext;
        protected ImageButton   ibtnLast;
        protected Literal       ltlScript;
        protected Label         lblItems;

        protected GetHeaders	fnGetHeaders;  
        protected AddRow	    fnAddItem;   
        protected GetMsgList	fnGetMsgList;   
        protected  ResourceManager rm;
    
        private void Page_Load(object sender, System.EventArgs e)
        {
            rm = ((PageBase)this.Page).ResMan;

            if(!IsPostBack)
            {
				lbtnRefresh.Text = rm.GetString("Refresh");
				ibtnFirst.ToolTip = rm.GetString("FirstPage");
				ibtnPrev.ToolTip = rm.GetString("PrevPage");
				ibtnNext.ToolTip = rm.GetString("NextPage");
				ibtnLast.ToolTip = rm.GetString("LastPage");
				
				MakeTable();
            }
        }
        
        public void MakeTable()
        {   
	
            // A fresh list is fetched on every build, so refresh, paging and deletions all show
            // the current folder.
            zfMsgs = fnGetMsgList();
            
            if(zfMsgs.Count > 0)
            {
                // A start below zero comes from Prev on the first page and is clamped to 0.
                if(nStart < 0)
                {
                    nStart = 0;
                }
                else if(nStart >= zfMsgs.Count)
                {
                    // A start past the end moves to the start of the last page. With 25 items and
                    // 10 per page, int.MaxValue from Last becomes 24, then 2, then 20, so items 21
                    // to 25 are shown.
                    nStart = zfMsgs.Count - 1;
                    nStart /= nItemsPerPage;
                    nStart *= nItemsPerPage;
                }
                int nRows = BuildTable();
                // ListState is filled with the first item, the last item and the total, for
                // example 21, 25 and 25.
                lblItems.Text = string.Format(
					rm.GetString("ListState"),
					nStart + 1,
					nStart + nRows,
					zfMsgs.Count);
                ViewState[VIEWSTATE_LISTSTART] = nStart;
            }
            else
            {
                BuildEmptyTable();
                lblItems.Text = rm.GetString("EmptyList");
                ViewState[VIEWSTATE_LISTSTART] = 0;
            }
        }
        
        private int BuildTable()
        {
            TableRow	tr;
            // The page is full unless fewer items remain: starting at 20 of 25 gives 5 rows.
            int nRows = (nStart + nItemsPerPage <= zfMsgs.Count)? nItemsPerPage :
                zfMsgs.Count - nStart;                   

            int[] rgIndexer = MakeIndexer(nStart, nRows);
			MakeScript(nRows);
            MakeHeader();
            for(int i = 0; i < nRows; i++)
            {           
                tr = fnAddItem(zfMsgs[rgIndexer[i]], i);
                tr.CssClass = "listitem";
				tbl.Rows.Add(tr);
            }      
            // Filler rows make up the rest of the page, so a short page keeps the same number of
            // rows.
            for(int i = nRows; i < nItemsPerPage; i++)
            {
				// Row 0 is taken as the header row, and its cell count is the width the blank cell
				// spans.
				tr = AddEmptyRow(tbl.Rows[0].Cells.Count);
                tbl.Rows.Add(tr);
                tr.Attributes["class"] = "listitem";  
            }
            return nRows;
        }
        
        private int BuildEmptyTable()
        {
            TableRow	tr;
            MakeHeader();
           	for(int i = 0; i < nItemsPerPage; i++)
            {
				tr = AddEmptyRow(tbl.Rows[0].Cells.Count);
                tbl.Rows.Add(tr);
                tr.Attributes["class"] = "listitem";  
            }
            return 0;
        }
        
        private void MakeHeader()
        {
            TableRow tr = new TableRow();
            TableCell tc;
            tc = new TableCell();
            // The header checkbox cbM runs OnSelectAll from MakeScript, and the script reads its
            // state as <ClientID>_cbM.
            HtmlInputCheckBox cbM = new HtmlInputCheckBox();
            cbM.ID = "cbM";
            cbM.Attributes["OnClick"] = "javascript:OnSelectAll()";
            cbM.Attributes["title"] = rm.GetString("SelAllTtp");
            tc.Controls.Add(cbM);
            tr.Cells.Add(tc);
             
            string[] headers = fnGetHeaders();
            for(int i = 0; i < headers.Length; i++)
            {
                tc = new TableCell();
                // Header entries are resource keys and are translated here.
                tc.Text = rm.GetString(headers[i]);
                tr.Cells.Add(tc);
            }
            tr.CssClass = "header";		
			tbl.Rows.Add(tr);
        }

		private TableRow AddEmptyRow(int nCols)
		{
			TableRow tr = new TableRow();
			TableCell tc = new TableCell();
			HtmlInputCheckBox cbM = new HtmlInputCheckBox();
			// The checkbox is hidden but still takes up space, so blank rows are laid out like
			// item rows.
			cbM.Style.Add("visibility", "hidden");
			tc.Controls.Add(cbM);
			tc.Attributes["ColSpan"] = nCols.ToString();
			tr.Cells.Add(tc);
			return tr;
		}
		
		private void MakeScript(int nRows)
		{
			// The script loops over the nRows item checkboxes and copies the header checkbox's
			// state to each one. It finds each checkbox in the form named after Parent.ClientID,
			// as the field <ClientID>_cb<i>; filler rows are outside the loop.
			ltlScript.Text = 
				string.Format("<script language=\"javascript\">\n" +
					"<!--\n" +
					"    function OnSelectAll()\n" +
					"    {{\n" +
					"        for (var i = 0; i < {0}; ++i)\n" +
					"        {{\n" +
					"            var cbox = eval(\"document.{1}.{2}_cb\" + i);\n" +
					"            cbox.checked = document.{1}.{2}_cbM.checked;\n" +
					"        }}\n" +
					"    }}\n" +
					"//-->\n" +
					"</script>\n",
				nRows,
				Parent.ClientID,
				ClientID);						
		}
        
        private int[] MakeIndexer(int nStart, int nRows)
        {
            int[] rgIndex = new int[nRows];
            
            for(int i = 0; i < nRows; i++)
            {
                // Counts back from the end of the list: starting at 20 with 5 rows and 25 items
                // gives indexes 4, 3, 2, 1 and 0.
                rgIndex[i] = zfMsgs.Count - 1 - nStart - i;
            }
            
            return rgIndex;
        }
        
        public ArrayList	SelectedItems
		{
			get
			{
				ArrayList list = new ArrayList();
				for(int i = 0; i < nItemsPerPage; i++)
				{
					// Reads the posted values of cb0 to cbN under this control's UniqueID. An
					// unchecked box posts nothing and is skipped; a checked one gives the Value
					// set by the row builder.
					string sItem = Request.Form[this.UniqueID + "$cb" + i];
					if(sItem != null)
						list.Add(sItem);
				}
                return list;                
			}
        }

        public GetHeaders GetHeadersCallback
        {
            get
            { 
                return fnGetHeaders; 
            }
            set
            { 
                fnGetHeaders = value; 
            } 
        }
  
        public AddRow AddItemCallback
        {
            get
            { 
                return fnAddItem; 
            }
            set
            { 
                fnAddItem = value; 
            } 
        }
        
        public GetMsgList GetMsgListCallback
        {
            get
            { 
                return fnGetMsgList; 
            }
            set
            { 
                fnGetMsgList = value; 
            } 
        }
        
        public int ItemsPerPage
		{
            get
            { 
                return nItemsPerPage; 
            }
            set
            { 
                nItemsPerPage = value; 
            } 
        }
            
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.lbtnRefresh.Click += new System.EventHandler(this.lbtnRefresh_Click);
			this.ibtnFirst.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnFirst_Click);
			this.ibtnPrev.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnPrev_Click);
			this.ibtnNext.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnNext_Click);
			this.ibtnLast.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnLast_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void lbtnRefresh_Click(object sender, System.EventArgs e)
		{
			// Refresh rebuilds the same page from the start saved in view state.
			nStart = (int) ViewState[VIEWSTATE_LISTSTART];
			MakeTable();
		}

		private void ibtnFirst_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			nStart = 0;
			MakeTable();
		}

		private void ibtnPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			nStart = (int) ViewState[VIEWSTATE_LISTSTART];
			nStart -= nItemsPerPage;
			MakeTable();
		}

		private void ibtnNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			nStart = (int) ViewState[VIEWSTATE_LISTSTART];
			nStart += nItemsPerPage;
			MakeTable();
		}

		private void ibtnLast_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// int.MaxValue makes MakeTable move to the last page.
			nStart = int.MaxValue;
			MakeTable();
		}
	}
}
