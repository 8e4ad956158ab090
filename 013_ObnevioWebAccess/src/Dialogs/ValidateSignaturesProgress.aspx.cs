/*
 * Progress dialog for signature validation. OnLoad sets the localized header and status labels and
 * the dialog button options, with the buttons hidden. It then reads the repository name from r and
 * a comma-separated list of document IDs from i into Documents.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Text;
using System.Collections.Generic;
using LFSO91Lib;
using System.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public class ValidateSignaturesProgress : DialogPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.Label HeaderLbl;

        protected ProgressBar progressBar;

        protected System.Web.UI.WebControls.Label StatusLbl;
        protected System.Web.UI.WebControls.Label StatusMessage;

        private string m_repositoryName;
        /// <summary>
        /// Document IDs parsed from the i query value, in the order given, with duplicates kept.
        /// </summary>
        private int[] m_docs;

        public string RepositoryName
        {
            get { return m_repositoryName; }
            set { m_repositoryName = value; }
        }

        public int[] Documents
        {
            get { return m_docs; }
            set { m_docs = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            HeaderLbl.Text = StringTable.GetString("VALIDATING_SIGS") + " ";
            StatusLbl.Text = StringTable.GetString("STATUS_PROMPT");

            OKName = StringTable.GetString("OK");
            OKFunc = "OKClick";
            CloseFunc = "CloseClick";
            ShowButtons = false;
            ShowCancel = false;
            base.OnLoad(e);

            JavaScriptSerializer json = new JavaScriptSerializer();
            RepositoryName = Request.QueryString["r"];

            List<int> docs = new List<int>();
            // Each comma-separated piece must be an integer: "4,17,9" gives 4, 17 and 9. An empty
            // piece from "4,,9" or a trailing comma makes int.Parse throw, and a missing i throws
            // on Split.
            foreach(string id in Request.QueryString["i"].Split(",".ToCharArray()))
            {
                docs.Add(int.Parse(id));
            }

            m_docs = docs.ToArray();

            //Get the connection and server object
            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);
            LFDatabase db = cm.GetRepositoryByName(RepositoryName, false);
        }
    }
}
