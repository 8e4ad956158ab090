using System.Web;
using WebAdminShared.DataObjects;
using WebAdminUtil;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// The Web Admin configuration dialog: system check, log level, and the Windows account used
    /// for system-manager work; and the user's preferences of the settings dialog.
    /// </summary>
    public class ConfigurationService : QuickRetrievalType
    {
        private const string SystemManagerCookie = "SysmangerName";

        public ConfigurationService()
        {
        }

        public ConfigurationService(HttpContext c)
        {
            Context = c;
        }

        /// <summary>
        /// The current settings; the password is never sent back. The log level lives in the web
        /// server's web.config, so only a request from that machine may change it.
        /// </summary>
        public ConfigurationInfo GetConfigurationInfo()
        {
            string account = QuickRetrievalBase.GetSystemManagerName(Context);
            int slash = account.IndexOf('\\');
            return new ConfigurationInfo
            {
                NeedSystemCheck = new SessionCache(Context.Session).GetProfileHelper().NeedSystemCheck,
                CanSetLogLevel = Context.Request.IsLocal,
                KerberosInUsed = Kerberos.GetInstance().KerberosInUsed(),
                LFAuthServerOn = WindowsAuthentication.TestEndPointOn(),
                LogLevel = Logger.GetLogLevel(),
                SystemName = slash < 0 ? "" : account.Substring(0, slash),
                UserName = account.Substring(slash + 1)
            };
        }

        /// <summary>
        /// Saves the system-check choice, the log level (from the web server's own machine only)
        /// and, when a user name is given, the system manager's account (SystemName\UserName).
        /// </summary>
        public void SetConfigurationInfo(ConfigurationInfo info)
        {
            ProfileHelper profile = new SessionCache(Context.Session).GetProfileHelper();
            profile.NeedSystemCheck = info.NeedSystemCheck;
            profile.Save();
            // QuickRetrievalBase caches the choice for the session.
            new SessionCache(Context.Session).RemoveItem("NeedSystemCheck");

            if (Context.Request.IsLocal && !string.IsNullOrEmpty(info.LogLevel))
            {
                Logger.SetLogLevel((LogLevel)int.Parse(info.LogLevel));
            }
            if (!string.IsNullOrEmpty(info.UserName))
            {
                SetSysmanagerCookie(string.IsNullOrEmpty(info.SystemName) ? info.UserName : info.SystemName + "\\" + info.UserName, info.PassWord);
            }
        }

        /// <summary>
        /// Saves the preferences of the settings dialog (WebAdminSetting): the language, the time
        /// zone (its Olson name), the Hijri calendar, where help opens (0 online first, 1 local) and
        /// the toolbar (text, images or both).
        /// </summary>
        public void SetPreferences(string language, string timeZone, bool useHijri, int helpLocation, TType toolbarType)
        {
            ProfileHelper profile = new SessionCache(Context.Session).GetProfileHelper();
            profile.Language = language;
            profile.TimeZone = timeZone;
            profile.UseHijri = useHijri ? "1" : "0";
            profile.HelpLocation = helpLocation;
            profile.ToolbarType = toolbarType;
            profile.Save();
            // QuickRetrievalBase caches these for the session.
            new SessionCache(Context.Session).RemoveItem("CurrentProperties");
            new SessionCache(Context.Session).RemoveItem("ToolbarType");
        }

        /// <summary>
        /// Keeps the Windows account Web Admin impersonates for system-manager work (through
        /// WindowsAuthentication) and names it in the cookie the general cookie reports.
        /// </summary>
        public void SetSysmanagerCookie(string userName, string password)
        {
            WindowsAuthentication.SaveCredentials(new Authentication { AuthType = AuthType.Windows, UserName = userName, Password = password });
            Context.Response.Cookies.Set(new HttpCookie(SystemManagerCookie, userName));
        }
    }
}
