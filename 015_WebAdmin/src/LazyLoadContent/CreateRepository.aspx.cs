/*
 * Code-behind for the repository-creation content loaded on demand. It applies the user's language
 * on load and gives the markup a file-name suffix for arrow images when the profile language is
 * Arabic.
 */
using System;
using System.Web;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin.LazyLoadContent
{
    public class CreateRepository : AdminPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl dblist;
        /// <summary>
        /// Returns "_ar" when the profile language begins with "ar" in any case, such as "ar-SA" or
        /// "AR", and "" otherwise, such as for "en-US". The profile must hold a non-null language.
        /// </summary>
        public string ArrowSuffix
        {
            get
            {
                string lang = new SessionCache(Context.Session).GetProfileHelper().Language;
                if (lang.ToLower().IndexOf("ar") == 0)
                {
                    return "_ar";
                }
                else
                {
                    return "";
                }
            }
        }

        #region Page
        protected void Page_Load(object sender, System.EventArgs e)
        {
            SetLanguage();
        }
        #endregion
    }
}
