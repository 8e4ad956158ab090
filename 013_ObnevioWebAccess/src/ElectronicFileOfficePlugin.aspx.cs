/*
 * Reads the entry id, repository name and checkout flag from the query string and copies the
 * session's request verification token into the form. It then opens the entry and exposes its
 * electronic file extension to the page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccess
{
  public class ElectronicFileOfficePlugin : WebAccessPage
  {
    protected HtmlForm form1;
    protected HiddenField __RequestVerificationToken;

		protected string id { get; set; }
		protected string repoName { get; set; }
		protected string checkOut { get; set; }
    protected string extension { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			id = id = Request.QueryString["id"];
			repoName = Request.QueryString["db"];
			checkOut = Request.QueryString["co"];

			WebAccessSession wa = WebAccessSession.GetSessionObject();

      //Set RequestVerificationToken
      __RequestVerificationToken.Value = wa.RequestVerificationToken;

			// int.Parse throws when the id query value is missing or not a number, and the cast
			// assumes the opened entry is a document.
			LFDocument doc = (LFDocument)wa.OpenEntries.GetEntry(repoName, int.Parse(id), OpenOption.Default, ShortcutOption.Semantic);
      var electFile = doc.ElectFile;
      extension = electFile.Extension;
		}
    protected string JS_SUFFIX = ".js";

  }
}
