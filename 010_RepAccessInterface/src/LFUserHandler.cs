/*
 * Exposes repository user accounts to the web admin layer: it lists users, reads and writes one
 * user's settings, creates, deletes and copies users, and moves users between repositories as XML.
 * Every repository call goes through the session of the connection passed to the constructor.
 * Copying is done by exporting users with _BuildLFUserXMLString and importing that text with
 * _AddXMLItems, which creates, updates or skips each user according to the chosen conflict rule.
 * The two XML methods mirror each other, so an attribute written by one is read back by the other
 * under the same name and with the same 0/1 meaning.
 */
using System;
using System.Collections.Generic;
using Obnevio.RepositoryAccess;
using System.Linq;
using System.Security.Principal;
using WebAdminShared;
using System.Text;
using WebAdminShared.DataObjects;
using WebAdminResources.Properties;
using WebAdminShared.Interfaces;
using WebAdminUtil;
using System.IO;
using System.Xml;
using System.Web;
using WebAdminResources;
using System.ServiceProcess;
using System.Management;

using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

using RepAccessWrapper;
using Obnevio.RepositoryAccess.Audit;

namespace RepAccessInterface
{
    #region Trustee Handlers

    public class LFUserHandler : TrusteeHandlerBase
    {
        internal LFUserHandler(RepositoryConnection repConn) : 
            base(repConn)
        {
        }

        #region Base Methods

        /// <summary>
        /// Builds one summary per user from a single enumeration; a disabled user is reported with
        /// status Inactive, any other with Active.
        /// </summary>
        public override WebTrustee[] GetList()
        {
            List<WebLfUser> users = new List<WebLfUser>();

            // The locale is read once and used to format both login times of every user, so the
            // text matches the session's locale while the raw Ticks stay available.
            SessionLocale locale = m_repConn.Session.GetSessionLocale();

            foreach (UserInfo info in Account.EnumUsers(m_repConn.Session))
            {
                users.Add(new WebLfUser()
                                            {
                                                Name = info.Name,
                                                ID = info.Sid.Value,

                                                LastLogin = new WebDateTime() 
                                                {
                                                    LocaleFormatedTicks = locale.Format(info.LastLogOn, LocaleFormat.Mixed),
                                                    Ticks = info.LastLogOn.Ticks,
                                                },

                                                LastLogout = new WebDateTime() 
                                                    { 
                                                    LocaleFormatedTicks = locale.Format(info.LastLogOut, LocaleFormat.Mixed),
                                                    Ticks = info.LastLogOut.Ticks
                                                },

                                                NamedUserStatus = (WebNamedUserStatus)info.NamedUserStatus,
                                                Status = info.IsDisabled ? TrusteeStatus.Inactive : TrusteeStatus.Active,

                                                ReadOnlyAccess = info.ReadonlyAccess,

                                                IsDisabled = info.IsDisabled,
                                            });
            }

            return users.ToArray();
        }

        /// <summary>
        /// Gathers one user's full settings from the account record, plus read-only access from the
        /// trustee record, linked accounts, the server's license regime and whether the caller
        /// holds trustee administration rights.
        /// </summary>
        public override WebTrustee GetGeneralInfo(String id)
        {
            WebLfUser data = new WebLfUser();

            SecurityIdentifier sid = new SecurityIdentifier(id);

            UserInfo info = (UserInfo)Account.GetInfo(sid, m_repConn.Session);

            data.Name = info.Name;
            data.Description = info.Description;
            data.NamedUserStatus = (WebNamedUserStatus)info.NamedUserStatus;
            data.ReadOnlyAccess = GetTrusteeInfo(sid).ReadOnlyAccess;

            data.IsDisabled = info.IsDisabled;
            data.CanUsePassword = info.CanUsePassword;
            data.PasswordNeverExpires = info.PasswordNeverExpires;
            data.CanChangePassword = info.CanChangePassword;
            data.MustChangePassword = info.MustChangePassword;
            data.TemporaryPasswordAgeLimit = info.TemporaryPasswordAgeLimit;

            // Each linked account is shown by its LDAP friendly name when it is an LDAP user and
            // by its plain account name otherwise.
            List<String> rList = info.LinkedAccounts.Select(accid =>
                {
                    return new AccountReference(accid, m_repConn.Session).TrusteeType == TrusteeType.LdapUser
                        ? Trustee.GetInfo(accid, m_repConn.Session).LdapFriendlyName
                        : new AccountReference(accid, m_repConn.Session).AccountName;
                }).ToList();

            // List.Remove drops only the first entry equal to "Everyone", so the result can still
            // hold it if it appears twice.
            rList.Remove("Everyone");

            data.DomainAccountList = rList.ToArray();

            // The license regime comes from the server that hosts the repository, looked up by its
            // name and port.
            Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            data.LicenseRegime = (WebLicenseRegime)server.LicenseRegime;

            data.HasPrivilege_Trustee = m_repConn.Session.HasAnyPrivileges(Privileges.TRUSTEE_ADMINISTRATION);

            return data;
        }

