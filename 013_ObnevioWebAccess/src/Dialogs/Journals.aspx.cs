/*
 * Sets up a close-only dialog with a help link, calls the base load, and then reads the repository
 * name and the document id from the query string.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Displays a document's journals.
	/// </summary>
	public partial  class Journals : Obnevio.WebAccess.DialogPage
	{
		protected string RepositoryName;
		protected int DocID;

		protected override void OnLoad(EventArgs e)
		{
			// Load page resources
			
			OKName = StringTable.GetString("CLOSE");
			
			ShowButtons = true;
			ShowCancel = false;
			HelpFile = Configuration.GetHelpUrl("#Journals.htm");
			
			base.OnLoad(e);

			RepositoryName = Request.QueryString["r"];
			// If "i" is missing or is not an integer, Int32.Parse throws and the page load fails.
			DocID = Int32.Parse(Request.QueryString["i"]);
		}
	}
}
