/*
 * Builds the confirmation text for permanently deleting recycle bin entries. The query string
 * chooses between purging everything ("all" equal to 1) and purging a comma-separated list of
 * entry ids. One id gets a message naming the entry, and several get a message with the count. The
 * public properties are plain wrappers over fields, filled after base.OnLoad and read by the page.
 */
using System;
using System.Data;

using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;

using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccessHandlers;

namespace Obnevio.WebAccess.Dialogs
{
    public class RBPurgeAll : Obnevio.WebAccess.DialogPage
    {
        private string m_RepositoryName;
        private bool m_purgeAll = false;
        private string m_entryId;
        private string m_entryName;

        protected HtmlForm form1;
        protected Label lblDeleteMessage;
        
        public string RepositoryName
        {
            get
            {
                return m_RepositoryName;
            }
            set
            {
                m_RepositoryName = value;
            }
        }

        public bool PurgeAll
        {
            get
            {
                return m_purgeAll;
            }
            set
            {
                m_purgeAll = value;
            }
        }

        public string EntryId
        {
            get
            {
                return m_entryId;
            }
            set
            {
                m_entryId = value;
            }
        }

        public string EntryName
        {
            get
            {
                return m_entryName;
            }
            set
            {
                m_entryName = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // set section properties
            OKName = Resources.StringTable.GetString( "YES" );
            CancelName = Resources.StringTable.GetString( "NO" );
            OKFunc = "OKClick";
            ShowButtons = true;
			ShowCancel = true;

            HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Deleting%20Documents%20Folders%20Shortcuts.htm");

            base.OnLoad(e);

            RepositoryName = Request.QueryString["r"];
            // Only the exact value 1 means purge everything; any other integer selects the listed
            // entries, and a missing or non-numeric value makes int.Parse throw.
            PurgeAll = int.Parse(Request.QueryString["all"]) == 1;
            EntryId = Request.QueryString["id"];
            // The name is attribute-encoded here, before it is formatted into the single-entry
            // message below.
            EntryName = HttpUtility.HtmlAttributeEncode(Request.QueryString["name"]);

            if (PurgeAll)
            {
                Page.Title = Resources.StringTable.GetString("PURGE_ALL_ENTRIES_TITLE");
                lblDeleteMessage.Text = Resources.StringTable.GetString("PURGE_ALL_ENTRIES_FROM_RECYCLE_BIN_CONFIRM");                
            }
            else
            {
                string[] entryIds = null;
                if(!String.IsNullOrEmpty(EntryId))
                {
                    // For example "12,15,20" splits into three ids and selects the multiple-entry
                    // text with count 3, while "12" gives one id and the single-entry text; empty
                    // pieces are kept, so "12," counts as two.
                    entryIds = EntryId.Split(",".ToCharArray());
                }
                if(entryIds.Length == 1)
                {
                    Page.Title = Resources.StringTable.GetString("PURGE_ALL_ENTRIES_TITLE_ONE");
                    lblDeleteMessage.Text = String.Format(Resources.StringTable.GetString("PERMANENTLY_DELETE_SINGLE_ENTRY_CONFIRM_FORMATTER"), EntryName);
                }
                else
                {
                    Page.Title = Resources.StringTable.GetString("PURGE_ALL_ENTRIES_TITLE_TWO");
                    lblDeleteMessage.Text = String.Format(Resources.StringTable.GetString("PERMANENTLY_DELETE_MULTIPLE_ENTRY_CONFIRM_FORMATTER"), entryIds.Length);            
                }
            }

            
        }
    }
}
