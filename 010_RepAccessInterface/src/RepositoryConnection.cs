using System;
using System.Globalization;
using System.Security.Principal;
using System.Threading;
using System.Web;
using Obnevio.RepositoryAccess;
using System.Runtime.InteropServices;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using WebAdminResources.Properties;
using WebAdminUtil;

namespace RepAccessInterface
{
    /// <summary>
    /// Holds one repository session and hands it to every handler created by the factory methods
    /// below.
    /// </summary>
    public class RepositoryConnection : IRepositoryConnection
    {
        Session m_session;
        public Session Session
        {
            get { return m_session; }
            set { m_session = value; }
        }

        [DllImport("advapi32.dll")]
        static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public extern static bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Passed to the session as its ApplicationName.
        /// </summary>
        string ProductName = "Web Admin";

        #region IRepositoryConnection Members
        /// <summary>
        /// Change the locale name.
        /// </summary>
        /// <param name="locale">New locale name.</param>
        public void ChangeLocale(string locale)
        {
            if (String.IsNullOrEmpty(locale))
                return;

            SessionLocale sessionLocale = m_session.GetSessionLocale();

            //We cannot just compare the two string, because some browser and tomcat version combinations will generate Locale in format of "en-us" instead of the "en_US".
            string sessionLocaleName = sessionLocale.LocaleName.Replace("-", "_").ToLowerInvariant();
            string newLocaleName = locale.Replace("-", "_").ToLowerInvariant();

            // The new name only needs to be a prefix of the normalized current name, so for
            // example "en" against "en_us" causes no save; this avoids saving and refreshing when
            // nothing changed.
            if (sessionLocaleName.IndexOf(newLocaleName) != 0)
            {
                // The locale is stored exactly as received, not in the normalized form used for
                // the comparison.
                sessionLocale.LocaleName = locale;
                sessionLocale.Save();
                sessionLocale.Refresh();
            }
        }

        /// <summary>
        /// Change the locale for date and time.
        /// </summary>
        /// <param name="dateFormat">New date format.</param>
        /// <param name="timeFormat">New time format.</param>
        public void ChangeDateFormat(string dateFormat, string timeFormat)
        {
            SessionLocale sessionLocale = m_session.GetSessionLocale();

            // The formats are saved whenever a given format or the combined pattern differs; when
            // neither format is given (a request without them) the stored patterns are kept.
            if (!String.IsNullOrEmpty(dateFormat) && !String.Equals(dateFormat, sessionLocale.ShortDatePattern)
                || !String.IsNullOrEmpty(timeFormat) && !String.Equals(timeFormat, sessionLocale.LongTimePattern)
                    || (!String.IsNullOrEmpty(dateFormat) || !String.IsNullOrEmpty(timeFormat)) && !String.Equals(sessionLocale.ShortDateTimePattern, dateFormat + " " + timeFormat))
            {
                sessionLocale.ShortDatePattern = dateFormat;
                sessionLocale.LongTimePattern = timeFormat;
                // The combined pattern is date then a single space then time, for example
                // "MM/dd/yyyy hh:mm:ss tt".
                sessionLocale.ShortDateTimePattern = dateFormat + " " + timeFormat;
                // Token spelling is always set to "en", whatever locale the session uses.
                sessionLocale.TokenSpelling = "en";
                sessionLocale.Save();
                sessionLocale.Refresh();
            }
        }

        /// <summary>
        /// Change timezone of the locale.
        /// </summary>
        /// <param name="id">New time zone.</param>
        /// <param name="useHijri">Whether to use the Hijri calendar.</param>
        public void ChangeTimeZone(string id, bool useHijri)
        {
            SessionLocale sessionLocale = m_session.GetSessionLocale();
            string newCalendarType;
            if (useHijri)
            {
                string browserLocale = Thread.CurrentThread.CurrentCulture.Name;
                // This assumes a culture name of the form "xx-YY" and takes the two letters after
                // the dash; a neutral culture name shorter than five characters throws here.
                string localeCode = browserLocale.Substring(3, 2).ToLower();
                newCalendarType = GetHijriCalendar(localeCode);
            }
            else
                newCalendarType = "gregorian";

            //Only save the settings when it is different. Avoid reconnecting when it is not changed by user.
            if (sessionLocale.TimeZoneId != id || sessionLocale.CalendarType != newCalendarType)
            {
                sessionLocale.TimeZoneId = id;
                sessionLocale.CalendarType = newCalendarType;
                sessionLocale.Save();
                sessionLocale.Refresh();
            }
        }

