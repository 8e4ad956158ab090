/*
 * Lists the user's non-global saved searches for one repository and lets the user rename or remove
 * one of them. OnLoad sets the repository from the db query value and checks the connection. It
 * fills the list only on the first request. Each click handler validates the selection, calls
 * SavedSearches, rebuilds the list and asks the footer to reload its saved searches. Any failure,
 * including the localized messages the handlers throw themselves, is shown in the ErrorMessage
 * element.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
    public class EditSavedSearches : WebAccessPage
    {
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlSelect SavedSearchList;
        protected HtmlInputText NewNameInput;
        protected Button RenameButton;
        protected Button RemoveButton;
        protected Footer Footer;

        /// <summary>
        /// Shows errors raised by the footer in the same element the page's own catch blocks use.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Cleared on every load so a message from an earlier postback does not linger.
            ErrorMessage.InnerText = "";
            ErrorMessage.Visible = false;
            this.Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            RenameButton.Text = StringTable.GetString("RENAME");
            RemoveButton.Text = StringTable.GetString("REMOVE_SEARCH");

            try
            {
                RepositoryName = Request["db"];
                ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx");

                // On postbacks the select keeps its items from view state, so the posted selection
                // is still there for the click handlers.
                if(!this.Page.IsPostBack)
                {
                    LoadSearches();
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void LoadSearches()
        {
            SavedSearchList.Items.Clear();

            SavedSearchItem[] searches = SavedSearches.GetSavedSearches(RepositoryName, true);
            foreach(SavedSearchItem search in searches)
            {
                if(!search.IsGlobalType)
                {
                    // The text is the URL-decoded name. The value is "L" for a lite search or "F"
                    // otherwise, followed by that name. For example, a lite search stored as
                    // "My%20Docs" gives the text "My Docs" and the value "LMy Docs".
                    SavedSearchList.Items.Add(new ListItem(Server.UrlDecode(search.Name), (search.IsLiteType ? "L" : "F") + Server.UrlDecode(search.Name)));
                }
            }

            if (SavedSearchList.Items.Count == 0)
            {
                SavedSearchList.Style["width"] = "16em";
            }
        }

        protected void RemoveButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The thrown message falls through to the catch below, like any other error.
                if(SavedSearchList.SelectedIndex < 0)
                {
                    throw new Exception(StringTable.GetString("SELECT_SEARCH_TO_REMOVE"));
                }

                string val = SavedSearchList.Value;
                // val[0] is the type letter and the rest is the decoded name, which is URL-encoded
                // again before removal.
                SavedSearches.RemoveSearch(RepositoryName, Server.UrlEncode(val.Substring(1)), val[0].ToString());
                
                LoadSearches();
                this.Footer.LoadSavedSearches();
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void RenameButton_Click(object sender, EventArgs e)
        {
            try
            {
                if(SavedSearchList.SelectedIndex < 0)
                {
                    throw new Exception(StringTable.GetString("SELECT_SEARCH_TO_RENAME"));
                }

                if(string.IsNullOrEmpty(NewNameInput.Value))
                {
                    throw new Exception(StringTable.GetString("ENTER_A_NAME"));
                }

                // Compares against the item text, which is the decoded name, so renaming to the
                // name of any listed search is rejected.
                if(SavedSearchList.Items.FindByText(NewNameInput.Value) != null)
                {
                    throw new Exception(StringTable.GetString("NAME_ALREADY_EXISTS"));
                }

                string val = SavedSearchList.Value;
                // The old name goes in decoded, exactly as it follows the prefix.
                SavedSearches.RenameSearch(RepositoryName, val.Substring(1), val[0].ToString(), NewNameInput.Value);
                
                LoadSearches();
                this.Footer.LoadSavedSearches();
                // Cleared only after a successful rename, so after an error the typed name stays
                // for correction.
                NewNameInput.Value = "";
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                else
                {
                    // With nothing stored, for example when the request has no db value, the
                    // getter uses the logged-in repository. If that name is empty or its session
                    // is not logged in, it uses the default repository, and it caches the result.
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    string name = cm.GetLoggedInRepositoryName();
                    if (string.IsNullOrEmpty(name) || !ConnectionManager.IsLoggedIn(name, Session))
                    {
                        name = cm.GetDefaultRepositoryName();
                    }
                    this.ViewState["RepositoryName"] = name;
                    return name;
                }
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }
    }
}
