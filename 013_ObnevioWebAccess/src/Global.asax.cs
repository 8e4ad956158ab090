using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.IO.Compression;
using System.Configuration;
using System.Diagnostics;
using System.Web;
using System.Web.Security;
using LFSO91Lib;
using System.Security.Cryptography;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.Imaging;
using Obnevio.WebAccess.Common.Imaging;
using Obnevio.WebAccess.Common.Scanning;
using DocusignIntegration;
using DocumentProcessor91;
using Brettle.Web.NeatUpload;
using Configuration = Obnevio.WebAccess.Common.Configuration;

/// @file         Global.asax.cs
/// @brief        This file provides all of the global handlers for the current ASP.NET application. Application-level
/// events such as the application starting and ending, as well as session events such as a new user signing on and
/// signing off can be handled here.
/// @date         2014-01-28

namespace Obnevio.WebAccess
{
    /// <summary>
    /// This is the class defines all of the global handlers for the current ASP.NET application.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        /// @property        g_docExporter
        /// @brief           This object is created when the application starts.
        /// @details         It is held in memory throughout the lifetime of the application, and is destroyed
        /// when the application ends.
        private DocumentProcessor91.DocumentExporter g_docExporter;
        
        /// @property        ApplicationInstanceGuid
        /// @brief           This is a GUID is used to make sure that old control objects that existed 
        /// before the application was restarted, are invalidated and refreshed. The creation of the GUID is used
        /// as a way to determine if the web app is new. 
        public static string ApplicationInstanceGuid;

        /// @property        WebAccessVersionString
        /// @brief           The file version of WebAccess which is used to make sure we erase installer temp files
        /// properly.
        public static string WebAccessVersionString;

        static bool s_redirect = true;

        //Dummy key variable, only used for obfuscation
        public static string DummyString = "YTAH5JAV8SE0RQGS0WYE2QWEI5DO87N6HQ65WMOB3E9GPE1920QKLZJIZCKUDI62";

