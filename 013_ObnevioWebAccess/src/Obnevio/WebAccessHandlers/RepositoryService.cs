/*
 * Serves repository-level web methods: login, change notifications for entries, password change
 * and listing writable volumes. `Login` hands the credentials to `ConnectionManager.Login`. On
 * success it builds a nested dictionary of feature rights, privileges, server features, database
 * options, connection options and mail availability for the client. The two notification methods
 * use the `EntryNotificationManager` that `GetInstance` returns for a database name.
 * `ChangePassword` checks that the new password and its confirmation match, calls `TestConnection`
 * with the old password, and only then sets the new password on the connected user. Five known COM
 * password errors are turned into localized messages.
 */
namespace Obnevio.WebAccessHandlers
{
    using System;
    using Obnevio.WebAccess.Common;
    using Obnevio.WebAccess.Common.Util;
    using Obnevio.WebAccess.Common.UserSettings;
    using System.Collections.Generic;
    using Obnevio.WebAccess.Common.Security;
    using LFSO91Lib;
    using System.Xml.XPath;
    using Obnevio.WebAccess.Resources;
    using System.Runtime.InteropServices;
    using System.Web;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;

    public class RepositoryService : BaseWAIHttpHandler, System.Web.SessionState.IReadOnlySessionState
    {
        [WAWebMethod]
        public Dictionary<string, object> Login(string repoName, string username, string password)
        {
            try
            {
                Dictionary<string, object> results = new Dictionary<string, object>();

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);

                // The repository is fetched before login so that `ConnectionManager.Login` can be
                // given it.
                Repository r = cm.GetRepositoryByNameEx(repoName, false);

                // Login is requested with the `ElectronicDocumentManagement` license type, and the
                // current request and response are passed along with the credentials.
                bool isLoggedIn = ConnectionManager.Login(r,
                                            username, password,
                                            License_Type.ElectronicDocumentManagement,
                                            System.Web.HttpContext.Current.Request,
                                            System.Web.HttpContext.Current.Response);

                if (isLoggedIn)
                {
                    // Connection login was successful.
                    r = cm.GetRepositoryByNameEx(repoName, false);
                    // `r` was fetched again just above, after the login succeeded, and its
                    // connection is the one queried for rights below.
                    LFConnection conn = ((LFConnection)r.Conn);

                    LFDatabase db = r.DB;

                    Dictionary<string, object> curUserFeatureRights = new Dictionary<string, object>();
                    // Each key is a client-facing name mapped to one feature right; note that
                    // "EditText" maps to `FRT_FEATURE_EDITIMAGELIST` and "Move" maps to
                    // `FRT_FEATURE_MOVEFILE`.
                    curUserFeatureRights["Scan"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_SCAN);
                    curUserFeatureRights["Import"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_IMPORT);
                    curUserFeatureRights["Search"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_SEARCH);
                    curUserFeatureRights["Print"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_PRINT);
                    curUserFeatureRights["Export"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_EXPORT);
                    curUserFeatureRights["EditText"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_EDITIMAGELIST);
                    curUserFeatureRights["Move"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_MOVEFILE);
                    curUserFeatureRights["Process"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_PROCESS);
                    curUserFeatureRights["MoreInfo"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_MOREINFO);
                    curUserFeatureRights["Delete"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_DELETE);
                    curUserFeatureRights["Migrate"] = conn.get_HasFeatureRight(Feature_Right.FRT_FEATURE_MIGRATE);

                    Dictionary<string, object> curUserPrivileges = new Dictionary<string, object>();
                    curUserPrivileges["ACL"] = conn.get_HasPrivilege(Privilege.PRV_CHANGE_ACL);
                    curUserPrivileges["Purge"] = conn.get_HasPrivilege(Privilege.PRV_PURGE_DELETED);
                    curUserPrivileges["FilterExp"] = conn.get_HasPrivilege(Privilege.PRV_SAVE_RESTRICTED_EXPORTS);
                    // "ManageRM" is answered by `PRV_SELECT_APPROVAL_FORM`.
                    curUserPrivileges["ManageRM"] = conn.get_HasPrivilege(Privilege.PRV_SELECT_APPROVAL_FORM);

                    curUserPrivileges["ManageTags"] = conn.get_HasPrivilege(Privilege.PRV_MANAGE_TAGS);

                    curUserPrivileges["DeleteVersion"] = conn.get_HasPrivilege(Privilege.PRV_DELETE_VERSION_HISTORY);
                    curUserPrivileges["EditVersionComment"] = conn.get_HasPrivilege(Privilege.PRV_EDIT_COMMENT);

                    Dictionary<string, object> serverFeatures = new Dictionary<string, object>();
                    // Server features are tested by their name strings.
                    serverFeatures["Mapi"] = r.Server.HasFeature("Mapi");
                    serverFeatures["HasRM"] = r.Server.HasFeature("Records Management");


                    Dictionary<string, object> databaseOptions = new Dictionary<string, object>();
                    databaseOptions["NARA"] = db.DatabaseOptions.TransferOrAccessionToNARA;
                    databaseOptions["WebDavServer"] = "";
                    // `WebDavServer` holds the server name only when this repository is the
                    // server's default database, compared case-insensitively ("Repo" matches
                    // "REPO"). Otherwise it stays as the empty string set above.
                    if (string.Equals(r.Name, r.Server.DefaultDatabase, StringComparison.InvariantCultureIgnoreCase))
                    {
                        databaseOptions["WebDavServer"] = r.Server.Name;
                    }
                    databaseOptions["HasRecyclebin"] = db.DatabaseOptions.UseRecycleBin;
                    // This is the number of watermarks that `GetEffectiveWatermarks` returns for
                    // this connection.
                    databaseOptions["GroupWatermarkCount"] = conn.GetEffectiveWatermarks().Count;

                    Dictionary<string, object> curConnOptions = new Dictionary<string, object>();
                    curConnOptions["User"] = conn.UserName;
                    curConnOptions["Database"] = conn.DatabaseName;
                    // `ReadonlyAccess` is true exactly when the connection holds a `WebAccess`
                    // license.
                    curConnOptions["ReadonlyAccess"] = conn.LicenseType == License_Type.WebAccess;
                    curConnOptions["SSLEnabled"] = conn.Secure;

                    Dictionary<string, object> webAccessOptions = new Dictionary<string, object>();
                    MailSettings mailSettings = WebAccess.Common.Configuration.GetConfiguration().MailSettings;
                    // Email is reported as available when `Verified` is "yes" in any letter case,
                    // or when the host and reply address pass `IsValidMailSetings`.
                    webAccessOptions["Email"] = mailSettings.Verified.Equals("yes", StringComparison.InvariantCultureIgnoreCase) ||
                        EmailHelper.IsValidMailSetings(mailSettings.Host, mailSettings.ReplyEmail);

                    // The six groups are returned under fixed keys, beside `LoggedIn`.
                    results["curUserFeatureRights"] = curUserFeatureRights;
                    results["curUserPrivileges"] = curUserPrivileges;
                    results["curConnOptions"] = curConnOptions;
                    results["serverFeatures"] = serverFeatures;
                    results["databaseOptions"] = databaseOptions;
                    results["webAccessOptions"] = webAccessOptions;

                    results["LoggedIn"] = true;
                }
                else
                {
                    // A failed login returns only `LoggedIn` = false, with none of the other keys.
                    results["LoggedIn"] = false;
                }

                return results;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool SubscribeEntryNotifications(string dbname, int entryId)
        {
            try
            {
                EntryNotificationManager notificationManager = EntryNotificationManager.GetInstance(dbname);
                // `GetInstance` can return null for a database name; the method then reports false
                // instead of throwing.
                if (notificationManager != null)
                {
                    return notificationManager.WatchEntry(dbname, entryId);
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }

        }


        [WAWebMethod]
        public Dictionary<string, object> GetEntryNotifications(string dbName, int entryId, string lastLoadTimeString)
        {
            try
            {
                Dictionary<string, object> results = new Dictionary<string, object>();
                EntryNotificationManager notificationManager = EntryNotificationManager.GetInstance(dbName);
                // "UTC" in the client's time string is replaced by "GMT", a zone designator that
                // `DateTime.Parse` recognizes. A string that still does not parse throws
                // `FormatException`, which the catch below standardizes.
                DateTime lastLoadTime = DateTime.Parse(lastLoadTimeString.Replace("UTC", "GMT"));

                // With no manager, `entryHasChanged` is false and `lastEventTime` is the empty
                // string.
                results["entryHasChanged"] = (notificationManager != null) && notificationManager.GetEntryHasChanged(dbName, entryId, lastLoadTime);
                results["entryId"] = entryId;
                results["lastEventTime"] = notificationManager == null ? "" : notificationManager.GetLastEventTime(entryId);
                // The inputs are echoed back under "in…" keys.
                results["inDBName"] = dbName;
                results["inEntryId"] = entryId;
                results["inlastLoadTimeString"] = lastLoadTimeString;

                return results;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool ChangePassword(Dictionary<string, object> obj)
        {
            try
            {
                // The request dictionary uses the keys "o", "n" and "c" for the old, new and
                // confirmed password. A missing key throws `KeyNotFoundException`, and a
                // non-string value throws `InvalidCastException`.
                string repository = (string)obj["repository"];
                string oldPassword = (string)obj["o"];
                string newPassword = (string)obj["n"];
                string confirmPassword = (string)obj["c"];
                string username = (string)obj["userName"];

                // The match check is an ordinal string compare, and it runs before any repository
                // work.
                if (newPassword != confirmPassword)
                {
                    throw new Exception(StringTable.GetString("PASSWORD_DO_NOT_MATCH_ERROR"));
                }

                WebAccessSession wsSession = WebAccessSession.GetSessionObject();

                Repository r = wsSession.ConnectionManager.GetRepositoryByNameEx(repository);
                LFConnection conn = r.Conn;
                // The old password is tested on the same server and repository with the
                // connection's `Secure` setting. If this throws, no password is changed.
                ConnectionManager.TestConnection(r.Server.Name, repository, username, oldPassword, conn.Secure);

                Logger.LogMessage(Logger.LogLevel.Information, "Change password attempt. Repository: {0} User name: {1}", repository, username);
                // The user whose password changes is the connection's own user, found by `UserID`;
                // the `username` argument is only passed to `TestConnection` and written to the
                // log.
                int trusteeId = conn.UserID;
                LFUser user = (LFUser)r.DB.GetTrusteeByID(trusteeId);

                // `set_AccountPassword` receives the old and new passwords, and the change is
                // committed by `Update`.
                user.set_AccountPassword(oldPassword, newPassword);
                user.Update();

                Logger.LogMessage(Logger.LogLevel.Information, "Change password successful. Repository: {0} User name: {1}", r.Name, username);

                return true;
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                // The COM error code is converted to a repository error number and compared
                // against five password errors. Exceptions thrown from this catch block are not
                // caught by the sibling catch below, so they skip `Standardize`.
                long lfErrorCode = ErrorHandler.ConvertToLfError(comEx.ErrorCode);
                if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_USERNAME_CONTAINED)
                {
                    throw new Exception(StringTable.GetString("PASSWORD_USERNAME_CONTAINED_ERROR"));
                }
                else if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_MINIMUM_LENGTH_EXCEPTION)
                {
                    throw new Exception(StringTable.GetString("PASSWORD_MINIMUM_LENGTH_EXCEPTION_ERROR"));
                }
                else if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_SIMPLE)
                {
                    throw new Exception(StringTable.GetString("PASSWORD_SIMPLE_ERROR"));
                }
                else if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_PREVIOUSLY_USED)
                {
                    throw new Exception(StringTable.GetString("PASSWORD_PREVIOUSLY_USED_ERROR"));
                }
                else if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_NOT_MATCH)
                {
                    throw new Exception(StringTable.GetString("OLD_PASSWORD_IS_INCORRECT_ERROR"));
                }
                else
                {
                    // An unmatched COM error is rethrown by `throw comEx`, which resets its stack
                    // trace.
                    throw comEx;
                }
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public object[] GetAllVolumes(string repoName)
        {
            try
            {
                WebAccessSession wsSession = WebAccessSession.GetSessionObject();
                LFDatabase repository = wsSession.ConnectionManager.GetRepositoryByName(repoName);
                // Only writable volumes are listed, and each must also grant the caller both the
                // create-folder right and the insert-entries right.
                ILFCollection volsCollection = repository.GetWritableVolumes();
                List<object> volumes = new List<object>();
                foreach (LFVolume vol in volsCollection)
                {
                    LFEffectiveRights curRight = vol.EffectiveRights;
                    if (
                        curRight.get_HasRight(Access_Right.ERT_ACL_CREATE_FOLDER) &&
                        curRight.get_HasRight(Access_Right.ERT_ACL_INSERT_ENTRIES)
                        )
                    {
                        // Each kept volume is sent as a dictionary holding only "name" and "id".
                        Dictionary<string, object> curVol = new Dictionary<string, object>();
                        curVol["name"] = vol.Name;
                        curVol["id"] = vol.ID;
                        volumes.Add(curVol);
                    }
                }
                return volumes.ToArray();
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
    }
}
