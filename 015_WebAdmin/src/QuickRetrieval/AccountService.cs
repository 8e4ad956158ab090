/*
 * Serves the admin web UI's account pages. Each request about users, groups, Windows and LDAP
 * accounts, server profiles or account settings becomes a call on a repository handler. Every
 * handler comes from a connection that the session's ConnectionCache resolves for the given server
 * and repository name, so every call needs Context with a live session. List methods hand the
 * handler's array, together with the request data, to JqGridHandler, and some add an enablePaste
 * flag read from the session's ClipboardCache, which the Copy methods fill and the Paste methods
 * read. Several calls open a Windows context from the serialized connection before their handler
 * or directory work and dispose it afterward, and SearchWindowsAccount queries the directory
 * itself with an escaped LDAP filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Holds no state of its own besides Context. Connections and handlers are looked up again on
    /// every call, so each result reflects whatever the session's caches hold at that moment.
    /// </summary>
    public class AccountService : QuickRetrievalType
    {
        private const int IPAD_LIMIT_NUMBER = 50;

        /// <summary>
        /// Leaves Context as the base constructor sets it. Every method below reads
        /// Context.Session, so an instance built this way needs Context assigned before any call.
        /// </summary>
        public AccountService()
            : base()
        {
        }

        /// <summary>
        /// Binds the service to one request's HttpContext. The session taken from it selects the
        /// connection cache and clipboard cache that all methods use.
        /// </summary>
        public AccountService(HttpContext c) 
        {
            this.Context = c;
        }

        /// <summary>
        /// Each Get...Handler accessor repeats the same lookup: the session's ConnectionCache
        /// returns the connection for the server and repository pair, and the accessor asks that
        /// connection for one kind of handler. The trustee handler here is the general one, used
        /// for settings, rights, audit, tags and search.
        /// </summary>
        private ITrustee GetTrusteeHandler(string serverName, string repoName)
        {
            IRepositoryConnection tmpConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, this.Context.Session);
            return tmpConnection.Trustee();
        }

        /// <summary>
        /// Same lookup, returning the server profile handler. It serves the profile get, set,
        /// create and delete calls and also the LDAP host list in GetDomainList.
        /// </summary>
        private IServerProfile GetServerProfileHandler(string serverName, string repoName)
        {
            IRepositoryConnection tmpConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, this.Context.Session);
            return tmpConnection.ServerProfile();
        }

        /// <summary>
        /// Returns the user handler typed as ITrustee. SetNamedUserStatus casts this result to
        /// LFUserHandler, and that cast throws InvalidCastException if the connection supplies
        /// another type.
        /// </summary>
        private ITrustee GetUserHandler(string serverName, string repoName)
        {
            IRepositoryConnection tmpConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, this.Context.Session);
            return tmpConnection.LFUser();
        }

        /// <summary>
        /// Group counterpart of GetUserHandler. SetUserGroups casts its result to LFGroupHandler.
        /// </summary>
        private ITrustee GetGroupHandler(string serverName, string repoName)
        {
            IRepositoryConnection tmpConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, this.Context.Session);
            return tmpConnection.LFGroup();
        }

        /// <summary>
        /// Windows account handler. SetWindowsLDAPNamedUserStatus casts its result to
        /// TrusteeHandlerWindowsLDAPBase.
        /// </summary>
        private ITrustee GetWindowsHandler(string serverName, string repoName)
        {
            IRepositoryConnection tmpConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, this.Context.Session);
            return tmpConnection.LFWindows();
        }

        /// <summary>
        /// LDAP account handler, used by the LDAP list and by LDAP paste.
        /// </summary>
        private ITrustee GetLDAPHandler(string serverName, string repoName)
        {
            IRepositoryConnection tmpConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, this.Context.Session);
            return tmpConnection.LFLDAP();
        }

        /// <summary>
        /// Same lookup as the accessors above. Both of its callers, SaveNamedInfo and
        /// UpdateLDAPNames, cast the result to TrusteeHandlerWindowsLDAPBase.
        /// </summary>
        private ITrustee GetWindowsLDAPHandler(string server, string repository){
            var connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(server, repository, Context.Session);
            return connection.LFWindowsLDAP();
        }

        /// <summary>
        /// Passes sid unchanged to the trustee handler and returns the privileges it reports for
        /// that account.
        /// </summary>
        public SessionPriviliegs GetPriInfo(string serverName, string repoName, string sid)
        {
            return GetTrusteeHandler(serverName, repoName).GetPriInfo(sid);
        }

        public WebAdminShared.DataObjects.WebTrustee[] GetLfGroupsList(string serverName, string repoName)
        {
            return GetGroupHandler(serverName, repoName).GetList();
        }

        /// <summary>
        /// Unlike the Windows and LDAP lists, paste is enabled here whenever any ObnevioGroups
        /// clipboard entry exists; no check is made on the source repository or on duplicate IDs.
        /// Assigning a new userdata dictionary replaces anything Process may have put there.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebTrustee> GetLfGroupsListJq(string serverName, string repoName, JqRequestData reqData)
        {
            var list = this.GetGroupHandler(serverName, repoName).GetList();
            var result = new JqGridHandler().Process(reqData, list.ToList());
            result.userdata = new Dictionary<string, object>();
            bool enablePaste = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.ObnevioGroups) != null;
            result.userdata["enablePaste"] = enablePaste;
            return result;
        }

        public string[] GetWatermarks(string serverName, string repoName, string id)
        {
            return GetTrusteeHandler(serverName, repoName).GetWatermarksByGroupID(id);
        }

        /// <summary>
        /// Lists LDAP accounts for the grid and derives enablePaste from the LdapAccounts clipboard
        /// entry. The handler's GetList receives reqData directly, and reqData is then applied
        /// again through JqGridHandler.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebTrustee> GetLdapUserList(string server, string repository, JqRequestData reqData)
        {
            // The Windows context is held only around the handler call and is released in the
            // finally, even when GetList throws. The grid and clipboard work below runs after it
            // is gone.
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            WebTrustee[] list;
            try
            {
                list = this.GetLDAPHandler(server, repository).GetList(reqData);
            }
            finally
            {
                if (imp != null)
                    imp.Dispose();
            }
            var result = new JqGridHandler().Process(reqData, list.ToList());

            // Starts true, so a missing clipboard cache leaves paste enabled. Each branch below
            // can only clear it.
            bool enablePaste = true;
            ClipboardCache clipBoard = ClipboardCache.GetCurrent(Context.Session);
            if(clipBoard!=null)
            {
                ClipboardObject userCopyObject = clipBoard.GetObject(ClipboardObjectType.LdapAccounts);
                // A null entry and an entry whose IDs array is empty are treated alike: both
                // disable paste.
                if (userCopyObject != null && userCopyObject.IDs.Length != 0)
                {
                    // Example: items copied from server A, repository R. Viewing A/R gives false.
                    // Viewing B/R or A/S gives true before the duplicate check.
                    enablePaste = userCopyObject.ServerName != server || userCopyObject.RepoName != repository;
                    if (enablePaste) // only if copied from another server or repository we check whether the IDs already exist.
                    {
                        // Scans the handler's full array rather than the processed grid rows, so a
                        // matching ID anywhere in it disables paste. The first match ends the
                        // scan.
                        foreach (WebTrustee item in list)
                        {
                            if (Array.IndexOf(userCopyObject.IDs, item.ID) != -1)
                            {
                                enablePaste = false;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    enablePaste = false;
                }
            }
            result.userdata = new Dictionary<string, object>();
            result.userdata["enablePaste"] = enablePaste;
            return result;
        }

        /// <summary>
        /// Server profiles get no paste flag; the grid result is returned as Process builds it.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebServerProfile> GetServerProfilesList(string server, string repository, JqRequestData reqData)
        {
            var list = GetServerProfileHandler(server, repository).GetServerProfilesList();
            return new JqGridHandler().Process(reqData, list.ToList());
        }

        /// <summary>
        /// Local user counterpart of GetLfGroupsListJq: paste is enabled whenever an ObnevioUsers
        /// clipboard entry exists, with no repository or duplicate check.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebTrustee> GetLfUserList(string server, string repository, JqRequestData reqData)
        {
            var list = GetUserHandler(server, repository).GetList();
            var result = new JqGridHandler().Process(reqData, list.ToList());
            result.userdata = new Dictionary<string, object>();
            bool enablePaste = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.ObnevioUsers) != null;
            result.userdata["enablePaste"] = enablePaste;
            return result;
        }

        /// <summary>
        /// showSysAttr and reqData both go to the handler, and reqData is applied once more by
        /// JqGridHandler to the returned list.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebAttributes> GetAccountAttributesList(string server, string repository, string id, bool showSysAttr, JqRequestData reqData)
        {
            var list = GetTrusteeHandler(server, repository).GetAccountAttributesList(id, showSysAttr, reqData);
            return new JqGridHandler().Process(reqData, list.ToList());
        }

        /// <summary>
        /// The three attribute mutators forward id and the attribute data unchanged. This class
        /// adds no checks of its own, so any validation belongs to the trustee handler.
        /// </summary>
        public void AddAccountAttributes(string server, string repository, string id, WebAttributes attrInfo)
        {
            GetTrusteeHandler(server, repository).AddAccountAttributes(id, attrInfo);
        }

        public void RemoveAccountAttributes(string server, string repository, string id, WebAttributes[] list)
        {
            GetTrusteeHandler(server, repository).RemoveAccountAttributes(id, list);
        }

        public void ModifyAccountAttributes(string server, string repository, string id, WebAttributes attrInfo)
        {
            GetTrusteeHandler(server, repository).ModifyAccountAttributes(id, attrInfo);
        }

        /// <summary>
        /// Server profiles are keyed by int ids, whereas trustees in the other methods use string
        /// ids.
        /// </summary>
        public WebAdminShared.DataObjects.WebServerProfile GetServerProfilesInfo(string server, string repository, int id)
        {
            return GetServerProfileHandler(server, repository).GetServerProfilesInfo(id);
        }

        public void SetServerProfilesInfo(string server, string repository, int id, WebServerProfile info)
        {
            GetServerProfileHandler(server, repository).SetServerProfilesInfo(id, info);
        }


        public int CreateServerProfiles(string server, string repository, WebServerProfile info)
        {
            return GetServerProfileHandler(server, repository).CreateServerProfiles(info);
        }

        /// <summary>
        /// The whole idList array goes to the handler in a single call.
        /// </summary>
        public void DeleteServerProfiles(string server, string repository, int[] idList)
        {
            GetServerProfileHandler(server, repository).DeleteServerProfiles(idList);
        }

        /// <summary>
        /// Applies the same paste rules as GetLdapUserList, but to the WindowsAccounts clipboard
        /// entry. Here the handler call runs without opening a Windows context.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebTrustee> GetWindowsUserList(string server, string repository, JqRequestData reqData)
        {
            var list = GetWindowsHandler(server, repository).GetList(reqData);
            var result = new JqGridHandler().Process(reqData, list.ToList());
            // A missing clipboard cache leaves this true. An absent or empty entry sets it false
            // below.
            bool enablePaste = true;
            ClipboardCache clipBoard = ClipboardCache.GetCurrent(Context.Session);
            if (clipBoard != null) 
            {
                ClipboardObject userCopyObject = clipBoard.GetObject(ClipboardObjectType.WindowsAccounts);
                if (userCopyObject != null && userCopyObject.IDs.Length != 0) 
                {
                    enablePaste = userCopyObject.ServerName != server || userCopyObject.RepoName != repository;
                    if (enablePaste) // only if copied from another server or repository we check whether the IDs already exist.
                    {
                        // Example: clipboard IDs {sidA, sidB} copied from another repository, with
                        // sidB present in the list, gives false. With no overlap, paste stays
                        // enabled.
                        foreach (WebTrustee item in list)
                        {
                            if (Array.IndexOf(userCopyObject.IDs, item.ID) != -1)
                            {
                                enablePaste = false;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    enablePaste = false;
                }
            }
            result.userdata = new Dictionary<string, object>();
            result.userdata["enablePaste"] = enablePaste;
            return result;
        }

        /// <summary>
        /// Tags are fetched by id alone; reqData only shapes the grid built from them.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebSecueTag> GetTagsList(string server, string repository, string id, JqRequestData reqData)
        {
            var list = GetTrusteeHandler(server, repository).GetTagsList(id);
            return new JqGridHandler().Process(reqData, list.ToList());
        }
        /// <summary>
        /// Sends the whole WebTrustee as the assignment data for account id.
        /// </summary>
        public void SetassignTag(string server, string repository, string id, WebTrustee info)
        {
            GetTrusteeHandler(server, repository).SetassignTag(id, info);
        }

        /// <summary>
        /// Returns the handler's array directly, without grid processing, as GetEffectiveAuthList
        /// does below.
        /// </summary>
        public EffectiveInfo[] GetEffectiveTags(string server, string repository, string id)
        {
            return GetTrusteeHandler(server, repository).GetEffectiveTags(id);
        }

        public WebAdminShared.DataObjects.WebAuthInheritList GetEffectiveAuthList(string server, string repository, string id)
        {
            return GetTrusteeHandler(server, repository).GetEffectiveAuthList(id);
        }

        public void SetWindowsAccountGeneralInfo(string server, string repository, string id, WebWindowsUser info)
        {
            // The handler call runs inside the Windows context taken from the serialized
            // connection. The context is then disposed in a finally, so also when the call
            // throws.
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try
            {
                GetWindowsHandler(server, repository).SetGeneralInfo(id, info);
            }
            finally
            {
                if (imp != null)
                    imp.Dispose();
            }
        }

        /// <summary>
        /// The result is held in a local so the context can be disposed before returning. An
        /// exception from the handler still passes through the finally.
        /// </summary>
        public WebAdminShared.DataObjects.WebTrustee GetWindowsAccountGeneralInfo(string server, string repository, string id)
        {
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            WebTrustee info;
            try
            {
                info = GetWindowsHandler(server, repository).GetGeneralInfo(id);
            }
            finally
            {
                if (imp != null)
                    imp.Dispose();
            }

            return info;
        }

        /// <summary>
        /// readOnlyAccess goes to the trustee handler together with the authentication type;
        /// nothing is returned.
        /// </summary>
        public void SetWindowsAuthentication(string server, string repository, string id, WebAdminShared.DataObjects.WebAuthenticationType info, bool readOnlyAccess)
        {
            GetTrusteeHandler(server, repository).SetWindowsAuthentication(id, info, readOnlyAccess);
        }

        /// <summary>
        /// Rights info, group lists and group members are all read by id from the trustee handler,
        /// not from the group or user handlers.
        /// </summary>
        public WebAdminShared.DataObjects.WebAccountRightsInfo GetAccountRightsInfo(string server, string repository, string id)
        {
            return GetTrusteeHandler(server, repository).GetAccountRightsInfo(id);
        }

        public WebAdminShared.DataObjects.GroupInheritList GetGroupList(string server, string repository, string id)
        {
            return GetTrusteeHandler(server, repository).GetGroupList(id);
        }

        public WebAdminShared.DataObjects.GroupMembers GetGroupMembers(string server, string repository, string id)
        {
            return GetTrusteeHandler(server, repository).GetGroupMembers(id);
        }

        /// <summary>
        /// Both group setters return the GroupMembers object the handler produces, so the caller
        /// receives the state after the change rather than its own input.
        /// </summary>
        public WebAdminShared.DataObjects.GroupMembers SetGroupMembers(string server, string repository, string id, WebLFGroup info)
        {
            return GetTrusteeHandler(server, repository).SetGroupMembers(id, info);
        }

        public WebAdminShared.DataObjects.GroupMembers SetGroupLinkAccounts(string server, string repository, string id, WebLFGroup info)
        {
            return GetTrusteeHandler(server, repository).SetGroupLinkAccounts(id, info);
        }

        /// <summary>
        /// In the password policy and lockout pairs, the setters also return the handler's reply
        /// object, not the info they were given.
        /// </summary>
        public WebAdminShared.DataObjects.PasswordPolicyInfo GetPasswordPolicyInfo(string server, string repository)
        {
            return GetTrusteeHandler(server, repository).GetPasswordPolicyInfo();
        }

        public WebAdminShared.DataObjects.PasswordPolicyInfo SetPasswordPolicyInfo(string server, string repository, WebAdminShared.DataObjects.PasswordPolicyInfo info)
        {
            return GetTrusteeHandler(server, repository).SetPasswordPolicyInfo(info);
        }

        public WebAdminShared.DataObjects.AccountLockoutInfo GetAccountLockoutInfo(string server, string repository)
        {
            return GetTrusteeHandler(server, repository).GetAccountLockoutInfo();
        }

        public WebAdminShared.DataObjects.AccountLockoutInfo SetAccountLockoutInfo(string server, string repository, WebAdminShared.DataObjects.AccountLockoutInfo info)
        {
            return GetTrusteeHandler(server, repository).SetAccountLockoutInfo(info);
        }

        /// <summary>
        /// Effective rights come from the handler as one list object, without grid processing.
        /// </summary>
        public WebAdminShared.DataObjects.WebEffectiveRightsList GetEffectiveRights(string server, string repository, string id)
        {
            return GetTrusteeHandler(server, repository).GetEffectiveRights(id);
        }

        /// <summary>
        /// trusteeInfo carries the new rights for account id; nothing is returned.
        /// </summary>
        public void SetRightsInfo(string server, string repository, string id, WebTrustee trusteeInfo)
        {
            GetTrusteeHandler(server, repository).SetRightsInfo(id, trusteeInfo);
        }

        /// <summary>
        /// Unlike SetAuditInfo, reading audit info runs inside the Windows context, which the
        /// finally releases even on failure.
        /// </summary>
        public AuditInfo GetAuditInfo(string server, string repository, string id)
        {
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            AuditInfo auditInfo;
            try
            {
                auditInfo = GetTrusteeHandler(server, repository).GetAuditInfo(id);
            }
            finally
            {
                if (imp != null)
                    imp.Dispose();
            }

            return auditInfo;
        }

        public void SetAuditInfo(string server, string repository, string id, AuditInfo info)
        {
            GetTrusteeHandler(server, repository).SetAuditInfo(id, info);
        }

        /// <summary>
        /// User and group deletes go through their own handlers, while named-user add and delete
        /// below go through the trustee handler. Each of these calls receives the full sid array at
        /// once.
        /// </summary>
        public void DeleteUsers(string server, string repository, string[] sid)
        {
            GetUserHandler(server, repository).Delete(sid);
        }

        public void DeleteGroups(string server, string repository, string[] sid)
        {
            GetGroupHandler(server, repository).Delete(sid);
        }

        public void AddNamedUsers(string server, string repository, string[] sid)
        {
            GetTrusteeHandler(server, repository).AddNamedUsers(sid);
        }

        public void DeleteNamedUsers(string server, string repository, string[] sid)
        {
            GetTrusteeHandler(server, repository).DeleteNamedUsers(sid);
        }

        /// <summary>
        /// Returns the string the Windows handler gives back for the new account. The value is read
        /// inside the try and returned only after the context is disposed.
        /// </summary>
        public string AddWindowsLdapAccount(string server, string repository, WebWindowsUser info)
        {
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            string sid;
            try
            {
                sid = GetWindowsHandler(server, repository).AddWindowsLdapAccount(info);
            }
            finally
            {
                if (imp != null)
                    imp.Dispose();
            }
            return sid;
        }

        /// <summary>
        /// The context is taken before the handler lookup and cast, and is disposed after
        /// SetNamedUserStatus returns.
        /// </summary>
        public void SetWindowsLDAPNamedUserStatus(string server, string repository, WebWindowsUser info){
            var cur = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);


            ((RepAccessInterface.TrusteeHandlerWindowsLDAPBase)this.GetWindowsHandler(server, repository)).SetNamedUserStatus(info);

            if(cur != null)
                cur.Dispose();

        }

        /// <summary>
        /// Deleting Windows or LDAP accounts opens no Windows context here, unlike adding them.
        /// </summary>
        public void DeleteWindowsLdapAccounts(string server, string repository, string[] sid)
        {
            GetWindowsHandler(server, repository).DeleteWindowsLdapAccounts(sid);
        }

        /// <summary>
        /// Returns the string produced by the user handler's Add; AddGroup below does the same for
        /// groups.
        /// </summary>
        public string AddUser(string server, string repository, WebLfUser user)
        {
            return GetUserHandler(server, repository).Add(user);
        }

        /// <summary>
        /// Casts to LFUserHandler before calling SetNamedUserStatus. Any other handler type from
        /// the connection makes the cast throw InvalidCastException.
        /// </summary>
        public void SetNamedUserStatus(string server, string repository, WebLfUser user)
        {
            ((RepAccessInterface.LFUserHandler)this.GetUserHandler(server, repository)).SetNamedUserStatus(user);
        }

        public string AddGroup(string server, string repository, WebLFGroup group)
        {
            return GetGroupHandler(server, repository).Add(group);
        }

        /// <summary>
        /// The group handler is cast to LFGroupHandler, and sid names the user whose group
        /// membership is set from info.
        /// </summary>
        public void SetUserGroups(string server, string repository, string sid, WebLfUser info)
        {
            var group = ((RepAccessInterface.LFGroupHandler)this.GetGroupHandler(server, repository));
            group.SetUserGroups(sid, info);
        }

        /// <summary>
        /// The policy is returned as a WebLfUser object and comes from the trustee handler, not the
        /// user handler.
        /// </summary>
        public WebLfUser GetPasswordPolicy(string server, string repository)
        {
            return GetTrusteeHandler(server, repository).GetPasswordPolicy();
        }

        public WebTrustee GetUserGeneralInfo(string server, string repository, string sid)
        {
            return GetUserHandler(server, repository).GetGeneralInfo(sid);
        }

        /// <summary>
        /// General info for groups and users is read by sid. The setters return the WebTrustee the
        /// handler produces after saving.
        /// </summary>
        public WebTrustee GetGroupGeneralInfo(string server, string repository, string sid)
        {
            return GetGroupHandler(server, repository).GetGeneralInfo(sid);
        }

        public WebTrustee SetGroupGeneralInfo(string server, string repository, string id, WebLFGroup info)
        {
            return GetGroupHandler(server, repository).SetGeneralInfo(id, info);
        }

        public WebTrustee SetUserGeneralInfo(string server, string repository, string sid, WebLfUser info)
        {
            return GetUserHandler(server, repository).SetGeneralInfo(sid, info);
        }

        /// <summary>
        /// type is an int passed unchanged to the handler here and in SetReasons and
        /// GetEffectiveReasons.
        /// </summary>
        public WebAuditReason GetReasons(string server, string repository, string sid, int type)
        {
            return GetTrusteeHandler(server, repository).GetReasons(sid, type);
        }

        public WebAuditReason SetReasons(string server, string repository, string sid, WebEditAuditEvent reasons, int type)
        {
            return GetTrusteeHandler(server, repository).SetReasons(sid, reasons, type);
        }

        public EffectiveInfo[] GetEffectiveReasons(string server, string repository, string sid, int type)
        {
            return GetTrusteeHandler(server, repository).GetEffectiveReasons(sid, type);
        }

        /// <summary>
        /// Watermark info is read and written by sid, and the setter returns the handler's reply.
        /// </summary>
        public WebWatermarks GetWatermarksInfo(string server, string repository, string sid)
        {
            return GetTrusteeHandler(server, repository).GetWatermarksInfo(sid);
        }

        public WebWatermarks SetWatermarksInfo(string server, string repository, string sid, WebWatermarks info)
        {
            return GetTrusteeHandler(server, repository).SetWatermarksInfo(sid, info);
        }

        /// <summary>
        /// Copy records only the source server, repository and ids in the session clipboard under
        /// ObnevioUsers. Nothing is read from the repository at copy time.
        /// </summary>
        public void CopyUsers(string server, string repository, string[] ids)
        {
            ClipboardObject clip = new ClipboardObject();
            clip.ServerName = server;
            clip.RepoName = repository;
            clip.IDs = ids;

            ClipboardCache.GetCurrent(Context.Session).SetObject(clip, ClipboardObjectType.ObnevioUsers);
        }

        /// <summary>
        /// Paste needs two connections: the source one, rebuilt from the clipboard entry's server
        /// and repository, and the target one from the arguments. The target handler receives the
        /// entry and the source connection and does the transfer. With no ObnevioUsers entry,
        /// nothing happens.
        /// </summary>
        public void PasteUsers(string serverName, string repoName)
        {
            ClipboardObject sourceItem = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.ObnevioUsers);
            if (sourceItem != null)
            {
                IRepositoryConnection sourceConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(sourceItem.ServerName, sourceItem.RepoName, Context.Session);

                GetUserHandler(serverName, repoName).Paste(sourceItem, sourceConnection);
            }
        }

        /// <summary>
        /// Same pattern for groups under ObnevioGroups, the type that GetLfGroupsListJq checks to
        /// enable paste.
        /// </summary>
        public void CopyGroups(string server, string repository, string[] ids)
        {
            ClipboardObject clip = new ClipboardObject();
            clip.ServerName = server;
            clip.RepoName = repository;
            clip.IDs = ids;

            ClipboardCache.GetCurrent(Context.Session).SetObject(clip, ClipboardObjectType.ObnevioGroups);
        }

        /// <summary>
        /// Mirrors PasteUsers. Nothing here stops the source and target from being the same server
        /// and repository.
        /// </summary>
        public void PasteGroups(string serverName, string repoName)
        {
            ClipboardObject sourceItem = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.ObnevioGroups);
            if (sourceItem != null)
            {
                IRepositoryConnection sourceConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(sourceItem.ServerName, sourceItem.RepoName, Context.Session);
                GetGroupHandler(serverName, repoName).Paste(sourceItem, sourceConnection);
            }
        }

        /// <summary>
        /// Windows accounts use the WindowsAccounts clipboard type, which GetWindowsUserList and
        /// HasWindowsClipboardObjects read.
        /// </summary>
        public void CopyWindowsAccount(string server, string repository, string[] ids)
        {
            ClipboardObject clip = new ClipboardObject();
            clip.ServerName = server;
            clip.RepoName = repository;
            clip.IDs = ids;

            ClipboardCache.GetCurrent(Context.Session).SetObject(clip, ClipboardObjectType.WindowsAccounts);
        }

        /// <summary>
        /// Paste runs here without a Windows context, unlike AddWindowsLdapAccount.
        /// </summary>
        public void PasteWindowsAccount(string serverName, string repoName)
        {
            ClipboardObject sourceItem = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.WindowsAccounts);
            if (sourceItem != null)
            {
                IRepositoryConnection sourceConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(sourceItem.ServerName, sourceItem.RepoName, Context.Session);
                GetWindowsHandler(serverName, repoName).Paste(sourceItem, sourceConnection);
            }
        }

        /// <summary>
        /// LDAP accounts use the LdapAccounts type, which GetLdapUserList reads when deciding
        /// enablePaste.
        /// </summary>
        public void CopyLdapAccount(string server, string repository, string[] ids)
        {
            ClipboardObject clip = new ClipboardObject();
            clip.ServerName = server;
            clip.RepoName = repository;
            clip.IDs = ids;

            ClipboardCache.GetCurrent(Context.Session).SetObject(clip, ClipboardObjectType.LdapAccounts);
        }

        /// <summary>
        /// The target is the LDAP handler; the source connection comes from the stored server and
        /// repository.
        /// </summary>
        public void PasteLdapAccount(string serverName, string repoName)
        {
            ClipboardObject sourceItem = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.LdapAccounts);
            if (sourceItem != null)
            {
                IRepositoryConnection sourceConnection = ConnectionCache.GetCurrent(Context.Session).GetConnection(sourceItem.ServerName, sourceItem.RepoName, Context.Session);
                GetLDAPHandler(serverName, repoName).Paste(sourceItem, sourceConnection);
            }
        }

        /// <summary>
        /// Every search criterion, including isDefault and isIpad, goes to the trustee handler, and
        /// the matches are then shaped into the grid with reqData.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebAdminShared.DataObjects.AccessControlTrusee> SearchRepositoryTrustee(JqRequestData reqData, string server, string repository, string name, WebAdminShared.DataObjects.WebTrusteeType[] types, string[] sids, bool isDefault, bool isIpad)
        {
            AccessControlTrusee[] infoList = GetTrusteeHandler(server, repository).SearchRepositoryTrustee(name, types, sids, isDefault, isIpad);
            return new JqGridHandler().Process(reqData, infoList.ToList());
        }

        public WebAccountToolBarInfo GetWebAccountToolBarInfo(string server, string repository)
        {
            var info = GetTrusteeHandler(server, repository).GetWebAccountToolBarInfo();
            return info;
        }

        /// <summary>
        /// Returns the string the user handler gives for the clone of id; CloneGroup does the same
        /// for groups.
        /// </summary>
        public string CloneUser(string server, string repository, string id)
        {    
            return GetUserHandler(server, repository).Clone(id);
        }

        public string CloneGroup(string server, string repository, string id)
        {    
            return GetGroupHandler(server, repository).Clone(id);
        }

        public bool HasPrivilegeTrustee(string server, string repository)
        {
            return GetTrusteeHandler(server, repository).HasPrivilegeTrustee();
        }

        /// <summary>
        /// Returns true only when a WindowsAccounts entry exists and its server or its repository
        /// differs from the given pair; IDs are not inspected. Example: an entry from A/R gives
        /// false for A/R and true for A/S.
        /// </summary>
        private bool HasWindowsClipboardObjects(string serverName, string repoName)
        {
            ClipboardObject sourceItem = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.WindowsAccounts);
            if (sourceItem != null)
            {
                if (sourceItem.ServerName != serverName)
                    return true;
                if (sourceItem.RepoName != repoName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Group names come back as a plain string array from the trustee handler.
        /// </summary>
        public string[] GetGroupsNamesList(string serverName, string repoName)
        {
            return GetTrusteeHandler(serverName, repoName).GetGroupsNamesList();
        }

        public bool GetCreateObnevioUserInfo(string serverName, string repoName)
        {
            return GetTrusteeHandler(serverName, repoName).GetCreateObnevioUserInfo();
        }

        /// <summary>
        /// Builds the domain picker list. Each entry is a two-element array holding a display name
        /// and a "kind,NAME" value, with Windows domains first and then LDAP hosts. With both flags
        /// false, the result is an empty array.
        /// </summary>
        public string[][] GetDomainList(string server, string repository, bool isWindowsAccount, bool isLDAPAccount)
        {
            string[] tmpInfo = null;
            List<string[]> list = new List<string[]>();
            // The impersonation context is opened before enumerating forest domains and server
            // profiles. It is released also when an exception is thrown in between.
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try
            {
            if (isWindowsAccount)
            {
                // Enumerates every domain of the current forest, and does so under the Windows
                // context opened above.
                System.DirectoryServices.ActiveDirectory.Forest forest = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest();
                System.DirectoryServices.ActiveDirectory.DomainCollection doms = forest.Domains;

                foreach (System.DirectoryServices.ActiveDirectory.Domain dom in doms)
                {
                    tmpInfo = new string[2];
                    tmpInfo[0] = dom.Name;

                    // The value takes the first label of the DNS name in upper case: corp.local
                    // gives "domain,CORP". A name with no dot makes IndexOf return -1, Substring
                    // then throws ArgumentOutOfRangeException, and the exception leaves through
                    // the finally.
                    tmpInfo[1] = "domain," + dom.Name.Substring(0, dom.Name.IndexOf('.')).ToUpper();
                    list.Add(tmpInfo);
                }
            }

            if (isLDAPAccount)
            {
                // Several profiles can share one host, and only the first profile for each
                // ServerName produces an entry.
                WebServerProfile[] rawList = GetServerProfileHandler(server, repository).GetServerProfilesList();
                List<string> hostNamesList = new List<string>();
                foreach (WebAdminShared.DataObjects.WebServerProfile item in rawList)
                {
                    // List.Contains compares strings exactly, so "ldap1" and "LDAP1" give two
                    // entries.
                    if (!hostNamesList.Contains(item.ServerName))
                    {
                        hostNamesList.Add(item.ServerName);
                        tmpInfo = new string[2];
                        tmpInfo[0] = item.ServerName;
                        // Example: host ldap1 gives the entry ["ldap1", "ldap,LDAP1"].
                        tmpInfo[1] = "ldap," + item.ServerName.ToUpper();
                        list.Add(tmpInfo);
                    }
                }
            }
            }
            finally
            {
                if(imp != null)
                    imp.Dispose();
            }
 
            return list.ToArray();
        }

        /// <summary>
        /// The LDAP search runs inside the Windows context, which is released in the finally before
        /// grid processing.
        /// </summary>
        public WebAdminShared.DataObjects.JqGrid<WebAdminShared.DataObjects.AccessControlTrusee> SearchLDAPAccount(JqRequestData reqData, string server,
                                                                                                                    string repository, string ldapServer, string name,
                                                                                                                    WebAdminShared.DataObjects.WebTrusteeType[] types,
                                                                                                                    string[] sids, bool isIpad)
        {
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            AccessControlTrusee[] infoList;
            try
            {
                infoList = GetTrusteeHandler(server, repository).SearchLDAPAccount(ldapServer, name, types, sids, isIpad);
            }
            finally
            {
                if (imp != null)
                    imp.Dispose();
            }

            return new JqGridHandler().Process(reqData, infoList.ToList());
        }

        public void SaveNamedInfo(string server, string repository, WebAdminShared.DataObjects.NamedUsersModifyInfo info)
        {
            // The context is held across the save, and disposed also when the cast or the save
            // throws.
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try
            {
                ((RepAccessInterface.TrusteeHandlerWindowsLDAPBase)this.GetWindowsLDAPHandler(server, repository)).SaveNamedInfo(info);
            }
            finally
            {
                if (imp != null)
                    imp.Dispose();
            }
        }

        /// <summary>
        /// Unlike SaveNamedInfo, this cast call runs without opening a Windows context.
        /// </summary>
        public NamedUsersLDAPFrendlyNameItem[] UpdateLDAPNames(string server, string repository, WebLDAPFrendly[] sids)
        {
            return ((RepAccessInterface.TrusteeHandlerWindowsLDAPBase)this.GetWindowsLDAPHandler(server, repository)).UpdateLDAPNames(sids);
        }

        /// <summary>
        /// Escapes the five characters with special meaning in an LDAP search filter value, writing
        /// each as a backslash plus two hex digits. Example: a*b(c) becomes a\2ab\28c\29. The
        /// method makes a single pass over the input, so its own output is never escaped again, and
        /// null or empty input comes back unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(ch); break;
                }
            }
            return escaped.ToString();
        }

        public WebAdminShared.DataObjects.JqGrid<WebAdminShared.DataObjects.AccessControlTrusee> SearchWindowsAccount(JqRequestData reqData, string domain, string name,
                                                                                                                       WebAdminShared.DataObjects.WebTrusteeType[] types,
                                                                                                                       string[] sids, bool isIpad)
        {
            // Collects the matches, and is returned empty by the early exits below.
            List<AccessControlTrusee> finalResult = new List<AccessControlTrusee>();
            //Searching for built-in local administrator
            if (name.Equals("Administrators", StringComparison.InvariantCultureIgnoreCase))
            {
                // NOTE: The Administrators account will not be found by the below approach, potentially because 
                // it is the built-in Administrator.  So we will just skip out on finding it using code and return
                // an empty list here.
                return new JqGridHandler().Process(reqData, finalResult.ToList());
            }
            // Opened before the directory entry and searcher are built, so the search below runs
            // under it.
            var imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);

            System.DirectoryServices.DirectoryEntry directoryDomain = new System.DirectoryServices.DirectoryEntry("LDAP://" + domain);

            System.DirectoryServices.DirectorySearcher searcher = new System.DirectoryServices.DirectorySearcher(directoryDomain);

            // Only these five properties are loaded; the loop reads each of them.
            searcher.PropertiesToLoad.AddRange(new string[] { "cn", "distinguishedName", "objectClass", "samaccountname", "objectSid" });

            string typeFilter = string.Empty;

            // Both types give an OR of the two categories, and a single type gives one clause.
            if (types.Contains(WebTrusteeType.WindowsUser) && types.Contains(WebTrusteeType.WindowsGroup))
            {
                typeFilter = string.Format("|(objectCategory={0})(objectCategory={1})", "user", "group");
            }
            else if(types.Contains(WebTrusteeType.WindowsUser) || types.Contains(WebTrusteeType.WindowsGroup))
            {
                typeFilter = string.Format("objectCategory={0}", types.Contains(WebTrusteeType.WindowsUser) ? "user" : "group");
            }
            else 
            {
                // Returning early here means no directory search runs when only other trustee
                // types were requested. The impersonation context opened above is disposed before
                // returning.
                if (imp != null)
                    imp.Dispose();
                return new JqGridHandler().Process(reqData, finalResult.ToList());
            }

            // Example: types {WindowsUser} and name jo give
            // (&(objectCategory=user)(|(|(|(CN=jo*)(SAMAccountName=jo*))(sn=jo*))(givenName=jo*))).
            // Escaping keeps a * typed in name literal, so only the trailing * acts as a prefix
            // wildcard.
            searcher.Filter = string.Format("(&({0})({1}))", typeFilter, string.Format("|(|(|(CN={0}*)(SAMAccountName={0}*))(sn={0}*))(givenName={0}*)", EscapeLdapFilterValue(name)));

            System.DirectoryServices.SearchResultCollection results = null;
            // The try/finally disposes the SearchResultCollection even if reading the properties
            // of one entry throws, and the impersonation context even if the search throws.
            try
            {
                results = searcher.FindAll();
                foreach (System.DirectoryServices.SearchResult result in results)
                {
                    AccessControlTrusee temp = new AccessControlTrusee();
                    temp.DistingushedName = "";
                    try
                    {
                        // objectSid holds the binary SID, and SecurityIdentifier turns it into the
                        // S-1-... string used as ID. An entry with a missing or unreadable
                        // objectSid throws here and is skipped by the catch, as is any SID already
                        // listed in sids.
                        System.Security.Principal.SecurityIdentifier sid = new System.Security.Principal.SecurityIdentifier((byte[])result.Properties["objectSid"][0], 0);
                        temp.ID = sid.Value;

                        if (sids.Contains(temp.ID))
                            continue;
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    // These reads lie outside the inner catch, so an entry lacking cn,
                    // samaccountname or distinguishedName throws out of the loop. The finally
                    // still disposes the results and the context.
                    temp.Name = result.Properties["cn"][0].ToString();
                    temp.SamAccountName = result.Properties["samaccountname"][0].ToString();
                    // Group is the default; any objectClass value that contains USER, in any
                    // letter case, makes the entry a user.
                    temp.Type = WebTrusteeType.WindowsGroup;
                    for (int i = 0; i != result.Properties["objectClass"].Count; ++i)
                    {
                        if (result.Properties["objectClass"][i].ToString().ToUpper().Contains("USER"))
                        {
                            temp.Type = WebTrusteeType.WindowsUser;
                            break;
                        }
                    }
                    temp.DistingushedName = result.Properties["distinguishedName"][0].ToString();
                    finalResult.Add(temp);
                }
            }
            finally
            {
                  if (results != null)
                  {
                      results.Dispose();
                  }
                  if (imp != null)
                      imp.Dispose();
            }
            
            // Filtering, sorting or paging by reqData happens only here, on the collected matches.
            return new JqGridHandler().Process(reqData, finalResult.ToList());
        }
    }
}