        /// <summary>
        /// Matches on the two-letter language prefix only, so "de-CH" counts as installed when
        /// "de-DE" is listed. The prefix must begin the installed entry, not merely appear in it.
        /// </summary>
        static bool HasInstalledLangauge(string[] langs, string test)
        {
            // Assumes test is not null; a null culture string throws here.
            if (test.Length > 2)
            {
                test = test.Substring(0, 2);
            }

            foreach (string lang in langs)
            {
                if (lang.IndexOf(test, 0, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the thread culture based on the specified language identifier.
        /// </summary>
        /// <param name="cultureString">The specified language identifier.</param>
        public static void SetThreadCulture(string cultureString)
        {
            // Order of preference: the requested culture if licensed and installed, else the first
            // installed language if licensed, else the license's own default.
            License license = License.GetLicense();

            string[] installedLangauges= Configuration.GetConfiguration().InstalledLanguages;
            bool isLicensedLanguage = license.HasLanguage(cultureString);
            bool isInstalledLanguage = HasInstalledLangauge(installedLangauges, cultureString);

            if (isLicensedLanguage && isInstalledLanguage)
            {
                // zh-CHS and zh-CHT are neutral cultures that CreateSpecificCulture cannot turn
                // into a specific one, so they are mapped to zh-CN and zh-HK by hand.
                if (cultureString.Equals("zh-CHS", StringComparison.CurrentCultureIgnoreCase))
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("zh-CN");
                }
                else if (cultureString.Equals("zh-CHT", StringComparison.CurrentCultureIgnoreCase))
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("zh-HK");
                }
                else
                {
                    try
                    {
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(cultureString);
                    }
                    catch (Exception)
                    {
                        // When the full tag is rejected, retry with its two-letter prefix, for
                        // example "xx-YY" becomes "xx". A tag of two letters or fewer that fails
                        // leaves the thread culture unchanged.
                        if (cultureString.Length > 2)
                        {
                            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(cultureString.Substring(0, 2));
                        }
                    }
                }
            }
            else
            {
                // Only the first installed language is tried as a fallback. Later entries are
                // never considered, even when the first one is unlicensed.
                bool hasInstalledDefaultLanguages = installedLangauges.Length >= 1;

                string defaultLanguage;
                if (hasInstalledDefaultLanguages 
                    && license.HasLanguage(installedLangauges[0]))
                {
                    defaultLanguage = installedLangauges[0];

                    if (defaultLanguage.Equals("zh-CHS", StringComparison.CurrentCultureIgnoreCase))
                    {
                        defaultLanguage = "zh-CN";
                    }
                    else if (defaultLanguage.Equals("zh-CHT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        defaultLanguage = "zh-HK";
                    }

                    try
                    {
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(defaultLanguage);
                    }
                    catch (Exception)
                    {
                        if (defaultLanguage.Length > 2)
                        {
                            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(defaultLanguage.Substring(0, 2));
                        }
                    }
                }
                else
                {
                    // just use the default obnevio language in the license object
                    // when there is nothing in the web.config or when the languages are bogus
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(license.FindDefaultLanguage(null));
                }
            }

            // Formatting culture always follows the UI culture, so dates and numbers match the
            // chosen interface language.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
        }

        /// @property        s_officePluginVersion
        /// @brief           The version of the WebOfficePlugin that is newly available in the WebAccess folder.
        /// If this value does not match the currently loaded version in the WebAccess client, the user is prompted
        /// to upgrade their WebOfficePlugin.
        public static string s_officePluginVersion = string.Empty;

        /// @fn             AvailableOfficePluginVersion(HttpServerUtility server)
        /// @brief          Gets the version of the WebOfficePlugin that is newly available in the WebAccess folder.
        /// @param[in]      server The HttpServerUtility object of the current request.
        /// @return         The version of the WebOfficePlugin that is newly available in the WebAccess folder.
        public static string AvailableOfficePluginVersion(HttpServerUtility server)
        {
            // Caches the first non-empty read. If the file is missing or unreadable, it is read
            // again on every call until it succeeds.
            if (String.IsNullOrEmpty(s_officePluginVersion))
            {
                string versionTxtFilePath = @"OfficePlugin\WebOfficeBuildNum91.txt";

                // With no server to resolve the path, the cached value (possibly empty) is
                // returned.
                if (server == null)
                {
                    return s_officePluginVersion;
                }

                string filePath = server.MapPath(versionTxtFilePath);

                try
                {
                    if (File.Exists(filePath))
                    {
                        s_officePluginVersion = File.ReadAllText(filePath).Trim();
                    }
                }
                catch (Exception)
                {
                    // Do nothing
                }
            }

            return s_officePluginVersion;
        }
        
        /// @fn                protected void Application_Start(object sender, EventArgs e)
        /// @brief             Raised when the application is run.
        /// @details           Because the application may run for an indefinite amount of time, and has the 
        /// potential to be accessed by multiple users, some initialization needs to be done. For example, the
        /// DocumentExporter object is created at application start and never destroyed until the application
        /// is shutdown.

        
        protected void Application_Start(Object sender, EventArgs e)
        {
            try
            {
                // Keys are stored in the machine store, not the user profile, since the app pool
                // identity may have no loaded profile. Failure to set this is ignored.
                RSACryptoServiceProvider.UseMachineKeyStore = true;
                DSACryptoServiceProvider.UseMachineKeyStore = true;
            }
            catch (Exception)
            {
            }

            //Handle copying new Digital Signature installers if they exist
            CopyDigSigResources();

            // Upload and PDF import temp files share this directory, and it is emptied below on
            // every start, so nothing in it survives a restart.
            String s = Configuration.GetTempDirectoryPath();

            // Set the temporary directory to character local
            // This is the safest place to be, so all requests should go here.
            UploadManager.setSaveDirectory(s);
            PdfImporterManager.Instance.TempPath = s;

            // Set cache directory for metadata cache (defaults to character-local for backward compatibility)
            // This will be logged in logger.log when Logger is created (on first exception log)
            MetadataSerializer.MetadataCacheDir = Configuration.GetCacheDirectoryPath();

            // Runs after the directories are assigned and before any request can write to them.
            DeleteDirectoryContents(s);
            g_docExporter = new DocumentExporterClass();

            try
            {
                // Constructed only to load the imaging and COM types at startup. Failures are
                // ignored so startup continues.
                LfiWriteableBitmap dummyBitmap = new LfiWriteableBitmap(new byte[] { });
            }
            catch
            {
                
            }

            try
            {
                LFApplication dummyObj = new LFApplicationClass();
            }
            catch
            {
            }

            //reset the application instance guid
            ApplicationInstanceGuid = Guid.NewGuid().ToString();

            // determine whether or not to disable the redirect of HTTP request to HTTPS/WebAccess
            try
            {
                // Redirect stays on unless the setting is exactly "Off", in any case. A missing
                // key leaves it on.
                s_redirect = !String.Equals(ConfigurationManager.AppSettings["Redirect"], "Off", StringComparison.InvariantCultureIgnoreCase);
            }
            catch
            {
            }

            // Set the global OfficePluginVersion property
            Global.AvailableOfficePluginVersion(this.Server);

            WebAccessVersion();

            // PDF Embedded Pages Eligibility checker integration
            PepIntegration.Initialize();

            IConfiguration config = Configuration.GetConfiguration();
            DocuSignSettings docuSignSettings = config.DocuSignSettings;

            // Cloned so later changes to the configuration array do not alter the extensions list.
            DocumentData.ValidExtensions = (string[]) config.DocuSignConversionSettings.SupportedExtensions.Clone();

            // Get the DocuSignAPI password
            string docuSignPassword = docuSignSettings.Password;
            // Each DocuSign secret is decrypted only when its matching Encrypted flag is yes, true
            // or 1; otherwise it is used as stored.
            bool isPasswordEncrypted = StringUtil.IsYesTrueOrOne(docuSignSettings.PasswordEncrypted);
            string apiPassword = isPasswordEncrypted ? StringUtil.DecryptPassword(docuSignPassword) : docuSignPassword;

            // Get the DocuSignAPI account Id
            string docuSignApiAccountId = docuSignSettings.APIAccountId;
            bool isAccountIdEncrypted = StringUtil.IsYesTrueOrOne(docuSignSettings.APIAccountIdEncrypted);
            string apiAccountId = isAccountIdEncrypted ? StringUtil.DecryptPassword(docuSignApiAccountId) : docuSignApiAccountId;

            // An empty URL tells the proxy to use its default production endpoint.
            string customProductionApiUrl = docuSignSettings.UseCustomAPIUrl ? docuSignSettings.APIUrl : "";

            DSProxy.SetAPICredentials(docuSignSettings.APIUserEmail, apiPassword, docuSignSettings.IntegratorsKey, customProductionApiUrl, apiAccountId);

            LIGSIntegrationSettings ligsIntegrationSettings = config.LIGSIntegrationSettings;
            if (ligsIntegrationSettings.Enabled)
            {
                string secret = ligsIntegrationSettings.SharedSecret;
                // The shared secret is applied only when the integration is enabled and a secret
                // is set.
                if (!String.IsNullOrEmpty(secret))
                {
                    IGSAccessDelegation.AccessDelegation.SetKeyFromProtectedString(secret);
                }
            }
        }

        static void WebAccessVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Uses the file version of the deployed assembly, not its assembly version.
            WebAccessVersionString = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
        }

        /// @fn                protected void Application_End(Object sender, EventArgs e)
        /// @brief             Raised when the application ends.

        protected void Application_End(Object sender, EventArgs e)
        {
        }

        public override void Dispose()
        {
            // Runs once per HttpApplication instance, and there are many instances per app domain.
            ScanningCacheManager.ClearRsaProvider(this.Application);
            base.Dispose();
        }

        /// @fn                private bool AllowGZIP(string path)
        /// @brief             gets whether the path should be compressed or not
        /// @details                   
        /// @return            true if the path is a path the client app using, false otherwise

        private string[] GZIP_EXCEPTIONS = new string[] { "tiledata", "thumbnail", "imagedisplay", "getexportfile", "electronicfile", "imageviewtile", "exportaction", "efilestream", "printablelistings", "signaturereportcsv", "rmfileplan", "createstamppreview", "signatureimage", "signoimage", "downloadxmlsettings" };
        
        /// <summary>
        /// Only .aspx and .asmx paths are compressed, minus any path containing an exception name;
        /// those pages stream binary or file output. Extension checks are case-sensitive, exception
        /// checks are not.
        /// </summary>
        private bool AllowGZIP(string path)
        {
            
            bool allowGzip = false;
            if (path.IndexOf(".aspx") != -1)
            {
                allowGzip = true;

                // don't apply GZIP for certain pages.
                for (int i = 0; i < GZIP_EXCEPTIONS.Length; i++)
                {
                    if (path.IndexOf(GZIP_EXCEPTIONS[i], StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        allowGzip = false;
                        break;
                    }
                }
            }
            else if (path.IndexOf(".asmx") != -1)
            {
                allowGzip = true;
            }

            return allowGzip;
        }

        /// @fn        public void Application_EndRequest(object sender, EventArgs e)
        /// @brief     Raised when the application has processed an HTTP request. Adds the compression header
        /// and marks the authentication and session cookies as secure on secure connections.

        public void Application_EndRequest(Object sender, EventArgs e)
        {
            // Another handler can ask for a 401 by setting this item; it overrides the status at
            // the end of the request.
            if(this.Context.Items["Send401"] != null)
            {
                this.Response.StatusCode = 401;
                this.Response.StatusDescription = "Unauthorized";
            }

            HttpContext context = HttpContext.Current;
            string path = context.Request.Path;
            
            // only allow gzip for aspx files
            if (AllowGZIP(path))
            {
                try
                {
                    HttpApplication app = (HttpApplication)sender;
                    string acceptEncoding = app.Request.Headers["Accept-Encoding"]; // this is the header specified by the HTTP 1.1 spec
                    Stream prevUncompressedStream = app.Response.Filter;

                    // This header logic must match BeginRequest exactly, because the
                    // Content-Encoding set here has to describe the filter installed there.
                    if (acceptEncoding == null || acceptEncoding.Length == 0)
                    {
                        return;
                    }

                    // lower case the list of encodings
                    acceptEncoding = acceptEncoding.ToLower();

                    // check if either gzip or deflate are supported, and return immediately if they aren't
                    // NB: Safari is deadly and sends a gzip header without support for gzip.
                    if (acceptEncoding.Contains("gzip"))
                    {
                        app.Response.AppendHeader("Content-Encoding", "gzip");
                        
                    }
                    else if (acceptEncoding.Contains("deflate"))
                    {
                        app.Response.AppendHeader("Content-Encoding", "deflate");
                    }
                }
                catch (Exception)
                {
                    // Ignore error if the compression stream fails, or an error occurs that is outside
                    // WebAccess's control.
                }
            }            

            // Auth and session cookies are marked Secure only on HTTPS, so plain HTTP sessions
            // still receive them.
            if (context.Request.IsSecureConnection && Response.Cookies.Count > 0)
            {
                foreach (string name in Response.Cookies.AllKeys)
                {
                    if (name == FormsAuthentication.FormsCookieName || name.ToLower() == "asp.net_sessionid")
                    {
                        Response.Cookies[name].Secure = true;
                    }
                }
            }
        }

        /// @fn        public void Application_BeginRequest(object sender, EventArgs e)
        /// @brief     Raised when the application received an HTTP request.

        public void Application_BeginRequest(Object sender, EventArgs e)
        {
            HttpContext context = HttpContext.Current;
            string path = context.Request.Path;

            // only allow gzip for aspx files
            if (AllowGZIP(path))
            {
                HttpApplication app = (HttpApplication)sender;
                string acceptEncoding = app.Request.Headers["Accept-Encoding"]; // this is the header specified by the HTTP 1.1 spec
                Stream prevUncompressedStream = app.Response.Filter;

                if (acceptEncoding == null || acceptEncoding.Length == 0)
                {
                    return;
                }

                // lower case the list of encodings
                acceptEncoding = acceptEncoding.ToLower();

                // check if either gzip or deflate are supported, and return immediately if they aren't
                // NB: Safari is deadly and sends a gzip header without support for gzip.
                if (acceptEncoding.Contains("gzip"))
                {
                    // The filter wraps the previous one, so it must be installed before any output
                    // is written.
                    app.Response.Filter = new GZipStream(prevUncompressedStream, CompressionMode.Compress);
                }
                else if (acceptEncoding.Contains("deflate"))
                {
                    app.Response.Filter = new DeflateStream(prevUncompressedStream, CompressionMode.Compress);
                }
            }
            
            //mimic the IIS 7 'Default.htm' condition
            //dont redirect imageresources handler
            if (s_redirect
                && String.Equals(Request.ApplicationPath, "/obnevio8", StringComparison.InvariantCultureIgnoreCase)
                && Request.Path.IndexOf("/obnevio8/WebAccessMobile", StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                Server.Transfer("/obnevio8/Redirect/index.aspx", true);
            }

        }
        public void Application_PostRequestHandlerExecute(object sender, EventArgs e)
        {
            if (HttpContext.Current.Session != null)
            {
                string sessionLanguage = (string)Session["SessionLanguage"];
                if (!string.IsNullOrEmpty(sessionLanguage))
                {
                    HttpCookie cookie = Request.Cookies.Get("Language");
                    // The cookie is written again only when it differs, which keeps the language
                    // for 30 days across sessions.
                    if (cookie == null || cookie.Value != sessionLanguage)
                    {
                        cookie = HttpCookieFactory.GetCookie(Request, "Language", sessionLanguage);
                        cookie.Expires = DateTime.Now.AddDays(30);

                        Response.SetCookie(cookie);
                    }
                }

                ConnectionManager.UpdateCurrentAuthCodeCookies(this.Session);

                UploadManager.Instance.DelayedDelete();

                // if a session has not been authenticated, terminate it.
                if (!ConnectionManager.GetConnectionManager(Session).IsAuthenticated)
                {
                    WebAccessSession webSession = WebAccessSession.GetSessionObject(Session);
                    webSession.AbandonSession(this.Context);
                }
            }
        }
        public void Application_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            if (HttpContext.Current.Session != null)
            {
                if (Session["SessionLanguage"] != null)
                {
                    SetThreadCulture((string)Session["SessionLanguage"]);
                }
                else
                {
                    // set the language back to the language for this user from the language cookie
                    HttpCookie langCookie = Request.Cookies.Get("Language");
                    if (langCookie != null)
                    {
                        string lang = langCookie.Value;
                        // The cookie value is stored without checking it; SetThreadCulture checks
                        // the license and installation.
                        Session["SessionLanguage"] = lang;
                        SetThreadCulture(lang);
                    }
                }
            }
        }

        protected void Application_Error(Object sender, EventArgs ea)
        {
            // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpdotnetfx/html/cpconasyousetasp.netprovideddiagnostictools.asp
            Exception ex = Server.GetLastError();

            // exceptions are logged to the webaccess log
            Logger.LogException(ex);
        }

        public void Session_Start()
        {
            Logger.LogClientStats();

            License license = null;

            try
            {
                license = License.GetLicense();
            }
            catch (LicenseException ex)
            {
                // If license exception is thrown, but Request.IsLocal is true it could be a valid session.                
                // Note that LicenseError.aspx also uses a license exception to check if the license is valid.
                // It is not intended to bypass the license, but to check if there's a valid license error.
                // This exception is bypassed because with Request.IsLocal directly after it is given a redirect path,
                // so if this session continues it would have a valid license.
                if (!Request.IsLocal || Request.Path.ToLowerInvariant().Contains("configuration.aspx") || 
                    Request.Path.ToLowerInvariant().Contains("login.aspx") || Request.Path.ToLowerInvariant().Contains("index.aspx"))
                {
                    Response.Redirect("~/LicenseError.aspx");
                    return;
                }
                else
                {
                    // Rethrowing this way resets the stack trace of the exception.
                    throw ex;
                }
            }   

            // Find the best language to use
            string lang = license.FindDefaultLanguage(Request.UserLanguages);
            SetThreadCulture(lang);
            // Stores the culture that was actually applied after fallbacks, not the browser's
            // request.
            Session["SessionLanguage"] = Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
        }
        //Session end javascript event handler is not guaranteed to fire, therefore wa also have timeout
        public void Session_End(Object sender, EventArgs e)
        {
            try
            {
                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(Session);
                // Lookups use the SessionID because the session may already be abandoned. Any
                // failure skips the rest of the cleanup.
                WebAccessSession.ClearLocalWebAccessSessionCache(Session.SessionID);
                ConnectionManager.ClearLoggedinRepositoryCache(Session.SessionID);

                webAccessSession.ClearCaches();
                BitmapCache.GetCache(Session).Dispose();
                ScanningCacheManager.ClearCachedDocument(Session, true, null); //No need to release Scanning COM object since the session is ending
                
                App_Services.OfficeIntegrationService.OfficeIntegrationManager.ClearCachedDocument(Session);
                App_Services.OfficeIntegrationService.OfficeIntegrationManager.ClearCachedFormLogicRule(Session);
            }
            catch (Exception)
            {
                // no need to clear any thing since something must have gone very wrong
                // the session might have been terminated by being abandoned so we can't clear anything anyway.
            }
        }

        /// <summary>
        /// Deletes all the files and directories in the input directory that are not system or hidden
        /// </summary>
        /// <param name="inPath">The directory to delete the files in</param>
        protected void DeleteDirectoryContents( string inPath)
        {

            // The constructor never returns null, so a missing directory throws at
            // GetFileSystemInfos instead.
            DirectoryInfo di = new DirectoryInfo(inPath);

            
            if (di == null)
                return;

            foreach (FileSystemInfo fsi in di.GetFileSystemInfos())
            {
                try
                {
                    FileAttributes attributes = fsi.Attributes;
                    // Hidden and system entries are kept; every other entry is deleted,
                    // subdirectories recursively.
                    if ((attributes & FileAttributes.System) == FileAttributes.System ||
                        (attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        continue;
                    }
                    if ((attributes & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        System.IO.Directory.Delete(fsi.FullName, true);
                    }
                    else
                    {
                        fsi.Delete();
                    }
                }
                catch (Exception)
                {
                    //just continue, we cant delete stuff, is not a serious problem.
                }
            }
        }

        #region Digital Signatures Methods

        /// <summary>
        /// Called from running Web Access resources from the web/installers folder, copies the resources
        /// from these newly installed assemblies and copies them to the current directory for delivery to 
        /// client computers.
        /// </summary>
        protected void CopyDigSigResources()
        {
            string digSigsVersion = string.Empty;
            //If the CertAccess_Version.txt file exists in the web directory, read it for the version of the Digital
            //Signatures resources currently being installed. This is used to copy the installers with a different
            //file name as to "trick" the client computer into thinking it must download and install the installers
            //(Digital Signature installer).
            if(File.Exists(Server.MapPath("CertAccess_Version.txt")))
            {
                digSigsVersion = File.ReadAllText(Server.MapPath("CertAccess_Version.txt"));
                digSigsVersion = digSigsVersion.Trim();
            }

            //Make sure the version the resources are not empty
            if (!String.IsNullOrEmpty(digSigsVersion))
            {
                //Copy the english resources to the current directory
                CopyEnglishResources(digSigsVersion);

                //Copy all of the localized resources to the current directory
                string[] locales = { "ar", "de", "es", "fr", "it", "ko", "pt-BR", "th", "tr", "vi", "zh-Hans", "zh-Hant" };
                foreach(string locale in locales)
                {
                    CopyLocalizedResources(digSigsVersion, locale);
                }
            }
        }

        /// <summary>
        /// Copies the english resources from the Digital Signatures' installers to the root directory.
        /// </summary>
        /// <param name="digSigsVersion">String containing the version of the Digital Signatures installers being
        /// copied</param>
        private void CopyEnglishResources(string digSigsVersion)
        {
            try
            {
                //Get paths for the installed resources from the web server root
                string webServerRootDirectory = Server.MapPath(@"~");
                string currentDigSigsCab = Path.Combine(webServerRootDirectory, @"CertAccess_9.1.cab");
                string currentDigSigsMsi = Path.Combine(webServerRootDirectory, @"CertAccess_9.1.msi");

                //Get destination paths for new resources
                string newDigSigsCab = Path.Combine(webServerRootDirectory,
                    String.Format(@"CertAccess_{0}.cab", digSigsVersion));
                string newDigSigsMsi = Path.Combine(webServerRootDirectory,
                    String.Format(@"CertAccess_{0}.msi", digSigsVersion));

                //Copy installers to the root directory
                if(File.Exists(currentDigSigsCab) && !File.Exists(newDigSigsCab))
                {
                    File.Copy(currentDigSigsCab, newDigSigsCab);
                }

                if(File.Exists(currentDigSigsMsi) && !File.Exists(newDigSigsMsi))
                {
                    File.Copy(currentDigSigsMsi, newDigSigsMsi);
                }
            }
            catch(Exception e)
            {
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// Copies the localized resources from the Digital Signatures' installers to the root directory.
        /// </summary>
        /// <param name="digSigsVersion">String containing the version of the Digital Signatures installers being
        /// copied</param>
        /// <param name="localeString">String containing the locale of the resources that should be copied</param>
        private void CopyLocalizedResources(string digSigsVersion, string localeString)
        {
            try
            {
                //Get paths for the installed resources from the web server root
                string webServerRootDirectory = Server.MapPath(@"~");
                string currentDigSigsCab = Path.Combine(webServerRootDirectory,
                    String.Format(@"CertAccess_{0}_9.1.cab", localeString));
                string currentDigSigsMsi = Path.Combine(webServerRootDirectory,
                    String.Format(@"CertAccess_{0}_9.1.msi", localeString));

                //Get destination paths for new resources
                string newDigSigsCab = Path.Combine(webServerRootDirectory,
                    String.Format(@"CertAccess_{0}_{1}.cab", localeString, digSigsVersion));
                string newDigSigsMsi = Path.Combine(webServerRootDirectory,
                    String.Format(@"CertAccess_{0}_{1}.msi", localeString, digSigsVersion));

                //Copy installers to the root directory
                if(File.Exists(currentDigSigsCab) && !File.Exists(newDigSigsCab))
                {
                    File.Copy(currentDigSigsCab, newDigSigsCab);
                }

                if(File.Exists(currentDigSigsMsi) && !File.Exists(newDigSigsMsi))
                {
                    File.Copy(currentDigSigsMsi, newDigSigsMsi);
                }
            }
            catch(Exception e)
            {
                Logger.LogException(e);
            }
        }
        #endregion
    }
}
