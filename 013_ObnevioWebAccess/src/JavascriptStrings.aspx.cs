/*
 * Sends this page's output as JavaScript after applying the language from the "_LastLanguage"
 * cookie to the session and the current thread, so the output can follow that language.
 */
using System;
using System.Web;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess
{
    public partial class JavascriptStrings : WebAccessPage
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
             
            HttpCookie langCookie = Request.Cookies["_LastLanguage"];

            // Runs after base.OnLoad, so the culture changes only once the base page has loaded.
            SetLangFromCookie(langCookie);

            Response.ContentType = "application/javascript";

        }

        private void SetLangFromCookie(HttpCookie langCookie)
        {
            if (langCookie != null)
            {
                string langFromCookie = langCookie.Value;

                if (!string.IsNullOrEmpty(langFromCookie))
                {
                    License license = License.GetLicense();

                    // Only a licensed language is stored. A missing, empty or unlicensed cookie
                    // value leaves the session keys and thread culture unchanged.
                    if (license.HasLanguage(langFromCookie))
                    {
                        Session["_LastLanguage"] = langFromCookie;

                        // set the language for the current session
                        Session["SessionLanguage"] = langFromCookie;

                        // Any error from SetThreadCulture is swallowed, but the two session keys
                        // set above still remain.
                        try
                        {
                            Global.SetThreadCulture(langFromCookie);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }


        }


    }
}
