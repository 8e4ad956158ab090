/*
 * Shows an import status dialog with a header, a status prompt and a progress bar. ShowButtons and
 * ShowCancel are set to false, and the OK label and handler are set up before the base load runs.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
	public class ImportStatusPage : DialogPage
	{
		
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label HeaderLbl;
		protected ProgressBar progressBar;
		protected System.Web.UI.WebControls.Label StatusLbl;
		protected System.Web.UI.WebControls.Label StatusMessage;
		
		protected override void OnLoad(EventArgs e)
		{
			StatusLbl.Text= StringTable.GetString("STATUS_PROMPT");
			HeaderLbl.Text = StringTable.GetString("IMPORT");
			OKName = StringTable.GetString("OK");
			OKFunc = "OKClick";
			ShowButtons = false;
			ShowCancel=false;
			base.OnLoad(e);
		}
	}
}
