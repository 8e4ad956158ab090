/*
 * Settings page that calls SetLanguage on each load and then fills the LanguageSel drop-down with
 * one entry per installed language.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebAdmin.LazyLoadContent
{
    public class WebAdminSetting : AdminPageBase
    {
        protected ToolbarDisplay ToolbarDisplayCtrl;
        protected TimeZone TimeZoneCtrl;
        protected HtmlSelect LanguageSel;
        protected HelpDisplay HelpDisplayCtrl;

        protected void Page_Load(object sender, EventArgs e)
        {
            SetLanguage();
            // Each load builds a new helper, so the installed-language list is read from the
            // registry again on every request.
            LanguageHelper m_Helper = new LanguageHelper();
            m_Helper.PopulateLanguageDropDown(Request, LanguageSel);
        }
    }
}
