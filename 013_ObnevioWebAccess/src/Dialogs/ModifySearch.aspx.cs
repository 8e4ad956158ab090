/*
 * Lists the user's own saved searches for editing. OnLoad sets a localized text direction and the
 * Save Changes button, reads the repository name from the "r" query value, and then LoadInfo
 * writes into the StartList hidden field the names of the saved searches that are not of the
 * global type, joined by ';'.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccessHandlers;
using Obnevio.WebAccess.Resources;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.Search;
using System.Web.UI;


namespace Obnevio.WebAccess.Dialogs
{
   public class ModifySearch : DialogPage
   {
      protected string hDirection;
      private string m_repositoryName;
      protected HtmlForm form1;
      protected HtmlInputHidden StartList;


      #region Event Handlers

      protected override void OnLoad(EventArgs e)
      {
         // Becomes "right" when the string table reports right-to-left text, and "left" otherwise.
         hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

         OKName = StringTable.GetString("SAVE_CHANGES");
         OKFunc = "OKClick";

         ShowButtons = true;
         ShowCancel = true;

         base.OnLoad(e);

         RepositoryName = Request.QueryString["r"];

         LoadInfo();
      }
      #endregion Event Handlers

      public string RepositoryName
      {
         get { return m_repositoryName; }
         set { m_repositoryName = value; }
      }

      /// <summary>
      /// Fetches the saved searches for the repository and appends each non-global name to
      /// StartList, putting ';' before every name except the first. Searches "A", global "G" and
      /// "B" give "A;B".
      /// </summary>
      private void LoadInfo()
      {

            SearchService searchService = new SearchService();
            SavedSearchItem[] searches = searchService.GetSavedSearches(m_repositoryName);

            for (int i = 0; i < searches.Length; i++)
            {
            if (!searches[i].IsGlobalType)
            {
               if (this.StartList.Value != "") this.StartList.Value += ";";
               this.StartList.Value += searches[i].Name;
            }
            }
      }
   }
}
