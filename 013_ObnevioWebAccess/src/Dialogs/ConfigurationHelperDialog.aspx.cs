/*
 * Sets up a helper dialog that asks for a name and password, reading the server, repository, SSL
 * flag and a type from the query string on first load. For type namepassword it also stores a row
 * from param1 and prefills the name from param2; for profileUserPassChange it changes the title
 * and prefills the name. The properties encode these values for output: Row is HTML-encoded,
 * Repository and ServerName become JSON string literals, and UseSSL is reduced to "true" or
 * "false". It returns false for RequiresRepoValidation.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using System.Web;
    using System.Web.Script.Serialization;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using Obnevio.WebAccess.Resources;

    public class ConfigurationHelperDialog : DialogPage
    {
        private string m_row = String.Empty;
        private string m_useSSL = String.Empty;
        private string m_repository = String.Empty;
        private string m_serverName = string.Empty;

        public string type;

        public string Row
        {
            // HTML-encoded on every read; the raw param1 value stays in m_row.
            get { return System.Web.HttpUtility.HtmlEncode(m_row); }
        }

        public string UseSSL
        {
            get
            {
                if (string.IsNullOrEmpty(m_useSSL) || (m_useSSL.ToLower() != "true"))
                {
                    return "false";
                }
                else
                {
                    return "true";
                }
            }
        }

        /// <summary>
        /// JavaScriptSerializer output includes the surrounding double quotes, so a repository
        /// named Docs reads as "Docs" with quotes. A missing r value stored as null reads as the
        /// literal null.
        /// </summary>
        public string Repository
        {
            get
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                return serializer.Serialize(m_repository);
            }
        }

        public string ServerName
        {
            get
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                return serializer.Serialize(m_serverName);
            }
        }

        protected override bool RequiresRepoValidation
        {
            get
            {
                return false;
            }
        }

        // Web controls
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlTable UserInfoTable;
        protected HtmlInputText Name;
        protected HtmlInputPassword Password;
        protected HtmlGenericControl ErrorMessage;

        protected override void OnLoad(EventArgs e)
        {
            this.OKName = StringTable.GetString("OK");
            this.OKFunc = "OKClick";
            this.CancelFunc = "CancelClick";
            this.ShowButtons = true;
            this.ShowCancel = true;

            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                //Populate the server/repo names.
                this.m_serverName = Request.QueryString["s"];
                this.m_repository = Request.QueryString["r"];
                // The SSL value is HTML-encoded when stored, and UseSSL compares it to "true"
                // ignoring case. So ssl=TRUE yields "true", while a missing ssl yields "false".
                this.m_useSSL = HttpUtility.HtmlEncode(Request.QueryString["ssl"]);

                this.type = Request.QueryString["type"];
                // A missing type is null and matches neither branch, leaving only the shared
                // values filled.
                if ("namepassword" == this.type)
                {
                    // store off row number
                    this.m_row = Request.QueryString["param1"];
                    this.Name.Value = Request.QueryString["param2"];
                }
                else if ("profileUserPassChange" == this.type)
                {
                    Title = StringTable.GetString("CONFIGURATION_HELPER_DIALOG_TITLE2");
                    this.Name.Value = Request.QueryString["param2"];
                }
            }
        }
    }
}
