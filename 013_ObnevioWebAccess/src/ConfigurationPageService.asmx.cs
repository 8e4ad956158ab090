#define DEBUG_PING_TIMEOUT
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using IGSAccessDelegation;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.DpsAndOcr;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
    [WebService(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class ConfigurationPageService : WebService
    {
        public static int defaultPingTimeoutValue = 60000;
        /// <summary>
        /// Tests the connection settings by attempting to open the repository.
        /// </summary>
        /// <param name="server">Obnevio Server name.</param>
        /// <param name="repository">Repository name</param>
        /// <param name="name">Repository user name</param>
        /// <param name="password">Repository user password</param>
        /// <param name="useSSL">Should we use SSL?</param>
        [WebMethod(EnableSession = true)]
        public bool TestConnection(string server, string repository, string name, string password, bool useSSL)
        {
            try
            {
                return ConnectionManager.TestConnection(server, repository, name, password, useSSL);
            }
            catch (Exception oEx)
            {
                throw ErrorHandler.Standardize(oEx);
            }
        }

        [WebMethod(EnableSession = true)]
        public bool SetLanguage(string language, string dbname)
        {
            try
            {
                Common.License l = Common.License.GetLicense();
                if (l.HasLanguage(language))
                {
                    if (string.IsNullOrEmpty(dbname))
                    {
                        Context.Session["SessionLanguage"] = language;
                        Context.Session["_LastLanguage"] = language;
                        HttpCookie langCookie = HttpCookieFactory.GetCookie(Context.Request, "_LastLanguage", language);
                        langCookie.Expires = (DateTime.Now).AddDays(30);
                        Context.Response.Cookies.Add(langCookie); 
                    }
                    else
                    {
                        ConnectionManager cm = ConnectionManager.GetConnectionManager(Context.Session);
                        cm.UpdateLanguage(dbname, language);
                        Context.Session["SessionLanguage"] = language;
                        Context.Session["_LastLanguage"] = language;
                        HttpCookie langCookie = HttpCookieFactory.GetCookie(Context.Request, "_LastLanguage", language);
                        langCookie.Expires = (DateTime.Now).AddDays(30);
                        Context.Response.Cookies.Add(langCookie);
                        try
                        {
                            Global.SetThreadCulture(language);
                        }
                        catch (Exception ) { } //swallowing this exception and logging it to the event log was causing huge numbers of event log entries in some cases, especially on Windows 8 where threads cannot have English as the culture 
                    }
                    return true;
                }
                else
                {
                    Context.Session["SessionLanguage"] = "en-US";
                    Context.Session["_LastLanguage"] = "en-US";
                    HttpCookie langCookie = HttpCookieFactory.GetCookie(Context.Request, "_LastLanguage", "en-US");
                    langCookie.Expires = (DateTime.Now).AddDays(30);
                    Context.Response.Cookies.Add(langCookie);
                    return false;
                }
            }
            catch (Exception oEx)
            {
                throw ErrorHandler.Standardize(oEx);
            }
        }

        /// <summary>
        /// Sets the DPenable property in the wdoxml file.
        /// </summary>
        /// <returns>A boolean value indicating whether or not the call was successful.</returns>
        [WebMethod(EnableSession = true)]
        public bool SetDPEnable(bool enable)
        {
            IConfiguration databaseConfig = Configuration.GetConfiguration();
            DistributedProcessingSettings dpSettings = databaseConfig.DistributedProcessingSettings;

            bool changed = (dpSettings.Enabled != enable);
            dpSettings.Enabled = enable;

            if (changed)
            {
                databaseConfig.Save();
            }

            return true;
        }

        /// <summary>
        /// Sets the scheduler name and port number in the wdoxml file.
        /// </summary>
        /// <param name="schedulerName">The new scheduler name</param>
        /// <param name="port">The new port number as a string</param>
        /// <returns>A boolean value indicating whether or not the call was successful.</returns>
        [WebMethod(EnableSession = true)]
        public bool SaveDPSettings(string schedulerName, string port)
        {
            IConfiguration databaseConfig = Configuration.GetConfiguration();
            DistributedProcessingSettings dpSettings = databaseConfig.DistributedProcessingSettings;
            bool changed = false;
            try
            {
                if (false == string.Equals(dpSettings.SchedulerName, schedulerName) ||
                    int.Parse(port) != dpSettings.PortNumber)
                {
                    changed = true;

                    dpSettings.SchedulerName = schedulerName;
                    dpSettings.PortNumber = int.Parse(port);
                }
            }
            finally
            {
                if (changed)
                {
                    databaseConfig.Save();
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether or not the specified scheduler is running on the machine and returns a boolean value indicating whether or not it is.
        /// </summary>
        /// <param name="SchedulerName">The scheduler name</param>
        /// <param name="port">The port number as a string</param>
        /// <returns>A boolean value indicating whether or not the specified scheduler is running on the machine</returns>
        [WebMethod(EnableSession = true)]
        public bool TestDPSettings(string SchedulerName, string port)
        {
            int portNumber = ValidatePort(port);

            DpsAndOcrHelper dpsAndOcrHelper = new DpsAndOcrHelper(SchedulerName, portNumber);
            dpsAndOcrHelper.CheckIfDpsAvailableAndCanDoOcr();

            return true;
        }

        private static int ValidatePort(string port)
        {
            int portNumber = 0;
            if (false == int.TryParse(port, out portNumber))
            {
                throw new InvalidPortNumberException(StringTable.GetString("NON_NUMERICAL_PORT_NUMBER"));
            }
            return portNumber;
        }

        /// <summary>
        /// Sets the LIGSenable property in the wdoxml file.
        /// </summary>
        /// <param name="enable">Whether the LIGS integration should be enabled.</param>
        /// <returns>A boolean value indicating whether or not the call was successful.</returns>
        [WebMethod(EnableSession = true)]
        public bool SetLIGSEnable(bool enable)
        {
            IConfiguration databaseConfig = Configuration.GetConfiguration();
            LIGSIntegrationSettings ligsSettings = databaseConfig.LIGSIntegrationSettings;

            bool changed = (ligsSettings.Enabled != enable);
            ligsSettings.Enabled = enable;

            if (changed)
            {
                databaseConfig.Save();
            }

            return true;
        }

        /// <summary>
        /// Saves LIGS settings to the wdoxml file.
        /// </summary>
        /// <param name="ligsURL">The new LIGS URL</param>
        /// <param name="ligsPassword">The new LIGS password</param>
        /// <returns>A boolean value indicating whether or not the call was successful.</returns>
        [WebMethod(EnableSession = true)]
        public bool SaveLIGSSettings(string ligsURL, string ligsPassword)
        {
            if (string.IsNullOrEmpty(ligsURL) || (string.IsNullOrEmpty(ligsPassword)))
            {
                throw new Exception("LIGS URL and/or LIGS password cannot be empty");
            }
            IConfiguration databaseConfig = Configuration.GetConfiguration();
            LIGSIntegrationSettings ligsSettings = databaseConfig.LIGSIntegrationSettings;
            bool changed = false;
            try
            {
                changed = !string.Equals(ligsSettings.BaseURL, ligsURL);
                ligsSettings.BaseURL = ligsURL;

                if (false == string.Equals(Global.DummyString, ligsPassword))
                {
                    changed = true;
                    string previousSecret = ligsSettings.SharedSecret;
                    //save SharedSecret for WA-LIGS
                    ligsSettings.SharedSecret = IGSAccessDelegation.AccessDelegation.DecodeVerificationCode(ligsPassword);
                    try
                    {
                        //confim the passthrough key encryption
                        IGSAccessDelegation.AccessDelegation.SetKeyFromProtectedString(ligsSettings.SharedSecret);
                    }
                    catch (Exception)
                    {
                        ligsSettings.SharedSecret = previousSecret;
                        throw new Exception("Unable to set the LIGS password");
                    }
                }
            }
            finally
            {
                if (changed)
                {
                    databaseConfig.Save();
                }
            }           
            return true;
        }

        [WebMethod(EnableSession = true)]
        public LIGSTestReturnValue TestLIGSSettings(string ligsURL, string ligsPassword)
        {
            LIGSTestReturnValue testResult = new LIGSTestReturnValue();
            try
            {
                IGSAccessDelegation.AccessDelegation.StoreKey();
                //test that LIGS is up and running
                testResult.PingStatus = CanPingLIGSURL(ligsURL);
                if (false == testResult.PingStatus)
                {
                    return testResult;
                }

                //test that LIGS can tile an image
                testResult.TilingStatus = CanTileLIGSURL(ligsURL);
                if (false == testResult.TilingStatus)
                {
                    return testResult;
                }

                if (false == string.Equals(ligsPassword, Global.DummyString))
                {
                    string encodedLigsPassword = IGSAccessDelegation.AccessDelegation.DecodeVerificationCode(ligsPassword);
                    IGSAccessDelegation.AccessDelegation.SetKeyFromProtectedString(encodedLigsPassword);
                }

                //check that LIGS password is correct
                testResult.PasswordStatus = VerifyLIGSPassword(ligsURL);
                if (false == testResult.PasswordStatus)
                {
                    return testResult;
                }

                List<string> repoNames = Configuration.GetConfiguration().GetRepositories().Select(x => x.RepositoryName).ToList();
                //verify the name of all the repositories we have together with ligs. If WA's repository config has more repo than LIGS, this will fail.
                testResult.RepoStatus = VerifyWARepositoriesWithLigs(ligsURL, repoNames);
            }
            finally
            {
                IGSAccessDelegation.AccessDelegation.RestoreKey();
            }
            return testResult;
        }

        [WebMethod(EnableSession = true)]
        public List<Tuple<string, bool>> GetWXEnableList()
        {
            IConfiguration databaseConfig = Configuration.GetConfiguration();
            List<Obnevio.WebAccess.Common.IRepositoryConfiguration> repoConfigurations = new List<Obnevio.WebAccess.Common.IRepositoryConfiguration>(databaseConfig.GetRepositories());

            int numOfRepositories = repoConfigurations.Count;
            List<Tuple<string, bool>> boolList = new List<Tuple<string,bool>>();

            int index = 0;
            foreach (var repoConfig in repoConfigurations)
            {
                Tuple<string, bool> repoAndWXTuple = new Tuple<string, bool>(repoConfig.RepositoryName, repoConfig.UseWX);
                boolList.Add(repoAndWXTuple);
                index = index + 1;
            }
            return boolList;
        }

        [WebMethod(EnableSession = true)]
        public void UpdateWXEnableStatus(string repoName, bool wxEnableStatus)
        {
            IConfiguration databaseConfig = Configuration.GetConfiguration();
            List<Obnevio.WebAccess.Common.IRepositoryConfiguration> repoConfigurations = new List<Obnevio.WebAccess.Common.IRepositoryConfiguration>(databaseConfig.GetRepositories());
            foreach (var repoConfig in repoConfigurations)
            {
                if (repoConfig.RepositoryName == repoName)
                {
                    repoConfig.UseWX = wxEnableStatus;
                }
            }

            databaseConfig.Save();
        }

        [WebMethod(EnableSession = true)]
        public bool SetWebAdminEnable(bool enable)
        {
            IConfiguration databaseConfig = Configuration.GetConfiguration();
            WebAdminIntegrationSettings webAdminSettings = databaseConfig.WebAdminIntegrationSettings;

            bool changed = (webAdminSettings.Enabled != enable);
            webAdminSettings.Enabled = enable;

            if (changed)
            {
                databaseConfig.Save();
            }
            return true;
        }


        [WebMethod(EnableSession = true)]
        public bool SaveWebAdminSettings(string webAdminUrl)
        {
            IConfiguration databaseConfig = Configuration.GetConfiguration();
            WebAdminIntegrationSettings webAdminSettings = databaseConfig.WebAdminIntegrationSettings;
            
            bool changed = false;

            try
            { 
                if (false == String.Equals(webAdminSettings.Url, webAdminUrl))
                {
                    changed = true;
                    webAdminSettings.Url = webAdminUrl;
                }
            }
            finally
            {
                if (changed)
                {
                    databaseConfig.Save();
                }
            }
            return true;
        }

        private Dictionary<string, LIGSRepoStatusReturnValue> VerifyWARepositoriesWithLigs(string ligsURL, List<string> repoNames)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            string repoNameJSON = js.Serialize(repoNames);
            string encodedRepoNamesJSON = HttpServerUtility.UrlTokenEncode(System.Text.Encoding.UTF8.GetBytes(repoNameJSON));
            string baseConfigTestURL = ligsURL + "/test/Repositories" + "?" + encodedRepoNamesJSON;
            
            Dictionary<string, LIGSRepoStatusReturnValue> containerOfReturnValues = null;
            try
            {
                #region construct config test url to ligs
                WebRequest spRepositories = WebRequest.Create(baseConfigTestURL);
#if DEBUG_PING_TIMEOUT
                spRepositories.Timeout = defaultPingTimeoutValue;
#endif
                #endregion
                using (HttpWebResponse response1 = spRepositories.GetResponse() as HttpWebResponse)
                {
                    StreamReader sr1 = new StreamReader(response1.GetResponseStream());
                    string recievedResponse = sr1.ReadToEnd().ToString();
                    string repoTestJson = js.Deserialize<string>(recievedResponse);
                    containerOfReturnValues = js.Deserialize<Dictionary<string, LIGSRepoStatusReturnValue>>(repoTestJson);                    
                }
            }
            catch (Exception)
            {
            }
            return containerOfReturnValues;
        }

        private bool VerifyLIGSPassword(string ligsURL)
        {
            string baseConfigTestURL = CreateTestLIGSBaseConfigRequest(ligsURL);
            try
            {            
                #region http call to see if LIGS can access basic configuration file
                 WebRequest testBaseConfig = WebRequest.Create(baseConfigTestURL);
#if DEBUG_PING_TIMEOUT
                testBaseConfig.Timeout = defaultPingTimeoutValue;
#endif
                using (HttpWebResponse response1 = testBaseConfig.GetResponse() as HttpWebResponse)
                {
                    StreamReader sr1 = new StreamReader(response1.GetResponseStream());
                    string test1 = sr1.ReadToEnd().ToString(); ;
                    if (String.IsNullOrEmpty(test1))
                    {
                        return true;
                    }
                }
                #endregion
            }
            catch (System.Net.WebException)
            { 
            }
            return false;
        }

        private bool CanTileLIGSURL(string hostURL)
        {
            string tilingtestURL = hostURL + "/test/tiling";            
            
            WebRequest httpPingWebrequest = WebRequest.Create(tilingtestURL);
#if DEBUG_PING_TIMEOUT
            httpPingWebrequest.Timeout = defaultPingTimeoutValue;
#endif
            
            try
            { 
                #region http request to tile the LSTest document for ligs
                using (HttpWebResponse responSe = httpPingWebrequest.GetResponse() as HttpWebResponse)
                {
                    if (responSe.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                #endregion
            }
            catch (Exception)
            {
                return false;
            }
         }

        private bool CanPingLIGSURL(string hostURL)
        {
            string pingUrl = hostURL + "/ping/RequestPing";
            
            #region make a ping request
            WebRequest httpPingWebrequest = WebRequest.Create(pingUrl);
#if DEBUG_PING_TIMEOUT
            httpPingWebrequest.Timeout = defaultPingTimeoutValue;
#endif            
            try
            {
                using (HttpWebResponse responSe = httpPingWebrequest.GetResponse() as HttpWebResponse)
                {
                    if (responSe.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            #endregion
        }

        private string CreateTestLIGSBaseConfigRequest(string hostURL)
        {
            string baseConfigTestURL = hostURL + "/test/basic";
            baseConfigTestURL = baseConfigTestURL.Replace("\\", "/");


            string tr = IGSAccessDelegation.AccessDelegation.EncryptPassbook(new PassbookInfo()
                   {
                       Expiry = DateTime.Now.AddHours(0.25),
                       DocumentID = 1,
                       RepositoryGUID = Guid.NewGuid()
                   }, null);

            string accessCode = string.Format("{0}?{1}", baseConfigTestURL, tr);

            return accessCode;
        }
    }
}
