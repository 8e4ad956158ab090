/*
 * Serves as the common base for trustee administration handlers behind ITrustee, built around one
 * RepositoryConnection whose Session supplies the caller's privileges and is passed to every
 * helper. Most public members create a short-lived helper object, or call a static helper, with
 * that session and return its result unchanged. Protected Insert/Parse pairs let derived handlers
 * write and read back per-trustee XML sections for feature rights, privileges, tags, audit,
 * attributes and watermarks. Several members are virtual and throw NotSupportedException or return
 * null here, leaving them to derived handlers. Named-user licensing is recorded either on the user
 * record or in a NamedUserDatabase, depending on how each identifier is classified.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Xml;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Admin;
using System.Security.Principal;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using System.Web;
using System.Xml.XPath;
using System.Linq;
using WebAdminUtil;
using Properties = WebAdminResources.Properties.Resources;
using RepAccessWrapper;

namespace RepAccessInterface
{
    /// <summary>
    /// One instance keeps the connection it was built with for its lifetime, along with one cached
    /// TrusteeInfo.
    /// </summary>
    public class TrusteeHandlerBase : ITrustee
    {
        /// <summary>
        /// Assigned only in the constructor; every session-based call in this class goes through it
        /// via m_repConn.
        /// </summary>
        private RepositoryConnection _repConn;
        /// <summary>
        /// Holds the last result of GetTrusteeInfo so repeated calls on the same handler can reuse
        /// it.
        /// </summary>
        private TrusteeInfo _trusteeInfo;

        /// <summary>
        /// Holds "host:port", for example ServerName "repo01" and Port 5051 give "repo01:5051"; it
        /// stays null if the session had no repository at construction.
        /// </summary>
        protected string _serverName;
        public RepositoryConnection m_repConn
        {
            get{ return _repConn;}
        }

        public string m_serverName
        {
            get { return _serverName; }
        }

        /// <summary>
        /// Read live from the session on each access, so it requires Session.Repository to be
        /// non-null or a NullReferenceException is thrown.
        /// </summary>
        public string m_RepoName
        {
            get
            {
                return m_repConn.Session.Repository.Name;
            }
        }

        /// <summary>
        /// This class only reads it: the audit and watermark helpers and
        /// GetNamedUserStatusFromServer depend on it, so it has to be assigned before those members
        /// run.
        /// </summary>
        protected Server m_server;

        /// <summary>
        /// Only builds _serverName when the session already has a repository; otherwise _serverName
        /// stays null, and lookups keyed by it receive null.
        /// </summary>
        public TrusteeHandlerBase(RepositoryConnection repConn)
        {
            _repConn = repConn;
            if (null != repConn.Session.Repository)
            {
                _serverName = string.Format("{0}:{1}", repConn.Session.Repository.ServerName, repConn.Session.Repository.Port);
            }
        }

        #region Private Properties

        /// <summary>
        /// Looks the server up by host and port on each read and reports whether its feature list
        /// contains the watermark feature.
        /// </summary>
        private bool m_hasFeatureWaterMarks
        {
            get
            {
                Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
                return server.Features.Contains(FEATURE.FEATURE_WATERMARK);
            }
        }

        private bool m_hasPrivilegeAudit
        {
            get
            {
                return m_repConn.Session.HasAnyPrivileges(Privileges.Audit);
            }
        }

        /// <summary>
        /// Returns text rather than a bool: a true privilege check gives "True", which is
        /// lowercased to "true", and false gives "false".
        /// </summary>
        private string m_hasPrivilegeTrustee
        {
            get
            {
                return m_repConn.Session.HasAnyPrivileges(Privileges.Administration).ToString().ToLower();
            }
        }

        /// <summary>
        /// Looks the server up by the combined "host:port" string in _serverName rather than by
        /// host and port separately.
        /// </summary>
        private LicenseRegime m_licenseRegime
        {
            get
            {
                Server server = WebNetUtil.GetServer(_serverName);
                return server.LicenseRegime;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Looks the trustee up through the session only when nothing is cached or the cached Sid
        /// differs from the compared value; otherwise the cached instance is returned.
        /// </summary>
        public TrusteeInfo GetTrusteeInfo(SecurityIdentifier seId)
        {
            if(null == _trusteeInfo || _trusteeInfo.Sid != seId.AccountDomainSid )
                _trusteeInfo = Obnevio.RepositoryAccess.Trustee.GetInfo(seId, m_repConn.Session);

            // A failed lookup becomes a WebAdminException carrying a resource message, so callers
            // never receive null from this method.
            if (null == _trusteeInfo)
                throw new WebAdminShared.DataObjects.WebAdminException(Properties.STR_TRUSTEEINFO_IS_NULL);

            return _trusteeInfo;
        }

        /// <summary>
        /// These protected Insert/Parse pairs forward to static helpers; derived handlers call
        /// Insert while building XML and Parse while reading it back into the given TrusteeInfo.
        /// </summary>
        protected void InsertFeaturerightsXml(XmlDocument xmldoc, ref XmlElement ele, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeRight.InsertFeaturerightsXml( xmldoc, ref ele, trusteeinfo);
        }
        protected void ParseFeaturerightsXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeRight.ParseFeaturerightsXml( node,  nsMgr,  trusteeinfo);
        }

        protected void InsertPrivilegesXml(XmlDocument xmldoc, ref XmlElement ele, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeRight.InsertPrivilegesXml( xmldoc,  ref  ele,  trusteeinfo);
        }
        protected void ParsePrivilegesXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeRight.ParsePrivilegesXml(node, nsMgr, trusteeinfo);
        }

        /// <summary>
        /// Passes both the session supplied by the caller and this handler's own session to the tag
        /// helper.
        /// </summary>
        protected void InsertTagsXml(XmlDocument xmldoc, ref XmlElement repos, ref XmlElement ele, ref List<AssignedTag> _tagList, Session session, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeTag.InsertXml(xmldoc, ref repos, ref ele, ref _tagList, session, trusteeinfo, m_repConn.Session);           
        }
        protected void ParseTagsXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeTag.parseXml(node, nsMgr, trusteeinfo, m_repConn.Session);
        }


        /// <summary>
        /// The audit and watermark helpers also receive m_server, so they depend on it having been
        /// assigned.
        /// </summary>
        protected void InsertAuditXml(XmlDocument xmldoc, ref XmlElement ele, Session session, TrusteeInfo trusteeinfo)
        {
            
            WebAdminTrusteeAudit.InsertXml( xmldoc,  ref  ele,  session,  trusteeinfo,  m_server);
        }
        protected void ParseAuditXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo)
        {

            WebAdminTrusteeAudit.ParseXml( node,  nsMgr,  trusteeinfo,  m_server,  m_repConn.Session);
        }

        protected void InsertAttributeXml(XmlDocument xmldoc, XmlElement ele, Session session, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeAttribute.InsertXml( xmldoc, ref ele, session, trusteeinfo);
        }
        protected void ParseAttributeXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeAttribute.ParseXml( node,  nsMgr, trusteeinfo,  m_repConn.Session);
        }

        protected void InsertWaterMarkXml(XmlDocument xmldoc, XmlElement ele, Session session, TrusteeInfo trusteeinfo)
        {
            WebAdminTrusteeWatermark.InsertXml( xmldoc,  ele, session,  trusteeinfo,  m_server);
            
        }
        protected void ParseWaterMarkXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo)
        {

            WebAdminTrusteeWatermark.ParseXml( node, nsMgr,  trusteeinfo,  m_server,  m_repConn.Session);
        }

        /// <summary>
        /// An empty node list returns before any TagHandler is created, so nothing is written.
        /// </summary>
        protected void AddTagsXmlItems(XmlNodeList tagsNodes, ConflictReolution conflict)
        {
            if (tagsNodes.Count == 0)
                return;

            // A fresh empty dictionary is passed for each call, so nothing collected by the tag
            // handler is kept here.
            Dictionary<string, object> fieldsDict = new Dictionary<string, object>();
            TagHandler tagHandler = new TagHandler(m_repConn);
            tagHandler.AddXMLItems(tagsNodes, conflict, fieldsDict, true); 
            
        }

        #endregion



        #region Public Methods

                #region Pull

        /// <summary>
        /// Parses the string into a SecurityIdentifier, which throws ArgumentException for
        /// malformed text, then resolves the account name through the session.
        /// </summary>
        public string GetNameFromSid(string sid)
        {
            SecurityIdentifier seId = new SecurityIdentifier(sid);
            AccountReference acc = new AccountReference(seId, m_repConn.Session);
            return acc.AccountName; 
        }

        /// <summary>
        /// Combines server features, the current session's privileges and facts about the target
        /// account into one object for the client.
        /// </summary>
        public SessionPriviliegs GetPriInfo(string sid)
        {
            // The server is looked up afresh for each call, so feature flags reflect the server
            // entry at call time.
            Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            SecurityIdentifier seId = new SecurityIdentifier(sid);
            AccountReference acc = new AccountReference(seId, m_repConn.Session);


            TrusteeInfo trusteeInfo = GetTrusteeInfo(seId);


            SessionPriviliegs spi = new SessionPriviliegs();
    
            // LDAP trustees are shown by their friendly name; all other kinds use the account name
            // from the AccountReference.
            spi.Name = trusteeInfo.TrusteeType == TrusteeType.Ldap ? trusteeInfo.LdapFriendlyName : acc.AccountName;


            spi.HasAdvAudit = server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL);
            spi.HasAudit = server.Features.Contains(FEATURE.FEATURE_AUDITTRAIL);
            spi.HasWaterMarks = server.Features.Contains(FEATURE.FEATURE_WATERMARK);

            // These privilege flags come from the logged-in connection's session, not from the
            // account named by sid.
            spi.HasPriTag = m_repConn.Session.HasAnyPrivileges(Privileges.Tags);
            spi.HasPriAudit = m_repConn.Session.HasAnyPrivileges(Privileges.Audit);
            spi.HasTrustee = m_repConn.Session.HasAnyPrivileges(Privileges.Administration);
            spi.HasRepos = m_repConn.Session.HasAnyPrivileges(Privileges.Repository);

            // Exact string comparison, so the same SID in different letter case counts as a
            // different account.
            spi.SameAcc = m_repConn.Session.UserIdentity.Value.Equals(sid);

            spi.IsWindows = acc.TrusteeType == TrusteeType.Windows;

            // IsEveryone is set by direct comparison with the well-known Everyone identifier,
            // regardless of account type.
            spi.IsEveryone = sid.Equals(WebTrusteeSid.EVERYONE_SID);

            // An account counts as a group when it is a Windows, LDAP or IDP non-user, or the
            // Everyone identifier. IDP users are not shown as groups here.
            spi.IsGroup = (acc.TrusteeType == TrusteeType.Windows && !acc.IsUser) ||
                (acc.TrusteeType == TrusteeType.Ldap && !acc.IsUser) ||
                (acc.TrusteeType == TrusteeType.IDPUser && !acc.IsUser) ||
                sid.Equals(WebTrusteeSid.EVERYONE_SID);

            return spi;
        }

        /// <summary>
        /// Describes the logged-in user only: whether they hold administration privileges and their
        /// own SID string.
        /// </summary>
        public WebAccountToolBarInfo GetWebAccountToolBarInfo()
        {
            WebAccountToolBarInfo toolbar = new WebAccountToolBarInfo();
            toolbar.HasPriTrustee = m_repConn.Session.HasAnyPrivileges(Privileges.Administration);

            toolbar.Sid = m_repConn.Session.UserIdentity.Value;
            
            return toolbar;
        }

        /// <summary>
        /// Listing depends on the kind of trustee, so the base throws and a derived handler
        /// overrides it.
        /// </summary>
        public virtual WebTrustee[] GetList()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The paged overload returns null in the base rather than throwing, so callers on a base
        /// instance must handle null.
        /// </summary>
        public virtual WebTrustee[] GetList(JqRequestData reqData)
        {
            return null;
        }

        /// <summary>
        /// Each call creates a new tag helper on the handler's session; no helper is kept between
        /// calls.
        /// </summary>
        public WebSecueTag[] GetTagsList(string id)
        {
            WebAdminTrusteeTag webTag = new WebAdminTrusteeTag(m_repConn.Session);
            return webTag.GetTagsList(id);
        }

        public void SetassignTag(string id, WebTrustee info)
        {
            WebAdminTrusteeTag webTag = new WebAdminTrusteeTag(m_repConn.Session);
            webTag.SetassignTag(id, info);
        }

        public EffectiveInfo[] GetEffectiveTags(string id)
        {
            WebAdminTrusteeTag webTag = new WebAdminTrusteeTag(m_repConn.Session);
            return webTag.GetEffectiveTags(id);
        }

        //Attributes
        public WebAttributes[] GetAccountAttributesList(string id, bool showSysAttr, JqRequestData reqData)
        {
            WebAdminTrusteeAttribute waTrsAttr = new WebAdminTrusteeAttribute(m_repConn.Session);
            return waTrsAttr.GetAccountAttributesList(id, showSysAttr, reqData);
        }

        public void AddAccountAttributes(string id, WebAttributes attrInfo)
        {
            WebAdminTrusteeAttribute waTrsAttr = new WebAdminTrusteeAttribute(m_repConn.Session);
            waTrsAttr.AddAccountAttributes(id, attrInfo);
        }

        public void RemoveAccountAttributes(string id, WebAttributes[] attrList)
        {
            WebAdminTrusteeAttribute waTrsAttr = new WebAdminTrusteeAttribute(m_repConn.Session);
            waTrsAttr.RemoveAccountAttributes(id, attrList);
        }

        public void ModifyAccountAttributes(string id, WebAttributes attrInfo)
        {
            WebAdminTrusteeAttribute waTrsAttr = new WebAdminTrusteeAttribute(m_repConn.Session);
            waTrsAttr.ModifyAccountAttributes(id, attrInfo);
        }

        //Audits
        public AuditInfo GetAuditInfo(string id)
        {
            WebAdminTrusteeAudit waTrsAudit = new WebAdminTrusteeAudit(m_repConn.Session);
            return waTrsAudit.GetAuditInfo(id);
        }

        public void SetAuditInfo(string id, AuditInfo info)
        {
            WebAdminTrusteeAudit waTrsAudit = new WebAdminTrusteeAudit(m_repConn.Session);
            waTrsAudit.SetAuditInfo(id, info);
        }

        //General
        public virtual WebTrustee GetGeneralInfo(string id)
        {
            throw new NotSupportedException();
        }

        public virtual WebTrustee SetGeneralInfo(string id, WebTrustee info)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Password policy and lockout calls read or write settings through the session without
        /// taking a trustee id.
        /// </summary>
        public WebLfUser GetPasswordPolicy()
        {
            WebAdminTrusteePasswordPolicy wttPolicy = new WebAdminTrusteePasswordPolicy(m_repConn.Session);
            return wttPolicy.GetPasswordPolicy();
        }
        public PasswordPolicyInfo GetPasswordPolicyInfo()
        {
            WebAdminTrusteePasswordPolicy wttPolicy = new WebAdminTrusteePasswordPolicy(m_repConn.Session);
            return wttPolicy.GetPasswordPolicyInfo();
        }

        public PasswordPolicyInfo SetPasswordPolicyInfo(PasswordPolicyInfo info)
        {
            WebAdminTrusteePasswordPolicy wttPolicy = new WebAdminTrusteePasswordPolicy(m_repConn.Session);
            return wttPolicy.SetPasswordPolicyInfo(info);
        }

        public AccountLockoutInfo GetAccountLockoutInfo()
        {
            WebAdminTrusteeLockout wapGrpInfo = new WebAdminTrusteeLockout(m_repConn.Session);
            return wapGrpInfo.GetAccountLockoutInfo();
        }

        public AccountLockoutInfo SetAccountLockoutInfo(AccountLockoutInfo info)
        {
            WebAdminTrusteeLockout wapGrpInfo = new WebAdminTrusteeLockout(m_repConn.Session);
            return wapGrpInfo.SetAccountLockoutInfo(info);
        }

        /// <summary>
        /// Passes the caller's readOnlyAccess flag straight to the static helper together with the
        /// session.
        /// </summary>
        public void SetWindowsAuthentication(string id, WebAuthenticationType info, bool readOnlyAccess)
        {
            WebAdminTrusteeWindowsLDAPUtil.SetWindowsAuthentication(m_repConn.Session, id, info, readOnlyAccess);
        }

        //Rights
        public WebAccountRightsInfo GetAccountRightsInfo(string id)
        {
            WebAdminTrusteeRight wbRight = new WebAdminTrusteeRight(m_repConn.Session);
            return wbRight.GetAccountRightsInfo(id);
        }
        /// <summary>
        /// Returns true only when the server's license regime is UserBased; any other regime gives
        /// false.
        /// </summary>
        public bool GetCreateObnevioUserInfo()
        {
            Server server = WebNetUtil.GetServer(m_serverName);

            return server.LicenseRegime == LicenseRegime.UserBased;
        }

        /// <summary>
        /// Returns group names in the order the enumeration yields them; an empty enumeration gives
        /// an empty array.
        /// </summary>
        public string[] GetGroupsNamesList()
        {
            List<Obnevio.RepositoryAccess.AccountInfo> grpAccList = Account.EnumGroups(m_repConn.Session);
            return grpAccList.Select(g => g.Name).ToArray();
        }

        /// <summary>
        /// The int type selects the kind of audit reason and is forwarded unchanged to the audit
        /// helper.
        /// </summary>
        public WebAuditReason GetReasons(string id, int type)
        {
            WebAdminTrusteeAudit wat = new WebAdminTrusteeAudit(m_repConn.Session);
            return wat.GetReasons(id, type);
        }

        public WebAuditReason SetReasons(string sid, WebEditAuditEvent reason, int type)
        {
            WebAdminTrusteeAudit wat = new WebAdminTrusteeAudit(m_repConn.Session);
            return wat.SetReasons(sid, reason, type);
        }

        public EffectiveInfo[] GetEffectiveReasons(string id, int type)
        {
            WebAdminTrusteeAudit wat = new WebAdminTrusteeAudit(m_repConn.Session);
            return wat.GetEffectiveReasons(id, type);
        }

        public WebWatermarks GetWatermarksInfo(string id)
        {
            WebAdminTrusteeWatermark wap = new WebAdminTrusteeWatermark(m_repConn.Session);
            return wap.GetWatermarksInfo(id);

        }
        public WebWatermarks SetWatermarksInfo(string id, WebWatermarks info)
        {
            WebAdminTrusteeWatermark wap = new WebAdminTrusteeWatermark(m_repConn.Session);
            return wap.SetWatermarksInfo(id, info);
        }

        public WebEffectiveRightsList GetEffectiveRights(string id)
        {
            WebAdminTrusteeRight wbRight = new WebAdminTrusteeRight(m_repConn.Session);
            return wbRight.GetEffectiveRights(id);
        }

        /// <summary>
        /// Effective authentication inheritance is taken from WebAdminTravel rather than the
        /// trustee helpers.
        /// </summary>
        public WebAuthInheritList GetEffectiveAuthList(string id)
        {
            WebAdminTravel wap = new WebAdminTravel(m_repConn.Session);
            return wap.GetEffectiveAuthList(id);
        }

        /// <summary>
        /// Group membership calls go to static helpers that take the id and the handler's session.
        /// </summary>
        public GroupInheritList GetGroupList(string id)
        {
            return WebAdminTrusteeGroupMembers.GetGroupList(id, m_repConn.Session);

        }

        public GroupMembers GetGroupMembers(string id)
        {
            return WebAdminTrusteeGroupMembers.GetGroupMembers(id, m_repConn.Session);
        }

        public GroupMembers SetGroupMembers(string id, WebLFGroup info)
        {
            return WebAdminTrusteeGroupMembers.SetGroupMembers(id, info, m_repConn.Session);
        }

        public GroupMembers SetGroupLinkAccounts(string id, WebLFGroup info)
        {
            return WebAdminTrusteeGroupMembers.SetGroupLinkAccounts(id, info, m_repConn.Session);
        }

        public void SetRightsInfo(string id, WebTrustee trustee)
        {
            WebAdminTrusteeRight wbRight = new WebAdminTrusteeRight(m_repConn.Session);
            wbRight.SetRightsInfo(id, trustee);           

        }

        #endregion

                #region Push

        /// <summary>
        /// Push operations that create, delete, clone or paste trustees throw here and are supplied
        /// by derived handlers.
        /// </summary>
        public virtual string Add(WebTrustee name)
        {
            throw new NotSupportedException();
        }

        public virtual string AddWindowsLdapAccount(WebWindowsUser info)
        { 
            throw new NotSupportedException();
        }

        public virtual void Delete(string[] idList)
        {
            throw new NotSupportedException();
        }

        public virtual void DeleteWindowsLdapAccounts(string[] idList)
        {
            throw new NotSupportedException();            
        }

        public string[] GetWatermarksByGroupID(string groupsSid)
        {
            return WebAdminTrusteeWatermark.GetWatermarksByGroupID(groupsSid, m_repConn.Session);
        }

        public virtual void Paste(ClipboardObject clipFieldObject, IRepositoryConnection conn)
        {
            throw new NotSupportedException();
        }

        public AccessControlTrusee[] SearchRepositoryTrustee(string name, WebTrusteeType[] types, string[] sids, bool isDefault, bool isIpad)
        {
            return WebAdminTrusteeSearch.SearchRepositoryTrustee(name, types, sids, isDefault, isIpad, m_repConn.Session);
        }

        /// <summary>
        /// Items are handled one by one, so an exception on a later SID leaves changes already made
        /// to earlier ones in place.
        /// </summary>
        public void AddNamedUsers(string[] list)
        {
            // Opened with the "host:port" string from _serverName.
            NamedUserDatabase nd = new NamedUserDatabase(m_serverName);
            foreach (string sid in list)
            {
                // A malformed SID string throws ArgumentException at this point and stops the
                // loop.
                SecurityIdentifier secu = new SecurityIdentifier(sid);
                AccountReference tt = new AccountReference(secu, m_repConn.Session);
                // The classification decides where registration is stored: user types on the user
                // record, group types in the named-user database; any other type is skipped.
                WebTrusteeType type = WebTrusteeTypeFormatter.FormattWebTrusteeType(secu.Value, tt.TrusteeType, tt.IsUser);
                // Search for a corresponding trustee and type.
                if (type == WebTrusteeType.ObnevioUser)
                {
                    //Assign named user status
                    UserInfo userInfo = (UserInfo)Account.GetInfo(secu, m_repConn.Session);
                    // Saving only on change means an already registered user triggers no write.
                    if (userInfo.NamedUserStatus != NamedUserStatus.Registered)
                    {
                        userInfo.NamedUserStatus = NamedUserStatus.Registered;
                        userInfo.Save();
                    }
                }
                else if (type == WebTrusteeType.ObnevioGroup || type == WebTrusteeType.IDPGroup)
                {
                    NamedUser tempL;
                    // A true result means the SID already has an entry, so registering again is
                    // skipped and a duplicate SID in the list causes no second entry.
                    bool isUser = nd.GetNamedUser(secu, out tempL);
                    if (isUser == false)
                    {
                        nd.RegisterNamedUser(tt.AccountName, secu);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddNamedUsers: users are set to NotRegistered on their record and group entries
        /// are removed from the named-user database.
        /// </summary>
        public void DeleteNamedUsers(string[] list)
        {
            NamedUserDatabase nd = new NamedUserDatabase(m_serverName);
            foreach (string sid in list)
            {
                SecurityIdentifier secu = new SecurityIdentifier(sid);
                AccountReference tt = new AccountReference(secu, m_repConn.Session);
                WebTrusteeType type = WebTrusteeTypeFormatter.FormattWebTrusteeType(secu.Value, tt.TrusteeType, tt.IsUser);
                // Search for a corresponding trustee and type.
                if (type == WebTrusteeType.ObnevioUser)
                {
                    // The same UserInfo cast applies here as in AddNamedUsers.
                    UserInfo userInfo = (UserInfo)Account.GetInfo(secu, m_repConn.Session);
                    if (userInfo.NamedUserStatus != NamedUserStatus.NotRegistered)
                    {
                        userInfo.NamedUserStatus = NamedUserStatus.NotRegistered;
                        userInfo.Save();
                    }
                }
                else if (type == WebTrusteeType.ObnevioGroup || type == WebTrusteeType.IDPGroup)
                {
                    NamedUser tempL;
                    bool isUser = nd.GetNamedUser(secu, out tempL);
                    // Only existing entries are unregistered, so unknown or repeated SIDs are
                    // ignored.
                    if (isUser == true)
                    {
                        nd.UnregisterNamedUser(secu);
                    }
                }
            }
        }

        public virtual string Clone(string id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// True when the session holds any Administration privilege; GetWebAccountToolBarInfo and
        /// GetPriInfo use the same check.
        /// </summary>
        public bool HasPrivilegeTrustee()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.Administration);
        }

        /// <summary>
        /// XML export and import of trustee records throws here, while the attribute XML members
        /// below are handled by the base.
        /// </summary>
        public virtual string BuildXMLString(string[] id)
        {
            throw new NotSupportedException();
        }

        public virtual string BuildXMLString(string[] id, bool isWin)
        {
            throw new NotSupportedException();
        }

        public virtual void AddXMLItems(string strXml, ConflictReolution conflict)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds attribute XML for the given SID and attribute ids through the static attribute
        /// helper.
        /// </summary>
        public string BuildAttributeXMLString(string sid, string[] ids)
        {
            return WebAdminTrusteeAttribute.BuildXMLString(sid, ids, m_repConn.Session);
        }

        public virtual void AddXMLItems(string strXml, bool isWinAcc, ConflictReolution conflict, bool needTag)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Attribute conflicts use their own AttrConflictReolution type, separate from the
        /// trustee-level ConflictReolution.
        /// </summary>
        public void AddAttributeXMLItems(string strXml, string id, AttrConflictReolution conflict)
        {
            WebAdminTrusteeAttribute.AddXMLItems(strXml, id, conflict, m_repConn.Session);
        }

        public AccessControlTrusee[] SearchLDAPAccount(string ldapServer, string name, WebTrusteeType[] types, string[] sids, bool isIpad)
        {
            return WebAdminTrusteeSearch.SearchLDAPAccount(ldapServer, name, types, sids, isIpad, m_repConn.Session);
        }

        /// <summary>
        /// Without administrator access on the server the status is always reported as None,
        /// whatever the database holds.
        /// </summary>
        public WebNamedUserStatus GetNamedUserStatusFromServer(WebTrustee trustee)
        {
            // Without administrator access the method returns None before looking at the trustee,
            // so callers cannot tell missing access from an unregistered account.
            if (m_server.CheckHasAdministratorAccess())
            {
                // For example, a WebWindowsUser of type UserNoLicense returns NoNamedUserDatabase
                // without the named-user database being opened.
                if ((trustee is WebLdapUser && (((WebLdapUser)trustee).IsLdapUser == false)) || //Hide the 'User License Status' tab of LDAP users with no sam names.
                    (trustee is WebWindowsUser && (trustee.Type == WebTrusteeType.UserNoLicense)))//Hide the 'User License Status' tab of Windows users not being sync'ed.
                {
                    return WebNamedUserStatus.NoNamedUserDatabase;
                }

                // Opened from the m_server object here, unlike AddNamedUsers and DeleteNamedUsers,
                // which open it from the "host:port" string.
                NamedUserDatabase namedDataBase = new NamedUserDatabase(m_server);
                NamedUser namedUser;
                // ReadWrite means the identifier has an entry in the named-user database; the out
                // value itself is not used here.
                if (namedDataBase.GetNamedUser(new SecurityIdentifier(trustee.ID), out namedUser))
                {
                    return WebNamedUserStatus.ReadWrite;
                }
                else
                {
                    return WebNamedUserStatus.None;
                }
            }

            return WebNamedUserStatus.None;
        }
        #endregion

        #endregion

    }
}