        /// <summary>
        /// Get the name of Hijri Calendar by country code.
        /// </summary>
        /// <param name="code">ISO 3166 two-letter country codes</param>
        /// <returns>Hijri Calendar name</returns>
        public static string GetHijriCalendar(string code)
        {
            // Codes are expected in lowercase; any other code, including an unlisted one, gets
            // islamic-civil.
            switch (code)
            {
                case "ae":
                case "bh":
                case "qa":
                case "sa":
                    return "islamic-saudi";

                case "in":
                case "pk":
                    return "islamic-fatimid";

                case "kw":
                    return "islamic-kuwaiti";

                default:
                    return "islamic-civil";
            }
        }

        /// <summary>
        /// Get the Session User Name
        /// </summary>
        public string UserName
        {
            get 
            {
                return m_session.UserName;
            }
        }

        /// <summary>
        /// Get the SID of the user.
        /// </summary>
        public SecurityIdentifier SecurityID
        {
            get
            {
                // This returns the domain SID of the account, not the user's own SID.
                return m_session.UserIdentity.AccountDomainSid;
            }
        }

        /// <summary>
        /// Create and initialize a Session object, then log in.
        /// </summary>
        /// <param name="repositoryname">The name of the repository that the session is about to connect to.</param>
        /// <param name="servername">The name of the Obnevio Servername where the repository associated.</param>
        /// <param name="username">The name of the user.</param>
        /// <param name="password">The password used to log in.</param>
        /// <param name="authType">AuthType: Authtype.LfAuth = basic Obnevio user, with username and password, AuthType.Windows = impersonation mode, for windows users, 
        /// blank password = inherited context from server (user is logged on with windows credentials), with username and password input = logon and impersonate</param>
        /// /// <param name="useSSL">Indicate whether to use SSL or not.</param>
        public void ConnectToRepository(string repositoryname, string servername, string username, string password, AuthType authType, bool useSSL)
        {
            // Registers with both the plain and the secure port from the server lookup; useSSL
            // decides which one the session is expected to use.
            Server server = WebNetUtil.GetServer(servername);
            // Create Repository Registration
            RepositoryRegistration repRegistration = new RepositoryRegistration(server.Name, repositoryname, server.Port, server.SecurePort);
            repRegistration.SecurePort = server.SecurePort;

            // Create Session Object
            m_session = new Session();
            m_session.ApplicationName = this.ProductName;
            m_session.CanShareLicense = false;
            m_session.IsReadOnly = false;

            // Secure mode follows the useSSL flag directly.
            if (useSSL == true)
            {
                m_session.IsSecure = true;
            }
            else
            {
                m_session.IsSecure = false;
            }
            //Check if we using LF security or Windows security. If Windows Security Type either log in directly and impersonate or impersonate, then log in.
            if (authType == AuthType.Windows)
            {
                // Variables that need to be available for Impersonation
                System.Security.Principal.WindowsImpersonationContext impersonatedUser = null;
                System.Security.Principal.WindowsIdentity tempWindowsIdentity = null;
                IntPtr ptrUserToken = IntPtr.Zero;
                string authError = String.Empty;

                // If username & password are both blank then log in via current context
                if (password == "" && username == "")
                {
                    // Check current context and attempt to connect to repository
                    try
                    {
                        HttpContext context = HttpContext.Current;
                        HttpWorkerRequest workerRequest = (HttpWorkerRequest)((IServiceProvider)context).GetService(typeof(HttpWorkerRequest));
                        // The token comes from the IIS worker request for the authenticated
                        // caller, and the login runs while impersonating that caller.
                        ptrUserToken = workerRequest.GetUserToken();
                        tempWindowsIdentity = new System.Security.Principal.WindowsIdentity(ptrUserToken);

                        impersonatedUser = tempWindowsIdentity.Impersonate();

                        m_session.LogIn(repRegistration);
                    }
                    catch (Exception)
                    {
                        authError = "Access Denied";
                    }

                    // Undo Impersonation
                    if (tempWindowsIdentity != null)
                    {
                        impersonatedUser.Undo();
                    }

                    // Check for errors
                    if (!String.IsNullOrEmpty(authError))
                    {
                        throw new WebAdminConnectionException("Access Denied");
                    }

                    // The token handle is closed only on success; when access is denied the
                    // exception above is thrown first and this close is skipped.
                    if (ptrUserToken != IntPtr.Zero)
                    {
                        CloseHandle(ptrUserToken);
                    }
                }
                else
                {
                    // Username and password are input so logon and impersonate
                    string validUsername = String.IsNullOrEmpty(username) ? System.Web.HttpContext.Current.Request.LogonUserIdentity.Name : username;
                    bool logonSuccessful = LogonImpersonate(validUsername, password, out ptrUserToken);

                    // The impersonation is undone and the token closed once the login has run.
                    if (logonSuccessful)
                    {
                        // Has logon now try impersonating
                        try
                        {
                            tempWindowsIdentity = new System.Security.Principal.WindowsIdentity(ptrUserToken);

                            impersonatedUser = tempWindowsIdentity.Impersonate();

                            m_session.LogIn(repRegistration);
                        }
                        catch (Exception ex)
                        {
                            // On a failed login the token is closed before the exception is thrown
                            // again; rethrowing with "throw ex" resets the stack trace.
                            CloseHandle(ptrUserToken);

                            throw ex;
                        }
                        finally
                        {
                            if (impersonatedUser != null)
                            {
                                impersonatedUser.Undo();
                            }
                            if (tempWindowsIdentity != null)
                            {
                                tempWindowsIdentity.Dispose();
                            }
                        }

                        CloseHandle(ptrUserToken);
                    }
                    else
                    {
                        throw new WebAdminException(WebAdminResources.Properties.Resources.STR_BAD_LOGIN_DOMAIN);
                    }
                }
            }
            else
            {
                // For Repository LF security just standard login
                m_session.LogIn(username, password, repRegistration);
            }
        }

