/*
 * Sets up the import dialog. It configures the "Start import" button and the help topic, then
 * reads the repository name from "db" after the base load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class UploadFiles : DialogPage
    {
        protected string RepositoryName { get; private set; }
        protected string RepositoryNameJS
        {
            get
            {
                // The name is serialized as a JSON string and its surrounding quotes are stripped.
                // This leaves escaped text that can sit inside a script string literal: a"b
                // becomes a\"b.
                var js = new JavaScriptSerializer().Serialize(RepositoryName);
                return js.Substring(1, js.Length - 2);
            }
        }

        protected override void OnLoad(EventArgs e) 
        {
            OKName = StringTable.GetString("START_IMPORT");
            OKFunc = "OKClick";
            CloseFunc = "CancelClick";
            CancelFunc = "CancelClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            HelpFile = Configuration.GetHelpUrl("#Create%20Documents%20by%20Importing.htm");
            base.OnLoad(e);

            RepositoryName = Request.QueryString["db"];
        }
    }

}
