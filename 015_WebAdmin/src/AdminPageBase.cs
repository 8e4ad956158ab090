namespace WebAdmin
{
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Web.Script.Serialization;
    using System.Web.UI;
    using WebAdmin.QuickRetrieval;

    /// <summary>
    /// Base Admin Page, used by all the WebAdmin pages.
    /// </summary>
    public class AdminPageBase : Page
    {
        /// <summary>
        /// Cached culture name for this page instance; null means not yet worked out, so the getter
        /// computes it once per request.
        /// </summary>
        private string m_finalLanguage = null;

        /// <summary>
        /// Gets admin master page instance
        /// </summary>
        protected IMaster MasterPage
        {
            get
            {
                return this.Master as IMaster;
            }
        }

        /// <summary>
        /// Gets or sets page language
        /// </summary>
        public string PageLanguage
        {
            get
            {
                // The language lives in the session profile, not on the page, so it applies to
                // every page of the session.
                SessionCache sessionCache = new SessionCache(this.Context.Session);
                ProfileHelper helper = sessionCache.GetProfileHelper();
                return helper.Language;
            }

            set
            {
                SessionCache sessionCache = new SessionCache(this.Context.Session);
                ProfileHelper helper = sessionCache.GetProfileHelper();
                helper.Language = value;
                // Saving persists the choice in the profile.
                helper.Save();
            }
        }

        /// <summary>
        /// Gets or set page culture, the first user defined language if it's supported,
        /// otherwise set back to {{PageLanguage}}.
        /// </summary>
        public string FinalLanguage
        {
            get
            {
                // Worked out once. Setting the property beforehand skips the browser check
                // entirely.
                if (this.m_finalLanguage == null)
                {
                    try
                    {
                        // Only the first Accept-Language entry counts. For example, "de" gives the
                        // specific culture "de-DE", stored as "de-de". A missing header or a name
                        // CreateSpecificCulture rejects ends in the catch, which falls back to
                        // PageLanguage.
                        if (Request.UserLanguages.Length > 0)
                        {
                            string userValueType = Request.UserLanguages[0];
                            this.m_finalLanguage = CultureInfo.CreateSpecificCulture(userValueType).Name.ToLower();
                        }
                        else
                        {
                            this.m_finalLanguage = this.PageLanguage.ToLower();
                        }
                    }
                    catch (Exception)
                    {
                        this.m_finalLanguage = this.PageLanguage.ToLower();
                    }
                }

                return this.m_finalLanguage;
            }

            set
            {
                this.m_finalLanguage = value;
            }
        }

        /// <summary>
        /// This method set culture and UICulture for the page.
        /// The culture is set to the page language in the request header, or
        /// the page language if request language is null or not supported.
        /// The UICulture is set to the session language. If the session substitute
        /// language is null, use the user language as the substitute language.
        /// </summary>
        public void SetLanguage()
        {
            // Ensure PageLanguage is valid
            if (string.IsNullOrEmpty(this.PageLanguage))
            {
                // Must run before the culture assignments below, since an empty name cannot build
                // a UI culture.
                this.PageLanguage = new LanguageHelper().FindDefaultLanguage(this.Request);
            }

            // UI culture, which picks the resource strings, follows the profile language. Culture,
            // which sets date and number formatting, follows the browser's first language.
            this.Page.UICulture = this.PageLanguage;
            this.Page.Culture = this.FinalLanguage;

            // page language
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(this.PageLanguage);

            // culture
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(this.FinalLanguage);

            // Keeps the repository connections' locale in step with the formatting culture chosen
            // above.
            ConnectionCache.ChangeCurrentLocale(this.Context.Session, this.FinalLanguage);
        }

        /// <summary>
        /// Get WebAdmin version
        /// </summary>
        /// <returns>WebAdmin version</returns>
        public string GetWAVersion()
        {
            string cacheKey = "WAVersion";
            // Stored in the application cache under a fixed key, so all sessions share one value
            // and it is read once per application lifetime.
            string version = this.Context.Cache[cacheKey] as string;

            if (version == null)
            {
                // Get the version attribute from this assembly
                object[] customAttributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false);
                System.Reflection.AssemblyName curAssemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                string versionStr = "";
                // With no file-version attribute, the assembly version stands in.
                if ((customAttributes == null) || (customAttributes.Length == 0))
                {
                    // Use the simple name attrib, which returns the version number
                    versionStr = curAssemblyName.Version.ToString();
                }
                else
                {
                    // AssemblyFileVersion returns the file version, which is a much better choice.
                    versionStr = ((System.Reflection.AssemblyFileVersionAttribute)customAttributes[0]).Version;
                }

                version = versionStr;

                this.Context.Cache.Insert(cacheKey, version);
            }

            return version;
        }

        /// <summary>
        /// Get RepositoryAccess version
        /// </summary>
        /// <returns>RepositoryAccess version</returns>
        public string GetRepositoryAccessVersion()
        {
            string cacheKey = "RAVersion";
            string version = this.Context.Cache[cacheKey] as string;

            // Same lookup as GetWAVersion, but on the RepositoryAccess assembly and under its own
            // cache key.
            if (version == null)
            {
                // Get the version attribute from this assembly
                object[] customAttributes = System.Reflection.Assembly.GetAssembly(typeof(Obnevio.RepositoryAccess.Account))
                    .GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false);
                System.Reflection.AssemblyName curAssemblyName = System.Reflection.Assembly.GetAssembly(typeof(Obnevio.RepositoryAccess.Account))
                    .GetName();
                string versionStr = "";
                if ((customAttributes == null) || (customAttributes.Length == 0))
                {
                    // Use the simple name attrib, which returns the version number
                    versionStr = curAssemblyName.Version.ToString();
                }
                else
                {
                    // AssemblyFileVersion returns the file version, which is a much better choice.
                    versionStr = ((System.Reflection.AssemblyFileVersionAttribute)customAttributes[0]).Version;
                }

                version = versionStr;
                this.Context.Cache.Insert(cacheKey, version);
            }

            return version;
        }

        /// <summary>
        /// Set WebAdmin server context
        /// </summary>
        private void SetContext()
        {
            JavaScriptSerializer javascriptSerializer = new JavaScriptSerializer();
            // Creates top.context, which the derived pages' scripts then fill in with set_ calls.
            // "en-us" is used when the master page does not implement IMaster.
            string context = string.Format("top.context = new WebAdminContext('{0}','{1}');", this.GetWAVersion(), this.MasterPage == null ? "en-us" : this.MasterPage.PageLanguage);
            // Off Windows (Mono) there is no Windows logon identity: its request throws NotImplementedException.
            string logonName = Environment.OSVersion.Platform == PlatformID.Win32NT ? System.Web.HttpContext.Current.Request.LogonUserIdentity.Name : null;
            if (!string.IsNullOrEmpty(logonName))
            {
                // The serializer emits a quoted, escaped JavaScript string, so the account name
                // cannot break the script.
                context += string.Format("top.context.set_LogonSiteName({0});", javascriptSerializer.Serialize(logonName));
            }

            // This key differs from the derived pages' "Context" key, so both scripts are emitted.
            this.Page.ClientScript.RegisterStartupScript(typeof(AdminPage), "AdminPageBase", context, true);
        }

        /// <summary>
        /// Overriden event handler. Calls the base method, calls SetLanguage() on first load,
        /// then sets the client context.
        /// </summary>
        /// <param name="e">
        /// Empty EventArgs
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Language is resolved only on the first request of a page, not on postbacks.
            if (!this.IsPostBack)
            {
                this.SetLanguage();
            }

            // Runs on every request, postbacks included.
            this.SetContext();
        }
    }
}
