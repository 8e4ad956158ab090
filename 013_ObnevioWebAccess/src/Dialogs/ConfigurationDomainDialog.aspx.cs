/*
 * Sets up the Windows login domain dialog with OK and Cancel buttons and a localized prompt, and
 * prefills the domain input from the "domain" query parameter.
 */
using System;
using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

#region Attributes
#endregion

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Summary description for ConfigurationDomainDialog.
	/// </summary>
	public class ConfigurationDomainDialog : DialogPage
	{
		#region Controls
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl SelectDomainLabel;
		protected System.Web.UI.HtmlControls.HtmlTable UserInfoTable;
		protected System.Web.UI.HtmlControls.HtmlInputText DomainInput;
		#endregion

		#region DialogPage
		protected override void OnLoad(EventArgs e)
		{
			OKName = Resources.StringTable.GetString("OK");
			OKFunc = "OKClick";
            ShowButtons = true;
			ShowCancel = true;
			base.OnLoad(e);
            
			string response = Request.QueryString["domain"];
			// A missing or empty parameter leaves the input with whatever value the page markup
			// gives it.
			if (!string.IsNullOrEmpty(response))
            {
				DomainInput.Value = response;
            }
            
			// The prompt text is assigned after base.OnLoad, so it is set whatever the base dialog
			// does to the label.
			SelectDomainLabel.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("SPECIFY_WINDOWS_LOGIN_DOMAIN");
		}

		#endregion
	}
}
