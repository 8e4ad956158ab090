/*
 * Fills a list box with each distinct certificate subject from the repository's certificate store,
 * sorted, after setting the dialog's buttons and handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class CertificateSubjectPicker : DialogPage
    {
        public string RepositoryName;
        protected override void OnLoad(EventArgs e)
        {
            OKFunc = "OKClick";
            CloseFunc = "CloseClick";
            CancelFunc = "CancelClick";
            ShowButtons = true;
            ShowCancel = true;
            base.OnLoad(e);

            RepositoryName = Request.QueryString["r"];
            // RepositoryName must be set first because the list lookup opens the repository by
            // that name.
            PopulateListDropDown(CertificateListBox);
        }

        protected void PopulateListDropDown(ListBox dd)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);
            ILFCertificateStore certStore = db.CertificateStore;
            ILFCollection certCol = certStore.GetAllCertificatesInStore();
            List<string> subjList = new List<string>();
            foreach (ILFX509Certificate cert in certCol)
            {
                string subject = cert.Subject;
                // Contains compares ordinally and case-sensitively, so subjects differing only in
                // case each appear.
                if (!subjList.Contains(subject))
                {
                    subjList.Add(subject);
                }
            }

            // Sorting uses the default string comparer, which follows the current culture; each
            // item uses the subject as both text and value.
            subjList.Sort();
            foreach (string subject in subjList)
            {
                dd.Items.Add(new ListItem(subject, subject));
            }
        }
    }
}
