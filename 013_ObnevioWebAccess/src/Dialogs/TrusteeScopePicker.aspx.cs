/*
 * Builds a dialog for adding an access-control entry on one repository entry. It picks the text
 * direction, labels the search controls and reads the repository name and entry ID from the query
 * string. It fills the domain dropdown the same way the trustee picker does. It then tells the
 * scope picker what kind of entry it is working on, so the scope choices fit that kind. Finally it
 * names the OK button "Add" and points help at the access-control topic before the base load runs.
 */
using System;
using Obnevio.WebAccess.Common;
using System.Configuration;
using System.Data;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class TrusteeScopePicker : DialogPage
    {
        public string RepositoryName;
        public int EntryID;
        protected string hDirection;
        protected override void OnLoad(EventArgs e)
        {
            // hDirection is "right" only when the string table's "_DIRECTION" value is exactly
            // "rtl"; every other value gives "left".
            if (Resources.StringTable.GetString("_DIRECTION") == "rtl")
                hDirection = "right";
            else
                hDirection = "left";
            
            cbIncludeLFUsers.Text = Resources.StringTable.GetString("LF_USERS");
            cbIncludeLFGroups.Text = Resources.StringTable.GetString("LF_GROUPS");
            cbIncludeUsers.Text = Resources.StringTable.GetString("DOMAIN_USERS");
            cbIncludeGroups.Text = Resources.StringTable.GetString("DOMAIN_GROUPS");
            BttnSearch.Text = Resources.StringTable.GetString("SEARCH");

            RepositoryName = Request.QueryString["r"];
            // int.Parse throws when "i" is missing or not a number, so the dialog cannot load
            // without a valid entry ID.
            EntryID = int.Parse(Request.QueryString["i"]);

            trusteePicker.RepositoryName = RepositoryName;  

            this.PopulateDomainDropdown(DDSearchDomain);

            if (DDSearchDomain.Items.Count > 0)
            {
                cbIncludeUsers.Checked = true;
                cbIncludeGroups.Checked = true;
            }


            // This runs after RepositoryName and EntryID are set, because SetEntryType looks up
            // the entry through both of them.
            this.SetEntryType();


            OKName = Resources.StringTable.GetString("ADD");
            OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            this.HelpFile = Common.Configuration.GetHelpUrl("#Create%20Access%20Control.htm");
            base.OnLoad(e);
        }

        /// <summary>
        /// Looks the entry up through the session's connection manager and maps its type to the
        /// scope picker's type name. An entry type not listed in the switch leaves
        /// scopePicker.EntryType at whatever value it already had.
        /// </summary>
        private void SetEntryType()
        {

            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFSO91Lib.LFDatabase repository = cm.GetRepositoryByName(this.RepositoryName);
            LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)repository.GetEntryByID(Convert.ToInt32(this.EntryID));
            LFSO91Lib.Entry_Type t = entry.EntryType;

            switch (t)
            {
                case LFSO91Lib.Entry_Type.eDocument:
                    scopePicker.EntryType = "DOCUMENT";
                    break;
                case LFSO91Lib.Entry_Type.eShortcut:
                    scopePicker.EntryType = "SHORTCUT";
                    break;
                case LFSO91Lib.Entry_Type.eFolder:
                    scopePicker.EntryType = "FOLDER";
                    break;
                case LFSO91Lib.Entry_Type.eSeries:
                    scopePicker.EntryType = "SERIES";
                    break;

            }

        }
        protected void PopulateDomainDropdown(DropDownList dd)
        {

            // The domain is taken from the text before the first backslash of the request's login
            // name. If that is empty, it falls back to the process's Windows identity, and any
            // failure leaves it empty so that no domain matches.
            string currentDomain = string.Empty;
            try
            {
                System.Security.Principal.IIdentity id = this.Page.User.Identity;
                string[] parts = id.Name.Split("\\".ToCharArray());
                if (parts.Length > 0)
                {
                    currentDomain = parts[0];
                }
                if (string.IsNullOrEmpty(currentDomain))
                {
                    id = WindowsIdentity.GetCurrent();
                    parts = id.Name.Split("\\".ToCharArray());
                    if (parts.Length > 0)
                    {
                        currentDomain = parts[0];
                    }
                }
            }
            catch (Exception)
            {
                currentDomain = string.Empty;
            }

            int defaultSelectedIndex = -1;
            dd.Items.Clear();


            try
            {
                // Each domain's first dot-separated label is compared with the current domain,
                // ignoring case. The last match sets the default index. An exception ends the loop
                // but keeps the items already added.
                foreach (string domain in ActiveDirectoryQuery.DomainsDataSource())
                {
                    dd.Items.Add(domain);
                    string[] parts = domain.ToLower().Split(".".ToCharArray());

                    if (parts[0] == currentDomain.ToLower())
                    {
                        defaultSelectedIndex = dd.Items.Count - 1;
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // LDAP sources are appended after the domains, with values prefixed "LDAP:". They
                // never change the default selection, and errors are ignored.
                Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase repository = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                foreach (string domain in LFLDAPQuery.LDAPDataSource(repository))
                {
                    dd.Items.Add(new ListItem(domain, "LDAP:" + domain));
                }
            }
            catch (Exception)
            {
            }

            // The selection changes only when some domain matched.
            if (defaultSelectedIndex >= 0)
                dd.SelectedIndex = defaultSelectedIndex;
        }

    }
}