        /// <summary>
        /// Copies the edited values onto the stored account, saves once and returns a fresh read
        /// through GetGeneralInfo, so the caller sees what was actually stored.
        /// </summary>
        public override WebTrustee SetGeneralInfo(String id, WebTrustee Info)
        {
            WebLfUser data = Info as WebLfUser;
            SecurityIdentifier sid = new SecurityIdentifier(id);

            UserInfo info = (UserInfo)Account.GetInfo(sid, m_repConn.Session);

            // The name is trimmed, so a name entered with leading or trailing spaces is stored
            // without them.
            info.Name = data.Name.Trim();
            info.Description = data.Description;
            info.NamedUserStatus = (NamedUserStatus)data.NamedUserStatus;
            info.ReadonlyAccess = data.ReadOnlyAccess;

            info.IsDisabled = data.IsDisabled;
            info.CanUsePassword = data.CanUsePassword;

            // Password settings are applied only when password use is enabled; otherwise the
            // stored password settings are left as they were.
            if (data.CanUsePassword)
            {
                // A null password means no new password was given, so the current one is kept.
                if (data.Password != null)
                {
                    info.Password = data.Password;
                }

                info.PasswordNeverExpires = data.PasswordNeverExpires;
                info.CanChangePassword = data.CanChangePassword;

                // When the user may not change the password, MustChangePassword is forced to
                // false, and the age limit is written only when a change is required.
                if (data.CanChangePassword)
                {
                    info.MustChangePassword = data.MustChangePassword;
                    if (data.MustChangePassword)
                    {
                        info.TemporaryPasswordAgeLimit = data.TemporaryPasswordAgeLimit;
                    }
                }
                else
                {
                    info.MustChangePassword = false;
                }
            }

            // Links are applied before unlinks, and both use the Windows SIDs that the account
            // names resolve to through the session.
            foreach (String account in data.LinkWindowsAccount)
            {
                SecurityIdentifier win = new AccountReference(account, m_repConn.Session).ToSecurityIdentifier();
                info.LinkWindowsAccount(win);
            }

            foreach (String account in data.UnlinkWindowsAccount)
            {
                SecurityIdentifier win = new AccountReference(account, m_repConn.Session).ToSecurityIdentifier();
                info.UnlinkWindowsAccount(win);
            }

            info.Save();

            return GetGeneralInfo(id);
        }

        /// <summary>
        /// Copies a user inside the same repository by exporting it and importing the result with
        /// AlwaysCreate; it returns the new SID, or an empty string when the id is not a user.
        /// </summary>
        public override String Clone(String id)
        {
            AccountReference acc = new AccountReference(new SecurityIdentifier(id), m_repConn.Session);

            if (acc.TrusteeType == TrusteeType.User)
            {
                String xmlstr = _BuildLFUserXMLString(new String[] { id }, m_repConn.Session);
                String[] resids = _AddXMLItems(xmlstr, ConflictReolution.AlwaysCreate);
                return resids[0];
            }

            return "";
        }

        public override void Paste(ClipboardObject clipFieldObject, IRepositoryConnection conn)
        {
            // An empty clipboard does nothing. Otherwise the XML is built through the source
            // connection and imported here with AlwaysCreate, so every pasted user is created as a new
            // one.
            if (clipFieldObject.IDs.Length == 0)
            {
                return;
            }

            String xmlstr = _BuildLFUserXMLString(clipFieldObject.IDs, ((RepositoryConnection)conn).Session);
            AddXMLItems(xmlstr, ConflictReolution.AlwaysCreate);
        }

