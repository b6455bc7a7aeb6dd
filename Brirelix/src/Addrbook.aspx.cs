/*
 * Shows a popup page that searches the user's contacts and passes the matches to an AddressTable
 * control for paged display. On the first request Page_Load sets the captions and gives the table
 * an empty result set. The page's Load event fires before that of its child controls, so the
 * table's own Load then draws that empty list. A Find click runs the COM contact search with the
 * configured server, the user's alias and the search text. Each Contact element of the returned
 * XML becomes an AddressItem, and the array goes to the table. Page_PreRender gives the table an
 * empty array if it still has none.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.UI;

using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Xml;
using System.Xml.XPath;

using System.Resources;

using Brirelix.Common;
using Brirelix.SystemFramework;

using ZfMSXFramework;

namespace Brirelix
{
    /// <summary>
    /// Address book page.
    /// </summary>
    public class Addrbook : Brirelix.PageBase
    {
        protected System.Web.UI.WebControls.Label lblFind;
        protected System.Web.UI.WebControls.LinkButton lbtnFind;
        protected System.Web.UI.WebControls.Label lblLook;
        protected System.Web.UI.HtmlControls.HtmlGenericControl title;
        protected Brirelix.AddressTable atSearch;
        protected System.Web.UI.HtmlControls.HtmlForm frmAddrbook;
        protected System.Web.UI.HtmlControls.HtmlInputText txtSearch;

        private void Page_Load(object sender, System.EventArgs e)
        {
            fPopup = true;
            base.Page_Load(sender, e);

            // Set on every request because the control is created anew each time, and DisplayItems
            // hides the status label and paging buttons when this is false.
            atSearch.DisplayNavButtons = true;

            if (IsPostBack) return;

            title.InnerText = rm.GetString("AddrbookTtl");
            lblFind.Text = rm.GetString("FindContct");
            lblLook.Text = rm.GetString("LookFor");
            lbtnFind.Text = rm.GetString("FindBtn");

            // An empty array rather than null, because on the first request the table's Load
            // handler runs after this and DisplayItems reads Addresses.Length.
            atSearch.Addresses = new AddressItem[0];
        }

        private void Page_PreRender(object sender, System.EventArgs e)
        {
            // Null here means the table's Load found no array in session and no Find click
            // supplied one during this postback, so an empty list is drawn instead.
            if (atSearch.Addresses == null)
            {
                atSearch.Addresses = new AddressItem[0];
                atSearch.DisplayItems();
            }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Initialization function.
        /// </summary>
        override protected void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            this.Load += new System.EventHandler(this.Page_Load);
            lbtnFind.Click += new System.EventHandler(lbtnFind_Click);
            base.OnInit(e);
            this.PreRender +=new EventHandler(Page_PreRender);
        }
        
        private void InitializeComponent()
        {
        }
        #endregion

        private void lbtnFind_Click(object sender, System.EventArgs e)
        {
            // Search returns XML text whose root element's children are read below as Contact
            // elements with a BusFax child and optional Name and Company children.
            IEqContacts c = new CContactsClass();
            XmlDocument xd = new XmlDocument();

            try
            {
                string strAlias = Utilities.GetExchangeAlias(this.zfUserSession, this.User.Identity.Name);
                xd.LoadXml(c.Search(BrirelixConfiguration.ExchServer, strAlias, txtSearch.Value));
            }
            catch (System.Runtime.InteropServices.COMException cx)
            {
                // A COM failure is logged with the user name, and the table is redrawn with an
                // empty list.
                ApplicationLog.WriteWarning("Exception during CDO addressbook search. User: " + this.User.Identity.Name);
                ApplicationLog.WriteTrace(ApplicationLog.FormatException(cx, ""));
                atSearch.Addresses = new AddressItem[0];
                atSearch.DisplayItems();
                return;
            }

            ArrayList ali = new ArrayList();
            foreach (XmlNode xn in xd.DocumentElement)
            {
                // Child nodes other than Contact are skipped. A contact with only a company is
                // listed with the company as its display name, and one with neither is logged and
                // dropped.
                if (xn.LocalName == "Contact")
                {
                    string strFax = xn.SelectSingleNode("BusFax").InnerText;
                    XmlNode xnName, xnCompany;
                    xnName = xn.SelectSingleNode("Name");
                    xnCompany = xn.SelectSingleNode("Company");
                    if (xnName != null && xnCompany != null)
                    {
                        ali.Add(new AddressItem(xnName.InnerText, xnCompany.InnerText, strFax));
                    }
                    else if (xnName != null && xnCompany == null)
                    {
                        ali.Add(new AddressItem(xnName.InnerText, strFax));
                    }
                    else if (xnName == null && xnCompany != null)
                    {
                        ali.Add(new AddressItem(xnCompany.InnerText, strFax));
                    }
                    else
                    {
                        ApplicationLog.WriteTrace("Invalid contact returned by ZfMSXFramework::Search()");
                    }
                }
            }

            // ToArray with the element type yields the typed AddressItem[] the table expects; an
            // empty result makes the table show its empty-search text.
            atSearch.Addresses = (AddressItem[])ali.ToArray(typeof(AddressItem));
            atSearch.DisplayItems();
        }
    }
}
