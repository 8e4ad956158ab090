/*
 * Web service used by a scanning client plugin to join or open a Web Access session.
 * GetNegotiationInfo hands out a sharing key in the form "key|machineTag" together with culture
 * details. Negotiate then tries, in order, a shared connection, auto logon, Windows authentication
 * and a login cached by an earlier Login call, stopping at the first that succeeds. Login and
 * Negotiate both check a feature right and disconnect when it is missing. When RSA login is
 * configured, passwords arrive Base64-encoded and RSA-encrypted: RetrievePublicKey gives the key
 * to clients and Decrypt reverses the encryption.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.ComponentModel;
using System;
using System.Reflection;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Scanning;
using Obnevio.WebAccess.Common.Util;
using System.Threading;
using System.Text;
using System.Web.Script.Services;

namespace Obnevio.WebAccess
{
    [System.Web.Script.Services.ScriptService]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [GenerateScriptType(typeof(ScanningFileImportData))]
    [ToolboxItem(false)]
    [WebService(Namespace = "http://www.docvendor.example/webservices/webaccess8/")]
    public class PluginService : WebService
    {
        /// <summary>
        /// Runs once per application domain before the service is first used. It records the
        /// version of the assembly containing ScanningService through SessionInfo; any failure is
        /// swallowed so the type still initialises instead of throwing TypeInitializationException.
        /// </summary>
        static PluginService()
        {
            try
            {
                Assembly a = Assembly.GetAssembly(typeof(ScanningService));
                SessionInfo.CacheVersion(string.Empty, a);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the sharing key, culture and language for the current session
        /// </summary>
        /// <param name="repository">current repository session</param>
        /// <param name="user">current session user</param>
        /// <param name="folderID"></param>
        /// <returns></returns>
        [WebMethod(EnableSession = true)]
        public NegotiationValues GetNegotiationInfo(string repository, string user, string folderID)
        {
            NegotiationValues retValues = new NegotiationValues();
            retValues.FolderID = folderID;

            // The connection key and the machine tag are joined with '|'; Negotiate splits on '|'
            // and uses the first part when there are exactly two.
            string sharingKey = ConnectionManager.GetConnectionManager(HttpContext.Current.Session).MakeAvailableForSharing();
            string machineTag = ConnectionManager.GetMachineTag(Context.Request, Context.Response);
            retValues.SharingKey = string.Format("{0}|{1}", sharingKey, machineTag);

            WebAccessSession.GetSessionObject();
            retValues.Repository = repository;
            retValues.User = user;

            retValues.CultureInfo = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            // LanguageCode is set only when the string table entry is not blank, otherwise it
            // stays null.
            if (Obnevio.WebAccess.Resources.StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING").Trim().Length > 0)
            {
                retValues.LanguageCode = Obnevio.WebAccess.Resources.StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING");
            }
            return retValues;
        }

        /// <summary>
        /// Logs in with explicit credentials. The returned value carries the connection's user
        /// name, a Warning flag when the password is due to expire, and MissingRight when the user
        /// lacks featureRight, in which case the session is disconnected again.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public ScanningDataResult<string> Login(string repositoryName, string userName, string password, LFSO91Lib.Feature_Right featureRight)
        {
            try
            {
                ConnectionManager connMgr = ConnectionManager.GetConnectionManager(Session);
                Repository rep = connMgr.GetRepositoryByNameEx(repositoryName, false);
                LFSO91Lib.License_Type licType = LFSO91Lib.License_Type.LFS_ANY_LICENSE;

                // The password as received (still encrypted when RSA login is on) is what gets
                // cached; Negotiate passes the cached value through Decrypt before using it.
                string unencryptedPassword = password;
                // Decrypt runs only when both user name and password are given; an empty pair
                // reaches LoginEx as is.
                if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
                {
                    password = Decrypt(password);
                }

                ConnectionManager.LoginEx(rep, userName, password, licType, LoginOptions.PasswordExpirationEnabled | LoginOptions.PasswordChangeEnabled,
                        HttpContext.Current.Request, HttpContext.Current.Response, false);
                // Looked up again after LoginEx so Conn refers to the connection the login
                // produced.
                rep = connMgr.GetRepositoryByNameEx(repositoryName, false);
                LFSO91Lib.LFConnection conn = rep.Conn;
                try
                {
                    // Failure to cache feature rights is ignored; the right is still queried
                    // below.
                    conn.CacheFeatureRights();
                }
                catch { }

                ScanningDataResult<string> result = new ScanningDataResult<string>(conn.UserName);
                // Flags is assigned here and OR-ed below, so an expiring password together with a
                // missing right yields Warning | MissingRight.
                if (conn.CheckPasswordExpiration())
                {
                    result.Flags = ScanningResultFlags.Warning;
                }
                if (!conn.get_HasFeatureRight(featureRight))
                {
                    result.Flags |= ScanningResultFlags.MissingRight;
                    connMgr.DisconnectAll();
                }
                else
                {
                    // Credentials are cached only when the right is present, so a login that was
                    // refused is never replayed by Negotiate.
                    SessionInfo.CacheLogin(userName, unencryptedPassword);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including a bad Base64 password from Decrypt, becomes a failed
                // result carrying the error.
                ScanningDataResult<string> result = new ScanningDataResult<string>();
                result.Success = false;
                result.AddError(ex);
                return result;
            }
        }

        /// <summary>
        /// Tries each way of getting a session without a password and reports how it went as
        /// ScanningNegotiationResults flags. Here login means "still needs a login". It starts true
        /// only for a configured repository, so for an unknown repository every attempt and the
        /// rights check are skipped and the result carries UnknownVersion without
        /// ValidRepositoryName.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public ScanningNegotiationResult Negotiate(string repository, ScanningNegotiationProperties properties, LFSO91Lib.Feature_Right featureRight)
        {
            ScanningNegotiationResult result = null;
            try
            {
                string sharingKey = properties.SharingKey;
                string user = properties.User;
                string challenge = properties.Challenge;
                string sessionUser = user;
                string publicKeyString = string.Empty;
                string sessionUID = string.Empty;

                Obnevio.WebAccess.Common.ConnectionManager connMgr = null;

                ScanningNegotiationResults negotiationResults = ScanningNegotiationResults.Default;

                string version = null;
                // A key with more than two parts is passed on whole, unsplit.
                if (sharingKey != null && sharingKey.Contains("|"))
                {
                    string[] keys = sharingKey.Split('|');
                    if (keys.Length == 2)
                    {
                        sharingKey = keys[0];
                    }
                }

                IRepositoryConfiguration repConfig;
                if (IConfiguration.TryRetrieveRepositoryConfiguration(repository, out repConfig))
                {
                    negotiationResults |= ScanningNegotiationResults.ValidRepositoryName;
                    connMgr = Obnevio.WebAccess.Common.ConnectionManager.GetConnectionManager(Session);
                    version = SessionInfo.GetVersion(connMgr, repository);
                }
                else
                {
                    version = SessionInfo.UnknownVersion;
                }

                bool login = connMgr != null;

                //Check cached SharingKey
                if (login && !string.IsNullOrEmpty(sharingKey))
                {
                    // Cleared before the attempt and set again on failure, so each later step runs
                    // only when every earlier one has failed.
                    login = false;
                    if(connMgr.ShareConnection(repository, user, sharingKey, repConfig, false))
                    {
                        negotiationResults |= ScanningNegotiationResults.BySharingKey;
                    }
                    else
                    {
                        login = true;
                    }
                }

                // Auto logon runs only when the repository configures it and the client has not
                // disabled it. repConfig is assigned here because login can be true only after the
                // configuration lookup succeeded.
                if (login && repConfig.AutoLogon != null && (properties.Options & ScanningNegotiationOptions.DisableAutoLogon) != ScanningNegotiationOptions.DisableAutoLogon)
                {
                    bool sameUser = true;
                    // When asked, auto logon is used only if its configured user name equals the
                    // client's user, ignoring case.
                    if ((properties.Options & ScanningNegotiationOptions.CheckAutoLogonUserName) == ScanningNegotiationOptions.CheckAutoLogonUserName)
                    {
                        sameUser = String.Compare(repConfig.AutoLogon.UserName, user, true) == 0;
                    }

                    if (sameUser)
                    {
                        login = false;
                        if (connMgr.AutoLogon(repository, string.Empty, repConfig, false, HttpContext.Current.Request, HttpContext.Current.Response))
                        {
                            negotiationResults |= ScanningNegotiationResults.ByAutoLogon;
                        }
                        else
                        {
                            login = true;
                        }
                    }
                }

                if (login && (properties.Options & ScanningNegotiationOptions.DisableWindowsAuthentication) != ScanningNegotiationOptions.DisableWindowsAuthentication)
                {
                    bool sameUser = true;
                    // The name check applies only when the request carries a WindowsIdentity; for
                    // any other principal, sameUser stays true.
                    if ((properties.Options & ScanningNegotiationOptions.CheckWindowsAuthenticationUserName) == ScanningNegotiationOptions.CheckWindowsAuthenticationUserName &&
                        HttpContext.Current != null && HttpContext.Current.User != null)
                    {
                        var identity = HttpContext.Current.User.Identity as System.Security.Principal.WindowsIdentity;
                        if (identity != null)
                        {
                            sameUser = CompareUserNames(identity.Name, user);
                        }
                    }

                    if (sameUser)
                    {
                        login = false;
                        if (connMgr.WindowsAuthenticationLogon(repository, false, HttpContext.Current.Request, HttpContext.Current.Response))
                        {
                            negotiationResults |= ScanningNegotiationResults.ByWindowsAuthentication;
                        }
                        else
                        {
                            login = true;
                        }
                    }
                }

                if (login && (properties.Options & ScanningNegotiationOptions.DisableLoginCache) != ScanningNegotiationOptions.DisableLoginCache)
                {
                    string cachedUser = string.Empty;
                    string cachedPassword = string.Empty;
                    // Uses the pair stored by Login, taking the client's form of the password
                    // through Decrypt again.
                    if (SessionInfo.RetrieveCachedLogin(out cachedUser, out cachedPassword) && !string.IsNullOrEmpty(cachedUser) && !string.IsNullOrEmpty(cachedPassword))
                    {
                        cachedPassword = Decrypt(cachedPassword);

                        LFSO91Lib.License_Type licType = LFSO91Lib.License_Type.LFS_ANY_LICENSE;
                        Repository rep = connMgr.GetRepositoryByNameEx(repository);
                        try
                        {
                            // LoginEx's result is inverted: true means logged in, so login becomes
                            // false. On an exception login stays true and the cache is cleared so
                            // the pair is not tried again.
                            login = !ConnectionManager.LoginEx(rep, cachedUser, cachedPassword, licType, LoginOptions.PasswordExpirationEnabled | LoginOptions.PasswordChangeEnabled,
                                HttpContext.Current.Request, HttpContext.Current.Response, false);
                        }
                        catch (Exception exc)
                        {
                            ScanningDebug.LogScanningMessage(exc.Message);
                            Obnevio.WebAccess.Common.Logger.LogException(exc);
                            SessionInfo.ClearLoginCache();
                        }

                        // Set whenever a cached pair was tried, whether or not it worked.
                        negotiationResults |= ScanningNegotiationResults.ByLoginCache;
                    }
                }

                if (login)
                {
                    negotiationResults |= ScanningNegotiationResults.NotLoggedIn;
                    // A session that is not logged in gets the public key only when RSA login is
                    // configured, so the client knows to encrypt its password.
                    if (Configuration.GetConfiguration().ScanningSettings.RsaLogin)
                    {
                        publicKeyString = RetrievePublicKey();
                        negotiationResults |= ScanningNegotiationResults.PublicKeyRequired;
                    }
                }
                else if (connMgr != null)
                {
                    // Reached after any successful attempt. Feature rights, password expiry and
                    // the user name come from the live connection.
                    Repository rep = connMgr.GetRepositoryByNameEx(repository);
                    LFSO91Lib.LFConnection conn = rep.Conn;
                    try
                    {
                        conn.CacheFeatureRights();
                    }
                    catch { }

                    sessionUser = conn.UserName;
                    if (conn.CheckPasswordExpiration())
                    {
                        negotiationResults |= ScanningNegotiationResults.PasswordExpired;
                    }

                    if (!conn.get_HasFeatureRight(featureRight))
                    {
                        negotiationResults |= ScanningNegotiationResults.MissingRight;
                        // The public key is added unless already present, and the session is then
                        // disconnected.
                        if (string.IsNullOrEmpty(publicKeyString))
                        {
                            publicKeyString = RetrievePublicKey();
                            negotiationResults |= ScanningNegotiationResults.PublicKeyRequired;
                        }
                        connMgr.DisconnectAll();
                    }
                    else
                    {
                        ScanningPerformance.NotifyScanningLogin();
                    }

                    // The local COM reference is released once its values have been read.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(conn);
                }


                result = new ScanningNegotiationResult(SessionInfo.WebAccessVersion,
                        version,
                        sessionUser,
                        sessionUID,
                        publicKeyString,
                        negotiationResults);

                // MissingRight is copied into the generic result flags as well, matching what
                // Login reports.
                if ((negotiationResults & ScanningNegotiationResults.MissingRight) == ScanningNegotiationResults.MissingRight)
                {
                    result.Flags |= ScanningResultFlags.MissingRight;
                }
            }
            catch (Exception ex)
            {
                result = new ScanningNegotiationResult(ex);
            }

            return result;
        }

        /// <summary>
        /// Disconnects every connection of the session; repositoryName is not consulted.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public ScanningResult Logout(string repositoryName)
        {
            try
            {
                ConnectionManager connMgr = ConnectionManager.GetConnectionManager(Session);
                connMgr.DisconnectAll();
                return ScanningResult.Default;
            }
            catch (Exception)
            {
                return new ScanningResult() { Success = false };
            }
        }


        private string Decrypt(string password)
        {
            // With RSA login off, passwords travel and are used exactly as sent.
            if (!Configuration.GetConfiguration().ScanningSettings.RsaLogin)
            {
                return password;
            }

            byte[] decryptedPassword = null;
            // RetrievePublicKey gets its provider through the same call on the application state,
            // and the client encrypts with the key it hands out.
            System.Security.Cryptography.RSACryptoServiceProvider asyncKey = SessionInfo.RetrieveRsaProvider(Application);
            byte[] encryptedPassword = System.Convert.FromBase64String(password);
            // Base64, then RSA with PKCS#1 v1.5 padding (false disables OAEP), then UTF-8. Throws
            // on bad Base64. A password that doesn't decrypt (a wrong key) becomes a random one, so
            // that the login fails as for a wrong password and tells nothing of the decryption.
            try
            {
                decryptedPassword = asyncKey.Decrypt(encryptedPassword, false);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return Guid.NewGuid().ToString("N");
            }
            return Encoding.UTF8.GetString(decryptedPassword);
        }

        /// <summary>
        /// Compares a Windows identity name with the client's user name, ignoring case. If exactly
        /// one of the two is empty, they differ.
        /// </summary>
        private bool CompareUserNames(string windowsUser, string authenticatedUser)
        {
            if (string.IsNullOrEmpty(windowsUser) ^ string.IsNullOrEmpty(authenticatedUser))
            {
                return false;
            }
            if (string.Compare(windowsUser, authenticatedUser, true) == 0)
            {
                return true;
            }
            if (authenticatedUser.Contains("\\") && !windowsUser.Contains("\\"))
            {
                //The windows user is not in DOM\\ format, so trim the \
                string[] splitUser = authenticatedUser.Split('\\');
                if (string.Compare(splitUser[1], windowsUser, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ToXmlString(false) exports only the public modulus and exponent as XML, never the
        /// private parameters.
        /// </summary>
        private string RetrievePublicKey()
        {
            System.Security.Cryptography.RSACryptoServiceProvider asymmetricKey = SessionInfo.RetrieveRsaProvider(Application);
            return asymmetricKey.ToXmlString(false);
        }
    }

    #region Misc
    /// <summary>
    /// Plain public fields, serialised as they are in the GetNegotiationInfo response.
    /// </summary>
    public class NegotiationValues
    {
        public string SharingKey;
        public string CultureInfo;
        public string LanguageCode;
        public string User;
        public string Repository;
        public string FolderID;
    }

    public class RetValues
    {
        public bool success;
        public string message;
        public List<int> folders;
    }
    #endregion
}
