/*
 * Prepares the custom quick search dialog by setting its save and cancel buttons, help link and
 * text direction, then reading the repository name from the "r" query parameter. LoadInfo uses
 * that name to fetch the repository's custom quick searches, drops the ones marked IsEveryone and
 * writes the names, data and guids of the rest into three hidden fields. The three lists are built
 * from the same filtered array in the same order, so the item at position i in each list describes
 * the same search.
 */
using System;
using System.Web;
using System.Linq;
using System.Text;

using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Search;

#region Attributes
#endregion

namespace Obnevio.WebAccess.Dialogs
{
	public class CustomizeQuickSearch : DialogPage
    {
        #region ScriptConstants
        public string DefaultSearch = "{%(SearchTerm)}";
        public string DataSeperator = ";MySep#";
        #endregion

		#region Controls
		protected string hDirection;

		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden StartListNames;
        protected System.Web.UI.HtmlControls.HtmlInputHidden StartListData;
		protected System.Web.UI.HtmlControls.HtmlInputHidden StartListGuid;
		#endregion

		#region Data Members
		private string m_repositoryName;
		
		#endregion

		#region DialogPage Members

		protected override void OnLoad(EventArgs e)
		{
			// The value is "right" only when the localized direction is exactly "rtl" and "left"
			// for any other value.
			hDirection = Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";
			OKName = Obnevio.WebAccess.Resources.StringTable.GetString("SAVE_CHANGES");
			OKFunc = "OKClick";
			ShowButtons  = true;
			ShowCancel = true;
			HelpFile	= Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Custom%20Quick%20Searches.htm");

			base.OnLoad(e);
			// This is set before LoadInfo, which fetches the searches by this name.
			RepositoryName = Request.QueryString["r"];

            LoadInfo();
		}
        #endregion
        /// <summary>
		/// used to set and get the repository name
		/// Should be used instead of the class-level member variable
		/// </summary>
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
            // The filter runs once, and the three joins below all reuse its array so their orders
            // stay aligned.
            CustomQuickSearchData[] dataArray = CustomQuickSearch.GetCustomQuickSearchItems(RepositoryName).Where(i => !i.IsEveryone).ToArray();
            // For two searches named A and B this gives "A;B", and with no searches left each
            // field is set to an empty string.
            StartListNames.Value = string.Join(";", dataArray.Select(i => i.Name).ToArray());
            StartListData.Value = string.Join(";", dataArray.Select(i => i.Data).ToArray());
            StartListGuid.Value = string.Join(";", dataArray.Select(i => i.Guid).ToArray());
        }

	}
}