        /// <summary>
        /// Copies one user from the source session into this connection's repository and returns
        /// the new SID. The copy gets a fresh random password, not the original one.
        /// </summary>
        private String _PasteUsers(String id, String server, String repos, Session session)
        {
            SecurityIdentifier sid = new SecurityIdentifier(id);

            UserInfo userInfo = Account.GetInfo(sid, session) as UserInfo;
            TrusteeInfo uInfo = Trustee.GetInfo(sid, session);

            UserInfo newUser = new UserInfo();
            newUser.Name = userInfo.Name;

            // The new account is created with only the source name set; the other settings follow
            // afterwards and are saved in several steps.
            UserInfo uCreated = Account.Create(newUser, true, m_repConn.Session) as UserInfo;

            TrusteeInfo newTrustee = Trustee.GetInfo(uCreated.Sid, m_repConn.Session);

            uCreated.Description = userInfo.Description;

            uCreated.ReadonlyAccess = userInfo.ReadonlyAccess;
            uCreated.IsDisabled = userInfo.IsDisabled;
            uCreated.CanUsePassword = userInfo.CanUsePassword;

            if (userInfo.CanUsePassword)
            {
                // The first 27 characters of a GUID's text, followed by the fixed four-character
                // suffix, give a 31-character password that mixes upper and lower case letters, a
                // digit and a symbol.
                uCreated.Password = Guid.NewGuid().ToString().Substring(0, 27) + "Aa#0";

                uCreated.PasswordNeverExpires = userInfo.PasswordNeverExpires;
                uCreated.CanChangePassword = userInfo.CanChangePassword;

                if (uCreated.CanChangePassword)
                {
                    uCreated.MustChangePassword = userInfo.MustChangePassword;
                    if (uCreated.MustChangePassword)
                    {
                        uCreated.TemporaryPasswordAgeLimit = userInfo.TemporaryPasswordAgeLimit;
                    }
                }
                else
                {
                    uCreated.MustChangePassword = false;
                }
            }

            uCreated.Save();

            // Group membership is copied only when the target has the same server name and
            // repository name as the source, because the group names are looked up in the target.
            if (m_repConn.Session.Repository.ServerName == server && m_repConn.Session.Repository.Name == repos)
            {
                foreach (String g in userInfo.Groups)
                {
                    GroupInfo info = Account.GetInfo(g, m_repConn.Session) as GroupInfo;
                    info.AddMember(uCreated);
                    info.Save();
                }
            }

            uCreated.FeatureRights = uInfo.FeatureRights;
            uCreated.Privileges = uInfo.Privileges;

            uCreated.Save();

            var tags = uInfo.Tags.ToList();
            // Tags, like groups, are copied only when server name and repository name both match
            // the source.
            if ((tags != null) && (m_repConn.Session.Repository.ServerName == server && m_repConn.Session.Repository.Name == repos))
            {
                foreach (AssignedTag tag in tags)
                {
                    newTrustee.AssignTag(tag);
                }
                newTrustee.Save();
            }

            // Any exception while copying the audit masks is caught and ignored, so the copy goes
            // on without them.
            try
            {
                newTrustee.AuditMaskAssigned = userInfo.AuditMaskAssigned;
                newTrustee.SuccessAuditMask = userInfo.SuccessAuditMask;
                newTrustee.FailureAuditMask = userInfo.FailureAuditMask;
                newTrustee.Save();
            }
            catch (Exception)
            {
            }

            m_server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);

            // Audit reasons are copied only when the server has the advanced audit trail feature
            // and both the source and the target session hold audit trail administration rights.
            if (m_server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_ADVANCEDAUDITTRAIL) &&
                 session.HasAnyPrivileges(Privileges.AUDIT_TRAIL_ADMINISTRATION) &&
                 m_repConn.Session.HasAnyPrivileges(Privileges.AUDIT_TRAIL_ADMINISTRATION))
            {
                // Reasons are copied for these three delete event types only; each source reason
                // becomes a new reason on the new trustee with the same text.
                AuditEventType[] types = new AuditEventType[] { AuditEventType.DeleteSuccess, AuditEventType.DeleteFailure, AuditEventType.GeneralDelete };

                foreach (AuditEventType type in types)
                {
                    foreach (AuditReason aReason in Auditing.GetAuditReasons(uInfo.Sid, type, session))
                    {
                        AuditReason reason = new AuditReason(newTrustee.Sid, type, m_repConn.Session);
                        reason.ReasonText = aReason.ReasonText;
                        reason.Save();
                    }
                }
            }

            // Every attribute of the source trustee is added to the new trustee's attribute set,
            // which is then saved once.
            var attDict = newTrustee.GetAttributes();

            foreach (KeyValuePair<String, String> kv in uInfo.GetAttributes().ToArray())
            {
                attDict.Add(kv);
            }
            attDict.Save();

