/*
 * Shows and saves a per-repository count kept under "[WEBACCESSMEMORY]MemorySize", and clears the
 * numbered MemFolder and MemDocument entries. OnLoad sets the repository and checks the connection
 * on every request. It fills the input from the user settings only on the first request. Save
 * checks the typed number against MAX_MEMORY_SIZE before writing it, and Clear walks the numbered
 * keys. Both handlers fetch the settings afresh from the session's ConnectionManager and then have
 * the footer reload its quick entries.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
    public class MemorySettings : WebAccessPage
    {
        /// <summary>
        /// Upper bound for SaveChangesButton_Click, which also rejects zero and negatives, so valid
        /// sizes run from 1 to 25.
        /// </summary>
        const int MAX_MEMORY_SIZE = 25;

        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlInputText MemorySizeInput;
        protected Button SaveChangesButton;
        protected Button ClearButton;
        protected Footer Footer;

        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ErrorMessage.InnerText = "";
            ErrorMessage.Visible = false;
            this.Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            ClearButton.Text = StringTable.GetString("CLEAR_BOOKMARKS");
            SaveChangesButton.Text = StringTable.GetString("SAVE_CHANGES");

            RepositoryName = Request["db"];
            ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx");

            if (!IsPostBack)
            {
                try
                {
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    Common.UserSettings.UserSettings settings = cm.GetUserSettings(cm.GetRepositoryByName(RepositoryName));

                    string memorySize = settings["[WEBACCESSMEMORY]MemorySize"];
                    // TryParse leaves 0 on failure, and any non-positive value is shown as 15. For
                    // example, a stored "abc" parses to 0 and the input shows 15.
                    int intMemorySize = 0;
                    if (!string.IsNullOrEmpty(memorySize))
                    {
                        int.TryParse(memorySize, out intMemorySize);
                    }
                    if(intMemorySize<=0)
                    {
                        intMemorySize = 15;
                    }
                    MemorySizeInput.Value = intMemorySize.ToString();
                }
                catch (Exception ex)
                {
                    ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                    ErrorMessage.Visible = true;
                }
            }
        }

        protected void SaveChangesButton_Click(object sender, EventArgs e)
        {
            try
            {
                string memorySize = MemorySizeInput.Value;
                int intMemorySize = 0;
                if (!string.IsNullOrEmpty(memorySize))
                {
                    int.TryParse(memorySize, out intMemorySize);
                }

                // Non-numeric input parses to 0, so "x" and "30" both throw the localized message
                // formatted with 25, and nothing is saved. An input of "10" is stored as "10".
                if(intMemorySize <= 0 || intMemorySize > MAX_MEMORY_SIZE)
                {
                    throw new Exception(string.Format(StringTable.GetString("MEMORY_SIZE_ERROR_FORMATTER"), MAX_MEMORY_SIZE)); 
                }

                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                Common.UserSettings.UserSettings settings = cm.GetUserSettings(cm.GetRepositoryByName(RepositoryName));

                settings["[WEBACCESSMEMORY]MemorySize"] = intMemorySize.ToString();
                settings.Update();
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
            // Runs after the try/catch, so the footer reloads even when validation or saving
            // failed.
            this.Footer.LoadQuickEntries();
        }

        protected void ClearButton_Click(object sender, EventArgs e)
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
            Common.UserSettings.UserSettings settings = cm.GetUserSettings(cm.GetRepositoryByName(RepositoryName));
            
            //clear memory folders
            int count = 1;
            bool done = false;
            // Set before both loops; the single Update call comes after both loops have nulled
            // their keys.
            settings.WaitToUpdate = true;
            while (!done)
            {
                string currMem = settings["[WEBACCESSMEMORY]MemFolder" + count.ToString()];
                if (string.IsNullOrEmpty(currMem))
                {
                    done = true;
                }
                else
                {
                    settings["[WEBACCESSMEMORY]MemFolder" + count.ToString()] = null;
                }
                count++;
            }

            //clear memory documents
            count = 1;
            done = false;
            while (!done)
            {
                string currMem = settings["[WEBACCESSMEMORY]MemDocument" + count.ToString()];
                if (string.IsNullOrEmpty(currMem))
                {
                    done = true;
                }
                else
                {
                    settings["[WEBACCESSMEMORY]MemDocument" + count.ToString()] = null;
                }
                count++;
            }
            settings.Update();
            // Lets the footer's quick entries reflect the cleared keys.
            this.Footer.LoadQuickEntries();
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
                    // Used only when view state holds nothing for this page. It tries the
                    // logged-in repository, falls back to the default one when that name is empty
                    // or not logged in, and caches the result.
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
