/*
 * Master page that prepares each admin page: it resolves the user's language, sets page and thread
 * cultures, pushes locale and time zone into the session's connection state, and fills in shared
 * layout such as the title script, text direction and version labels. Language comes from two
 * places: PageLanguage is read from and saved to the session profile on every access, while
 * FinalLanguage is resolved once per instance from the request plus PageLanguage and is echoed to
 * a UserLang cookie. NLSuffix narrows FinalLanguage to one of a fixed set of localization bundle
 * names. Culture and time zone setup run only on the first, non-postback load, while script name,
 * layout and version labels are set on every load.
 */
using System;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;


namespace WebAdmin
{
    public partial class Site : System.Web.UI.MasterPage, IMaster
    {
        protected string JS_SUFFIX = ".js";

        public string JsSuffix
        {
            get
            {
                return JS_SUFFIX;
            }

        }
     
        /// <summary>
        /// Null means FinalLanguage has not been resolved yet for this master page instance; once
        /// set, it is reused until the setter replaces it.
        /// </summary>
        private String m_finalLanguage = null;
        /// <summary>
        /// Assigned on every load in Page_Load from the concrete type of the content page.
        /// </summary>
        protected string SCRIPTNAME;
        /// <summary>
        /// Defaults to true; Page_Load sets a long response expiry for requests carrying a ver
        /// value only while this is true.
        /// </summary>
        protected bool m_CachePage = true;
        
        /// <summary>
        /// The getter resolves the language on first read and writes the UserLang cookie at that
        /// moment; the setter overrides the cached value and rewrites the cookie.
        /// </summary>
        public string FinalLanguage
        {
            get
            {
                if (m_finalLanguage == null)
                {
                    // Reading PageLanguage here loads the session profile, so the first read of
                    // FinalLanguage depends on the profile already having a language.
                    m_finalLanguage = QuickRetrievalBase.getUserLanguages(Request, this.PageLanguage);
                    HttpCookie c = new HttpCookie("UserLang", m_finalLanguage);
                    HttpContext.Current.Response.SetCookie(c);
                }
                return m_finalLanguage;
            }
            set
            {
                m_finalLanguage = value;
                HttpCookie c = new HttpCookie("UserLang", m_finalLanguage);
                HttpContext.Current.Response.SetCookie(c);
            }
        }

        /// <summary>
        /// Returns the most specific supported bundle name for FinalLanguage. The candidates are
        /// the full tag, then each dash-separated part, then root, and the first one found in nls
        /// wins. Matching is case-sensitive against the lowercase list. Example: "fr-ca" gives
        /// ["fr-ca","fr","ca","root"] and returns "fr-ca"; "de-at" gives ["de-at","de","at","root"]
        /// and returns "de"; "sv" gives ["sv","root"] and returns "root".
        /// </summary>
        public string NLSuffix
        {
            get
            {
                string[] nls = {"root", "ar",
                                        "ar-jo",
                                        "ar-kw",
                                        "ar-sa",
                                        "ca",
                                        "cs",
                                        "da",
                                        "de",
                                        "de-de",
                                        "el",
                                        "en",
                                        "en-gb",
                                        "en-us",
                                        "es",
                                        "es-es",
                                        "es-mx",
                                        "fi",
                                        "fi-fi",
                                        "fr",
                                        "fr-fr",
                                        "fr-ca",
                                        "it",
                                        "it-it",
                                        "ja",
                                        "ja-jp",
                                        "ko",
                                        "ko-kr",
                                        "pl",
                                        "pt",
                                        "pt-br",
                                        "pt-pt",
                                        "tr", "vi",
                                        "zh",
                                        "zh-cn",
                                        "zh-hk",
                                        "zh-tw"};

                string selected = FinalLanguage;
                var splits = selected.Split(new[] { '-' }).ToList();

                // A tag with no dash already gives a one-element list holding the whole tag, so
                // the full tag is only inserted in front when a split actually happened.
                if (splits.Count > 1)
                {
                    splits.Insert(0, selected);
                }

                // Appending root means the loop always finds a match, because nls contains "root".
                splits.Add("root");

                foreach (var lang in splits)
                {
                    if (nls.Contains(lang))
                    {
                        return lang;
                    }
                }

                return "root";
            }
        }

        /// <summary>
        /// The getter builds a SessionCache over the current session on each call and lowercases
        /// the profile language. The setter stores the value in the profile and saves it
        /// immediately.
        /// </summary>
        public string PageLanguage
        {
            get
            {
                return new WebAdmin.QuickRetrieval.SessionCache(Context.Session).GetProfileHelper().Language.ToLower();
            }
            set
            {
                var helper = new WebAdmin.QuickRetrieval.SessionCache(Context.Session).GetProfileHelper();
                helper.Language = value;
                helper.Save();
            }
        }

        /// <summary>
        /// Raw profile value. Page_Load strips an optional prefix separated by a colon before using
        /// it.
        /// </summary>
        public string PageTimeZone
        {
            get
            {
                return new WebAdmin.QuickRetrieval.SessionCache(Context.Session).GetProfileHelper().TimeZone;
            }
        }

        public string UseHijri
        {
            get
            {
                return new WebAdmin.QuickRetrieval.SessionCache(Context.Session).GetProfileHelper().UseHijri;
            }
        }