        /// <summary>
        /// Call RepositoryAccess function to obtain user access rights
        /// </summary>
        /// <returns>bitwise integer</returns>
        public int RetrievePrivileges()
        {
            // Call RepositoryAccess function to obtain user access rights
            return (int)m_session.Privileges;
        }

        /// <summary>
        /// close username handle
        /// </summary>
        /// <param name="ptrUserToken"></param>
        public static void CloseTokenHandle(IntPtr ptrUserToken)
        {
            CloseHandle(ptrUserToken);
        }

        /// <summary>
        /// Call Win32 LogonUser and Logon user on A Physical box or on a userdomain controller.
        /// </summary>
        /// <returns>
        /// Return Value bool.
        /// </returns>
        ///
        public static bool LogonImpersonate(string username, string password, out IntPtr ptrUserToken)
        {
            // Only spaces are trimmed; tabs and other whitespace stay in the name.
            string removeUnwantedFirstSpaces = username.Trim(' ');
            string parsedusername = removeUnwantedFirstSpaces;

            // Declared userdomain so that it can be passed to LogonUser
            string userdomain = "";
            //
            // check if username is formatted by domain\username
            //
            int pos = removeUnwantedFirstSpaces.IndexOf(@"\");

            //if name is not form "userdomain\userid"
            if (pos < 0)
            {
                // maybe username is entered in userid@userdomain format
                pos = removeUnwantedFirstSpaces.IndexOf(@"@");
                // With neither form the domain comes from the current web user; a name with no
                // backslash there makes Substring throw.
                if (pos < 0)
                {
                    //get the domain name from impersonated user
                    String impersonatedUser = HttpContext.Current.User.Identity.Name;
                    // if there's no "\"
                    pos = impersonatedUser.IndexOf("\\");
                    userdomain = impersonatedUser.Substring(0, pos);
                }
                else
                {
                    parsedusername = removeUnwantedFirstSpaces.Substring(0, pos);
                    userdomain = removeUnwantedFirstSpaces.Substring(pos + 1);
                }

            }

            else
            {
                userdomain = removeUnwantedFirstSpaces.Substring(0, pos);
                parsedusername = removeUnwantedFirstSpaces.Substring(pos + 1);  //Importnat user name was getting passed with domain\ previously removed that aspect of it.
            }

            // LOGON32_LOGON_INTERACTIVE = 2, LOGON32_PROVIDER_DEFAULT = 0
            bool bRet = LogonUser(parsedusername, userdomain, password, (int)LOGON_TYPE.LOGON32_LOGON_INTERACTIVE, (int)LOGON_PROVIDER.LOGON32_PROVIDER_DEFAULT, out ptrUserToken);
            return bRet;
        }

        /// <summary>
        /// disconnect from a repository
        /// </summary>
        /// <returns>
        /// true if successfully disconnect
        /// </returns>
        public bool DisconnectRepository()
        {
            if (m_session != null)
            {
                try
                {
                    // A failing logout is reported as false and not thrown; a null session also
                    // returns false.
                    m_session.LogOut();
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }

            // no connection information found
            return false;
        }

        public bool PasswordHasExpired()
        {
            return m_session.PasswordHasExpired;
        }

        public int PasswordExpirationWarningDays()
        {
            return m_session.PasswordExpirationWarningDays;
        }

        public int ChangeaPassword(string oldPassword, string newPassword)
        {
            try
            {
                m_session.ChangePassword(oldPassword, newPassword);
            }
            catch (ObnevioRepositoryException exp)
            {
                //Possible issues that might happend for ChangePassword:
                //INCOMPLETE_TRANSACTION (9158)
                //UNAUTHORIZED_ERROR (9027)
                //For the first one, we can just try to force the change. Maybe back-end will be okay with that. 
                //--However force ChangePassword will only make Administator able to continue on the second one. 
                //We have to prevent that ignore behavior here. Otherwise, the user will be able to access the system even they use the wrong passwurd.
                if ((exp.ErrorCode != 9158 && exp.ErrorCode != 9027)
                    || m_session.PasswordHasExpired)
                {
                    // The rethrown exception keeps only the message, so the original error code
                    // and stack are lost.
                    throw new ObnevioRepositoryException(exp.Message);
                }
                return exp.ErrorCode;
            }

            return -1;
        }

        /// <summary>
        /// Use it to change the locale of the session.
        /// </summary>
        public static OfflineLocale GetOfflineLocale(LocalizationDateTimeSetting setting)
        {
            // Builds a locale without a session, picking the calendar by the same rule as
            // ChangeTimeZone.
            OfflineLocale locale = new OfflineLocale(setting.Language, setting.TimeZone);
            string localeType;
            if (setting.UseHijri)
            {
                string browserLocale = Thread.CurrentThread.CurrentCulture.Name;
                string localeCode = browserLocale.Substring(3, 2).ToLower();
                localeType = GetHijriCalendar(localeCode);
            }
            else
                localeType = "gregorian";
            locale.CalendarType = localeType;

            return locale;
        }




        /// <summary>
        /// Each factory call returns a new handler that shares this connection and its session.
        /// </summary>
        public IRecycleBin RecycleBin()
        {
            return new RecycleBinHandler(this);
        }

        public IPublicStamp PublicStamp()
        {
            return new PublicStampHandler(this);
        }

        public ITag Tag()
        {
            return new TagHandler(this);
        }

        public IDocLink DocLink()
        {
            return new DocLinkHandler(this);
        }

        public ICheckoutDoc CheckoutDoc()
        {
            return new CheckoutDocHandler(this);
        }

        public IRepositoryInfo RepositoryInfo()
        {
            return new RepositoryInfoHandler(this);
        }

        public IVolume Volume()
        {
            return new VolumeHandler(this);
        }

        public ITrustee Trustee()
        {
            return new TrusteeHandlerBase(this);
        }

        public IServerProfile ServerProfile()
        {
            return new ServerProfileHandler(this);
        }

        public ITrustee LFUser()
        {
            return new LFUserHandler(this);
        }

        public ITrustee LFGroup()
        {
            return new LFGroupHandler(this);
        }

        public ITrustee LFWindows()
        {
            return new LFWindowsHandler(this);
        }

        public ITrustee LFLDAP()
        {
            return new LFLDAPHandler(this);
        }

        public ITrustee LFWindowsLDAP()
        {
            return new TrusteeHandlerWindowsLDAPBase(this);
        }

        public IRepositoryIndex ServerIndex()
        {
            return new IndexHandler(this);
        }

        public ITemplate Template()
        {
            return new TemplateHandler(this);
        }
        public IField Field()
        {
            return new FieldHandler(this);
        }
        public IGroupWatermark GroupWatermark()
        {
            return new GroupWatermarkHandler(this);
        }

        public IRepositoryOption RepositoryOption()
        {
            return new RepositoryOptionHandler(this);
        }

        public IAuditing Auditing()
        {
            return new AuditingHandler(this);
        }

        public ISession RepositorySession()
        {
            return new SessionHandler(this);
        }

        public ILocation Location()
        {
            return new LocationHandler(this);
        }

        public ICycle Cycle()
        {
            return new CycleHandler(this);
        }

        public ICutoff Cutoff()
        {
            return new CutoffHandler(this);
        }

        public IRetSchedule RetSchedule()
        {
            return new RetScheduleHandler(this);
        }

        public IEvent Event()
        {
            return new EventHandler(this);
        }
        public IEntryLock EntryLock()
        {
            return new EntryLockHandler(this);
        }

        public ILongOperation LongOperation()
        {
            return new LongOperationHandler(this);
        }

        public IExtTable ExtTable()
        {
            return new ExtTableHandler(this);
        }

        public IDynamicField DynamicField()
        {
            return new DynamicFieldHandler(this);
        }

        public ICertificateManagement CertificateManagement()
        {
            return new CertificateManagementHandler(this);
        }

        public IClassificationLevel ClassificationLevel()
        {
            return new ClassificationLevelHandler(this);
        }
        #endregion

    }
}
