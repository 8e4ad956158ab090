/*
 * Builds the data a login page needs and emits it as `loginData = {...};`. This includes the
 * configured repositories with their automatic-logon and profile settings, the time-zone offsets
 * stored in the session, the authentication options, the available languages and the license
 * details. Each part comes from its own helper and becomes one key of a dictionary, which
 * JavaScriptSerializer turns into JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Helper;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Helper
{
    public partial class RepoData : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            myScriptData.Text = string.Empty;

            Dictionary<string, object> loginData = new Dictionary<string, object>();
            loginData["RepositoryList"] = GetRepositoryListing();
            loginData["DetectedOffsets"] = GetDetectedOffsets();
            loginData["AllowWinAuthOption"] = GetAllowWinAuth();
            loginData["CookieAuth"] = GetCookieAuth();
            loginData["Languages"] = GetLanguages(Context.Request);
            loginData["RegisteredCompany"] = GetRegisteredCompany();
            loginData["ExpirationDate"] = GetExpirationDate();

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            String loginDataJSON = serializer.Serialize(loginData);

            // The text ends with a semicolon so that it can be embedded directly as a script
            // statement.
            myScriptData.Text = String.Format("loginData = {0};", loginDataJSON);
        }

        protected string GetRegisteredCompany()
        {
            try
            {
                return License.GetLicense().RegisteredOrganization;
            }
            catch (Exception)
            {
                // Any failure while reading the license falls back to this fixed text.
                return "UNREGISTERED VERSION";
            }
        }

        protected string GetExpirationDate()
        {
            try
            {
                DateTime? expirationDate = License.GetLicense().ExpirationDate;
                if (expirationDate != null)
                {
                    // The "d" format gives the short date pattern of the current culture. A
                    // missing date or a failure gives an empty string.
                    return String.Format("{0:d}", License.GetLicense().ExpirationDate.Value);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        protected Dictionary<string, object> GetCookieAuth()
        {
            IConfiguration config = Configuration.GetConfiguration();

            Dictionary<string, object> cookieAuthData = new Dictionary<string, object>();
            // The enum value is sent by name, not as a number.
            cookieAuthData["CookieAuthenticationMode"] = Enum.GetName(typeof(CookieAuthenticationMode), config.CookieAuthenticationMode);
            cookieAuthData["AuthenticationProfile"] = ConnectionManager.GetAuthenticationProfile(HttpContext.Current.Request, HttpContext.Current.Response);

            return cookieAuthData;
        }

        protected bool GetAllowWinAuth()
        {
            IConfiguration config = Configuration.GetConfiguration();
            return config.ShowWindowsAuthenticationOption;
        }

        protected Dictionary<string, object> GetDetectedOffsets()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // These are read straight from session state, so offsets never stored there serialize
            // as null.
            data["UTCOffset"] = Session["UTCOffset"];
            data["DSTOffset"] = Session["DSTOffset"];

            return data;
        }

        protected Dictionary<string, object>[] GetRepositoryListing()
        {
            IEnumerable<IRepositoryConfiguration> repoConfigurations = Configuration.GetConfiguration().GetRepositories();
            List<Dictionary<string, object>> ret = new List<Dictionary<string, object>>();
            License license = License.GetLicense();
            int maxRepositoriesToUse = license.Databases;
            // Take limits the list to the number of repositories the license allows. For example,
            // Databases=1 lists only the first configured repository, and 0 lists none.
            foreach (IRepositoryConfiguration config in repoConfigurations.Take(maxRepositoriesToUse))
            {
                Dictionary<string, object> repository = new Dictionary<string, object>();
                repository["repositoryName"] = config.RepositoryName;
                repository["isDefaultRepo"] = config.Default;
                repository["lastUserName"] = ConnectionManager.GetLastUsername(HttpContext.Current.Request, config.RepositoryName);

                IAutoLogon autoLogon = config.AutoLogon;
                repository["hasAutoLogin"] = (autoLogon != null);

                if(autoLogon != null){
                    Dictionary<string, object> autoLogonConfiguration = new Dictionary<string, object>();
                    
                    int autoLoginEnum = 0;
                    // Login type codes are 2 when the user is prompted, 1 when a user name is
                    // configured, and 0 otherwise. For example, PromptForLogin=false with an empty
                    // UserName gives 0.
                    if(autoLogon.PromptForLogin){
                        autoLoginEnum = 2;
                    }
                    else {
                        autoLoginEnum = string.IsNullOrEmpty(autoLogon.UserName)?0:1;
                    }
                    autoLogonConfiguration["autoLoginType"] = autoLoginEnum;
                    // The automatic-logon entry always reports this fixed profile name, whatever
                    // is configured.
                    autoLogonConfiguration["autoLoginProfileName"] = "WAAutoLogonProfile";
                    autoLogonConfiguration["autoLoginUserName"] = autoLogon.UserName;

                    repository["autoLogin"] = autoLogonConfiguration;
                }

                ICollection<IAutoLogon> profiles = config.Profiles;
                Dictionary<string, object> profilesJSON = new Dictionary<string, object>();
                repository["profiles"] = profilesJSON;
                foreach (IAutoLogon profile in profiles)
                {
                    Dictionary<string, object> userProfileConfiguration = new Dictionary<string, object>();

                    int loginTypeEnum = 0;
                    if (profile.PromptForLogin)
                    {
                        loginTypeEnum = 2;
                    }
                    else
                    {
                        loginTypeEnum = string.IsNullOrEmpty(profile.UserName)?0:1;
                    }
                    userProfileConfiguration["profileName"] = profile.ProfileName;
                    userProfileConfiguration["loginType"] = loginTypeEnum;
                    userProfileConfiguration["userName"] = profile.UserName;
                    // Profiles are keyed by profile name, so a later profile with the same name
                    // replaces an earlier one.
                    profilesJSON[profile.ProfileName] = userProfileConfiguration;
                }
                ret.Add(repository);


                // This is set after the dictionary was added to the list, but it still appears in
                // the output because the list holds a reference to the same dictionary.
                repository["UseSSL"] = config.UseSSL;
            }

            return ret.ToArray();
        }

        protected Dictionary<string, object> GetLanguages(HttpRequest request)
        {
            // The language list is produced by WebServerUtil for this request and returned
            // unchanged.
            Dictionary<string, object> languageData = WebServerUtil.GetLanguageList(request);

            return languageData;
        }
    }
}
