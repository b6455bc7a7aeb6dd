/*
 * Shows a popup page where the user uploads files to attach to a message and removes them from a
 * list. Each handler gets the current AttachedFiles collection from AttachedFiles.GetFromCache,
 * changes it if needed and redraws the list box from it. As a result the list box order follows
 * the collection order. An empty collection leaves the list box disabled.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Web;
using System.Web.SessionState;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;

using Brirelix.Common;

namespace Brirelix
{
    /// <summary>
    /// File attachment page.
    /// </summary>
    public class Attach : Brirelix.PageBase
    {
        protected System.Web.UI.WebControls.ListBox lbxFiles;
        protected System.Web.UI.WebControls.Label lblFindFile;
        protected System.Web.UI.WebControls.Label lblAtt2Msg;
        protected System.Web.UI.WebControls.LinkButton lbtnAttach;
        protected System.Web.UI.WebControls.LinkButton lbtnRemove;

        protected System.Web.UI.WebControls.Literal ltlClose;
        protected System.Web.UI.WebControls.Literal ltlInstruct;

        protected System.Web.UI.HtmlControls.HtmlGenericControl title;
        protected System.Web.UI.HtmlControls.HtmlInputFile flUpload;

        private void Page_Load(object sender, System.EventArgs e)
        {
            fPopup = true;
            base.Page_Load(sender, e);

            if (IsPostBack) return;

            title.InnerText = rm.GetString("AttachTtl");
            lblFindFile.Text = rm.GetString("FindFile");
            lblAtt2Msg.Text = rm.GetString("Att2Msg");
            lbtnAttach.Text = rm.GetString("AttachBtn");
            lbtnRemove.Text = rm.GetString("RemoveBtn");
            ltlClose.Text = rm.GetString("CloseBtn");
            ltlInstruct.Text = rm.GetString("FileInstruct");

            DisplayAttachedFiles(AttachedFiles.GetFromCache(this));
        }

        protected void DisplayAttachedFiles()
        {
            // In the shown code this is called only after the list box has been cleared, so it
            // just disables the box.
            lbxFiles.Enabled = false;
        }

        protected void DisplayAttachedFiles(AttachedFiles af)
        {
            // The list box is refilled from the collection each time, so an entry's list box index
            // equals its index in af, which lbtnRemove_Click relies on.
            lbxFiles.Items.Clear();

            if (af.Count > 0)
            {
                // Set back to true here because an earlier empty display disabled the box, and a
                // control's Enabled setting is kept in view state across postbacks.
                lbxFiles.Enabled = true;

                foreach (AttachedFile file in af)
                {
                    lbxFiles.Items.Add(file.DisplayName);
                }
            }
            else
            {
                DisplayAttachedFiles();
            }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Initialization function.
        /// </summary>
        override protected void OnInit(System.EventArgs e)
        {
            InitializeComponent();

            lbtnAttach.Click += new System.EventHandler(this.lbtnAttach_Click);
            lbtnRemove.Click += new System.EventHandler(this.lbtnRemove_Click);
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
        
        private void lbtnAttach_Click(object sender, System.EventArgs e)
        {
            HttpPostedFile hpf = flUpload.PostedFile;
            // A missing upload or a zero-length file adds nothing, but the list is still redrawn
            // to show the current attachments.
            if (hpf != null && hpf.ContentLength > 0)
            {
                AttachedFiles af = AttachedFiles.GetFromCache(this);

                af.Add(new AttachedFile(flUpload.PostedFile));

                DisplayAttachedFiles(af);
            }
            else
            {
                DisplayAttachedFiles(AttachedFiles.GetFromCache(this));
            }
        }

        private void lbtnRemove_Click(object sender, System.EventArgs e)
        {
            AttachedFiles af = AttachedFiles.GetFromCache(this);

            // Items are removed from the last index down so that removing index i does not shift
            // the lower indices still to be checked. With items 0 to 2 and items 0 and 2 selected,
            // 2 is removed first, then 0, leaving the original item 1.
            for (int i = (lbxFiles.Items.Count-1); i >= 0; --i)
            {
                if (lbxFiles.Items[i].Selected)
                {
                    af.RemoveAt(i);
                }
            }

            DisplayAttachedFiles(af);
        }
    }
}