            return uCreated.Sid.Value;
        }

        /// <summary>
        /// Creates a user in two saves: the first creates the account with name, description,
        /// groups and password, and the second writes the flags that are set after it.
        /// </summary>
        public override String Add(WebTrustee User)
        {
            WebLfUser userData = User as WebLfUser;
            UserInfo info = new UserInfo();

            info.Name = userData.Name;
            info.Description = userData.Description;

            // Groups are joined by the ids given, before the account exists, and take effect with
            // the first Save.
            if (userData.Groups.Length > 0)
            {
                foreach (String id in userData.Groups)
                {
                    info.JoinGroup(id);
                }
            }

            info.Session = m_repConn.Session;

            if (userData.CanUsePassword && userData.Password != null)
            {
                info.Password = userData.Password;
            }

            info.Save();

            info.ReadonlyAccess = userData.ReadOnlyAccess;

            info.CanUsePassword = userData.CanUsePassword;
            if (userData.CanUsePassword)
            {
                info.PasswordNeverExpires = userData.PasswordNeverExpires;
                info.CanChangePassword = userData.CanChangePassword;

                if (userData.CanChangePassword)
                {
                    // The age limit defaults to -1 when the user may change the password, and is
                    // replaced by the given limit only when a change is required. When no change
                    // is required, MustChangePassword is not set here.
                    info.TemporaryPasswordAgeLimit = -1;

                    if (userData.MustChangePassword)
                    {
                        info.MustChangePassword = userData.MustChangePassword;
                        info.TemporaryPasswordAgeLimit = userData.TemporaryPasswordAgeLimit;
                    }
                }
                else
                {
                    info.MustChangePassword = false;
                }
            }

            info.Save();

            return info.Sid.Value;
        }

        /// <summary>
        /// Writes only the named-user status of the user whose SID is store.ID and saves it.
        /// </summary>
        public void SetNamedUserStatus(WebLfUser store)
        {
            SecurityIdentifier sid = new SecurityIdentifier(store.ID);
            UserInfo info = (UserInfo)Account.GetInfo(sid, m_repConn.Session);
            info.NamedUserStatus = (NamedUserStatus)store.NamedUserStatus;
            info.Save();
        }

        /// <summary>
        /// Processes the ids in order; each user has its named-user status cleared and saved as a
        /// separate step before it is deleted. An invalid SID string makes the SecurityIdentifier
        /// constructor throw, which stops the loop, and users handled before it stay deleted.
        /// </summary>
        public override void Delete(String[] idList)
        {
            foreach (String id in idList)
            {
                SecurityIdentifier sid = new SecurityIdentifier(id);
                UserInfo info = (UserInfo)Account.GetInfo(sid, m_repConn.Session);

                info.NamedUserStatus = NamedUserStatus.None;
                info.Save();

                info.Delete();
                info.Save();
            }
        }

        #endregion

        #region XML Methods

        /// <summary>
        /// Exports through this handler's own session; Paste uses the source connection's session
        /// instead.
        /// </summary>
        public override String BuildXMLString(String[] ids)
        {
            return _BuildLFUserXMLString(ids, m_repConn.Session);
        }

        public override void AddXMLItems(String strXml, ConflictReolution conflict)
        {
            _AddXMLItems(strXml, conflict);
        }

        /// <summary>
        /// Imports users from XML into this connection's repository and returns the SIDs of the
        /// users it created, in document order. Updated users are not included in the result.
        /// </summary>
        private String[] _AddXMLItems(String strXml, ConflictReolution conflict)
        {
            m_server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the document does not fetch any external DTD or entity.
            doc.XmlResolver = null;

            // The string is turned into UTF-8 bytes and loaded from a memory stream that is
            // rewound to the start first.
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] bytes = encoding.GetBytes(strXml);
            MemoryStream stream = new MemoryStream(bytes);
            stream.Flush();

            stream.Position = 0;

            doc.Load(stream);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);

            // The prefix ns maps to the namespace that _BuildLFUserXMLString writes on the root,
            // so the XPath queries below match exported documents.
            nsmgr.AddNamespace("ns", "http://obnevio.com/namespaces/cr/");

            // save the tags
            XmlNodeList tagDefNodes = doc.DocumentElement.SelectNodes("child::ns:tags/ns:tag", nsmgr);
            // Tag definitions are imported before any user, with NotExistCreate, so definitions already in
            // the repository are kept and users processed later can refer to them.
            AddTagsXmlItems(tagDefNodes, ConflictReolution.NotExistCreate);


            Boolean bExist = false;
            Boolean bNewUser = false;
            UserInfo info = null;
            String Name = "";

            // //ns:user matches user elements at any depth, not only those directly under
            // userdefs.
            XmlNodeList list = doc.DocumentElement.SelectNodes("//ns:user", nsmgr);
            List<String> res = new List<String>();


            foreach (XmlElement node in list)
            {
                bExist = false;
                bNewUser = false;
                info = null;

                // Nodes without a name attribute, or with an empty one, are skipped, since the
                // user is looked up and created by name.
                if ((Name = node.GetAttribute("name")) == "")
                {
                    continue;
                }

                // A failed name lookup counts as "user does not exist"; any exception here is
                // treated that way.
                try
                {
                    info = (UserInfo)Account.GetInfo(Name, m_repConn.Session);
                    bExist = true;
                }
                catch (Exception)
                {
                }

                // AlwaysCreate always creates a new user, even when the name already exists. NotExistCreate and
                // UpdateCreate create one only when the name was not found. UpdateCreate and Update reuse the
                // existing user. Everything else, such as NotExistCreate on an existing name or Update on a
                // missing one, drops the node.
                if ((bExist == false && (conflict == ConflictReolution.NotExistCreate || conflict == ConflictReolution.UpdateCreate))
                    || conflict == ConflictReolution.AlwaysCreate)
                {
                    info = new UserInfo();
                    info.Name = Name;

                    bNewUser = true;
                }
                else if ((conflict == ConflictReolution.UpdateCreate || conflict == ConflictReolution.Update) && info != null)
                {
                    bNewUser = false;
                }
                else
                {
                    continue;
                }

                if (bNewUser)
                {
                    // Only users created here are reported back, so Clone can rely on element 0
                    // because it imports with AlwaysCreate, which always creates.
                    info = (UserInfo)Account.Create(info, true, m_repConn.Session);
                    res.Add(info.Sid.Value);
                }


                if (node.HasAttribute("description"))
                {
                    info.Description = node.GetAttribute("description");
                }

                // Name is reused as a scratch variable. An attribute that is missing or empty
                // leaves the stored value alone; "1" turns the flag on and any other value turns
                // it off.
                if ((Name = node.GetAttribute("is_disabled")) != "")
                {
                    info.IsDisabled = String.Equals(Name, "1") ? true : false;
                }

                // The disallowed flags are inverted: "0" means the user can use the password, any
                // other value means they cannot. The same holds for is_passwordchangedisallowed
                // below.
                if ((Name = node.GetAttribute("is_passworddisallowed")) != "")
                {
                    info.CanUsePassword = String.Equals(Name, "0") ? true : false;
                }

                if ((Name = node.GetAttribute("is_passwordexpirationexempt")) != "")
                {
                    info.PasswordNeverExpires = String.Equals(Name, "1") ? true : false;
                }

                if ((Name = node.GetAttribute("temporarypassword")) != "")
                {
                    // int.Parse throws on text that is not a whole number, which ends the import
                    // at this user; users handled earlier stay saved.
                    info.TemporaryPasswordAgeLimit = int.Parse(Name);
                }

                if ((Name = node.GetAttribute("is_readonly")) != "")
                {
                    info.ReadonlyAccess = String.Equals(Name, "1") ? true : false;
                }

                if ((Name = node.GetAttribute("is_passwordchangedisallowed")) != "")
                {
                    info.CanChangePassword = String.Equals(Name, "0") ? true : false;
                }

                // The account settings are saved before the trustee-level data is parsed; that
                // data is read through the trustee info fetched by the user's SID.
                info.Save();

                var uInfo = GetTrusteeInfo(info.Sid);

                ParseFeaturerightsXml(node, nsmgr, uInfo);
                ParsePrivilegesXml(node, nsmgr, uInfo);
                ParseAttributeXml(node, nsmgr, uInfo);

                // Membership is replaced only when the node lists groups: the user leaves every
                // group and then joins each listed group that exists in the target. For example,
                // "Sales" and "Ghost" with only Sales present leaves the user in Sales alone.
                if (node.SelectNodes("child::ns:groups/ns:group", nsmgr).Count > 0)
                {
                    List<AccountInfo> ainfo = Account.EnumGroups(m_repConn.Session).ToList();

                    info.LeaveAllGroups();

                    AccountInfo group = null;
                    foreach (XmlElement _groupNode in node.SelectNodes("child::ns:groups/ns:group", nsmgr))
                    {
                        // Group names are compared exactly, with case, against the groups
                        // enumerated once per user node.
                        group = ainfo.Find(w => { return w.Name == _groupNode.InnerText; });

                        if (group != null)
                        {
                            info.JoinGroup(group.Name);
                        }
                    }
                    info.Save();
                }

                ParseTagsXml(node, nsmgr, uInfo);
                ParseAuditXml(node, nsmgr, uInfo);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Writes one user element per id under repository/userdefs, holding the user's account
        /// flags, feature rights, privileges, attributes, tags, audit settings and group names.
        /// </summary>
        private String _BuildLFUserXMLString(String[] ids, Session session)
        {
            // The server here is looked up by name only, while the import looks it up by name and
            // port.
            m_server = WebNetUtil.GetServer(session.Repository.ServerName);

            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            doc.AppendChild(node);

            XmlElement documentElement = doc.CreateElement("repository");
            documentElement.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            documentElement.SetAttribute("version", "1.1");
            documentElement.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            doc.AppendChild(documentElement);

            XmlElement trusteesElement = doc.CreateElement("userdefs");
            trusteesElement.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            trusteesElement.SetAttribute("version", "1.1");
            trusteesElement.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            documentElement.AppendChild(trusteesElement);

            List<AssignedTag> tagsList = new List<AssignedTag>();

            foreach (String id in ids)
            {
                SecurityIdentifier sid = new SecurityIdentifier(id);

                UserInfo info = (UserInfo)Account.GetInfo(sid, session);

                // The user element holds the account's numeric Id and settings; the import ignores
                // id and looks users up by name.
                XmlElement groupElement = doc.CreateElement("user");
                groupElement.SetAttribute("id", info.Id.ToString());
                groupElement.SetAttribute("name", info.Name);
                groupElement.SetAttribute("description", info.Description);

                groupElement.SetAttribute("is_disabled", info.IsDisabled ? "1" : "0");
                // These attributes store the inverse of the property, so CanUsePassword true is
                // written as "0", matching the inverted reading in _AddXMLItems.
                groupElement.SetAttribute("is_passworddisallowed", info.CanUsePassword ? "0" : "1");
                groupElement.SetAttribute("is_passwordexpirationexempt", info.PasswordNeverExpires ? "1" : "0");
                groupElement.SetAttribute("is_readonly", info.ReadonlyAccess ? "1" : "0");
                groupElement.SetAttribute("is_passwordchangedisallowed", info.CanChangePassword ? "0" : "1");
                groupElement.SetAttribute("temporarypassword", info.TemporaryPasswordAgeLimit.ToString());

                trusteesElement.AppendChild(groupElement);

                // trustee info
                TrusteeInfo tInfo = Trustee.GetInfo(sid, session);

                // featurerights
                InsertFeaturerightsXml(doc, ref groupElement, tInfo);

                // privileges
                InsertPrivilegesXml(doc, ref groupElement, tInfo);

                // attribute
                InsertAttributeXml(doc, groupElement, session, tInfo);

                // tags
                InsertTagsXml(doc, ref documentElement, ref groupElement, ref tagsList, session, tInfo);

                // audit
                InsertAuditXml(doc, ref groupElement, session, tInfo);

                // A groups element is written only for users that belong to at least one group, so
                // on import such users keep their current membership.
                if (info.Groups.Length > 0)
                {
                    XmlElement groupsElement = doc.CreateElement("groups");

                    groupElement.AppendChild(groupsElement);

                    foreach (String g in info.Groups)
                    {
                        XmlElement gEle = doc.CreateElement("group");
                        gEle.InnerText = g;
                        groupsElement.AppendChild(gEle);
                    }
                }
            }

            return doc.OuterXml;
        }
        #endregion

        /// <summary>
        /// Returns the LDAP friendly name for an LDAP user and the plain account name for any other
        /// account, the same rule GetGeneralInfo applies inline.
        /// </summary>
        private string GetLinkedAccountName(System.Security.Principal.SecurityIdentifier accid)
        {
            return new AccountReference(accid, m_repConn.Session).TrusteeType == TrusteeType.LdapUser
                             ? Trustee.GetInfo(accid, m_repConn.Session).LdapFriendlyName
                             : new AccountReference(accid, m_repConn.Session).AccountName;
        }
    }
    #endregion
}