        public TType ToolbarType
        {
            get
            {
                return new WebAdmin.QuickRetrieval.SessionCache(Context.Session).GetProfileHelper().ToolbarType;
            }
        }

        protected string StyleSheet
        {
            get
            {
                return WebAdminResources.Properties.NoLocalizationResources.STR_ADDITIONAL_STYLESHEET;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Culture, locale and time zone are applied only on the initial GET. Postbacks skip
            // this block.
            if (!IsPostBack)
            {
                // The default is detected from the request and written through the PageLanguage
                // setter, so it is saved to the profile and later requests skip this step.
                if (String.IsNullOrEmpty(this.PageLanguage))
                {
                    PageLanguage = new LanguageHelper().FindDefaultLanguage(Request);
                }

                this.Page.UICulture = this.PageLanguage;
                this.Page.Culture = this.FinalLanguage;
                // The UI culture may be a neutral culture such as "fr". The formatting culture
                // goes through CreateSpecificCulture, which maps a neutral name to a specific
                // culture because number and date formatting need one.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(this.PageLanguage);
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(this.FinalLanguage);

                ConnectionCache.ChangeCurrentLocale(this.Context.Session, this.FinalLanguage);
                string timeZone = this.PageTimeZone;
                // Example: "A:B" has its colon at position 1, so the value becomes "B". A value
                // with no colon, or with the colon at position 0, is passed on unchanged.
                int pos = timeZone.IndexOf(":");
                if (pos > 0)
                {
                    //the first value is the database time zone
                    timeZone = PageTimeZone.Substring(pos + 1);
                }
                // Hijri dates are enabled only when the profile value is exactly "1".
                ConnectionCache.ChangeCurrentTimeZone(this.Context.Session, timeZone, this.UseHijri == "1");
            }

            // The first matching type wins, so if one of these page types derives from another,
            // the earlier check takes precedence.
            if (Page is QuickFieldsAgentPage)
            {
                SCRIPTNAME = "QuickFieldsAgent9.1";
            }
            else if (Page is DistributeProcessPage)
            {
                SCRIPTNAME = "DistributedProcess9.1";
            }
            else if (Page is WebAdmin.AdminPage)
            {
                SCRIPTNAME = "WebAdmin9.1";
            }
            else
            {
                SCRIPTNAME = "Home9.1";
            }

            this.Controls.Add(new JSStrings());

            //add cache to image 8.0 sp1
            if (Request["ver"] != null && m_CachePage)
            {
                // Response.Expires is in minutes, so 60 * 24 * 365 = 525600 minutes, which is one
                // year.
                Response.Expires = 60 * 24 * 365;
            }

            // The label's ClientID is embedded so the script can find the rendered element. The
            // title is cut through cutoffstr with a limit of 60, and the full text goes into the
            // title attribute. It is inserted as a text node, so it is not parsed as HTML.
            Page.ClientScript.RegisterClientScriptBlock(typeof(Site), "setPageTitle", @"function setPageTitle(title) {
                var titleNode = document.getElementById('" + PageTitleLbl.ClientID + @"');
                var text = cutoffstr(title,60);
                titleNode.innerHTML = '';
                titleNode.appendChild(document.createTextNode(text));
                titleNode.setAttribute('title',title);
            }", true);

            // Replace substitutes every occurrence of "dir" in the existing class attribute with
            // the direction, and the dir attribute is set to match.
            if (String.Equals(WebAdminResources.Properties.NoLocalizationResources.STR_LAYOUT_DIRECTION, "rtl"))
            {
                WebAdminBody.Attributes["class"] = WebAdminBody.Attributes["class"].Replace("dir", "rtl");
                WebAdminBody.Attributes["dir"] = "rtl";
            }
            else
            {
                WebAdminBody.Attributes["class"] = WebAdminBody.Attributes["class"].Replace("dir", "ltr");
                WebAdminBody.Attributes["dir"] = "ltr";
            }

            // The content page must derive from AdminPageBase; otherwise this cast throws
            // InvalidCastException.
            WAVersion.InnerText = ((AdminPageBase)Page).GetWAVersion();
            RAVersion.InnerText = ((AdminPageBase)Page).GetRepositoryAccessVersion();
        }



        /// <summary>
        /// Appends a stylesheet link element with the given href to the page header.
        /// </summary>
        private void AddStyleSheetLink(string styleSheet)
        {
            HtmlGenericControl htmlLink = new HtmlGenericControl("LINK");
            htmlLink.Attributes.Add("rel", "stylesheet");
            htmlLink.Attributes.Add("type", "text/css");
            htmlLink.Attributes.Add("href", styleSheet);
            Page.Header.Controls.Add(htmlLink);
        }

        public string PageTitle
        {
            get
            {
                return (PageTitleLbl.Text);
            }
            set
            {
                PageTitleLbl.Text = value;
            }
        }

        public string PageTitleID
        {
            get
            {
                return ("");
            }
        }

        /// <summary>
        /// The expiry check reads this during the master's Page_Load. Page Load fires before the
        /// master's Load, so a content page can still turn caching off in its own Load.
        /// </summary>
        public bool CachePage
        {
            get
            {
                return m_CachePage;
            }
            set
            {
                m_CachePage = value;
            }
        }

    }

}
