/*
 * Sets up the save-search dialog, with options to save a new search or replace an existing one. It
 * fetches the repository's saved searches and writes the names of the non-global ones into a
 * hidden field as a semicolon-separated list. RepositoryName is set before LoadInfo runs, because
 * LoadInfo reads the backing field.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public class SaveSearch : Obnevio.WebAccess.DialogPage
    {
        private string m_repositoryName;

        protected HtmlForm form1;
        protected RadioButton newitem;
        protected RadioButton replaceitem;
        protected HtmlInputHidden StartList;

        protected override void OnLoad(EventArgs e)
        {
            //set text properties
            newitem.Text = Resources.StringTable.GetString( "SAVE_AS_A_NEW_SEARCH" );
            replaceitem.Text = Resources.StringTable.GetString("REPLACE_AS_EXISTING_SEARCH");

            OKName = Resources.StringTable.GetString("OK");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;

            // This assignment must stay ahead of LoadInfo, which reads m_repositoryName.
            RepositoryName = Request.QueryString["r"];

            LoadInfo();

            HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Saving%20a%20Search.htm");

            base.OnLoad(e);
        }

        public string RepositoryName
        {
            get
            {
                return m_repositoryName;
            }
            set
            {
                m_repositoryName = value;
            }
        }


        private void LoadInfo()
        {
            //Getting List of Server HandlerSearch Items
            Obnevio.WebAccessHandlers.SearchService ss = new Obnevio.WebAccessHandlers.SearchService();
            Obnevio.WebAccess.Common.Search.SavedSearchItem[] searchlist = null;
            
            searchlist = ss.GetSavedSearches(m_repositoryName);
            
            for (int i = 0; i < searchlist.Length ; i++)
            {
                // Searches whose IsGlobalType is true are skipped, so only the non-global ones are
                // listed.
                if (!(searchlist[i].IsGlobalType))
                {
                    // A separator is added only once the field already holds text, so searches "A"
                    // and "B" yield "A;B" with no leading or trailing semicolon.
                    if (StartList.Value != "")
                        StartList.Value = StartList.Value + ";";
                    StartList.Value = StartList.Value + searchlist[i].Name;
                }
            }
        }
    }
}
