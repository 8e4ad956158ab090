/*
 * Sets up a dialog for picking users and groups as trustees. It labels the search controls from
 * the string table and reads the repository name and a users-only switch from the query string. It
 * then fills the domain dropdown with directory domains followed by the repository's LDAP sources,
 * preselecting the signed-in user's domain when one matches.
 */
using System;
using Obnevio.WebAccess.Common;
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
    public partial class TrusteePicker : DialogPage
    {
        public string RepositoryName;
        public bool UsersOnly = false;
        protected override void OnLoad(EventArgs e)
        {
            cbIncludeLFUsers.Text = Resources.StringTable.GetString("LF_USERS");
            cbIncludeLFGroups.Text = Resources.StringTable.GetString("LF_GROUPS");
            cbIncludeUsers.Text = Resources.StringTable.GetString("DOMAIN_USERS");
            cbIncludeGroups.Text = Resources.StringTable.GetString("DOMAIN_GROUPS");
            BttnSearch.Text = Resources.StringTable.GetString("SEARCH");


            // The button handler names and visibility flags are assigned before base.OnLoad, so
            // they are already set when the base class load runs.
            OKFunc = "OKClick";
            CloseFunc = "CloseClick";
            CancelFunc = "CancelClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            base.OnLoad(e);


            // This must be set before PopulateDomainDropdown runs, because the LDAP lookup there
            // finds the repository by this name.
            RepositoryName = Request.QueryString["r"];
            trusteePicker.RepositoryName = RepositoryName;

            // Any non-empty value turns the switch on, even "false". The group boxes are only
            // hidden with display:none, and the hidden domain groups box is still checked below
            // when the dropdown has items.
            this.UsersOnly = !string.IsNullOrEmpty(this.Request.QueryString["UsersOnly"]);
            if (this.UsersOnly) {
                this.cbIncludeGroups.Style[HtmlTextWriterStyle.Display] = "none";
                this.cbIncludeLFGroups.Style[HtmlTextWriterStyle.Display] = "none";
            }
            this.PopulateDomainDropdown(DDSearchDomain);

            if (DDSearchDomain.Items.Count > 0)
            {
                cbIncludeUsers.Checked = true;
                cbIncludeGroups.Checked = true;
            }
        }

        protected void PopulateDomainDropdown(DropDownList dd)
        {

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


            try {
                // Only the first label of each domain is compared, ignoring case, so
                // "sales.corp.local" matches "SALES". If several domains match, the last one wins.
                // An exception stops the loop, and the domains already added stay in the list.
                foreach (string domain in ActiveDirectoryQuery.DomainsDataSource()) {
                    dd.Items.Add(domain);
                    string[] parts = domain.ToLower().Split(".".ToCharArray());

                    if (parts[0] == currentDomain.ToLower()) {
                        defaultSelectedIndex = dd.Items.Count - 1;
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase repository = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                foreach (string domain in LFLDAPQuery.LDAPDataSource(repository))
                {
                    // Each LDAP source gets a value prefixed "LDAP:", which sets it apart from the
                    // domain items, whose value equals their text.
                    dd.Items.Add(new ListItem(domain, "LDAP:" + domain));
                }
            }
            catch (Exception)
            {
            }

            if (defaultSelectedIndex>=0)
            dd.SelectedIndex = defaultSelectedIndex;
        }


    }
}
