/*
 * Manages the Windows and LDAP trustees of a repository through the session in m_repConn. It adds
 * and deletes them, imports and exports them as XML, and builds and saves the named-user tree
 * shown to the administrator. The tree builders share state: GetNamedUserListForEveryone and
 * GetNamedUserListForWindowsLDAP reset m_store, m_findedList and m_NamedUserDatabase, then walk
 * Active Directory and LDAP groups recursively. Each SID gets one node in m_store, and later
 * sightings of it are linked by reference. SetNamedUserStatus likewise sets m_NamedUserDatabase
 * and m_domain before it registers one user, or the non-group members reached through a group.
 * SaveNamedInfo registers and unregisters named users from a change list, and UpdateLDAPNames maps
 * names to their LDAP friendly names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Admin;
using System.Security.Principal;
using WebAdminShared.DataObjects;
using WebAdminResources;
using RepAccessWrapper;
using System.DirectoryServices;
using System.Xml;
using System.Web;
using System.Text.RegularExpressions;
using System.IO;
using Obnevio.RepositoryAccess.ServiceAccess;
using System.ServiceProcess;
using System.Management;
using WebAdminUtil;

namespace RepAccessInterface
{
    /// <summary>
    /// Adds Windows and LDAP account handling on top of TrusteeHandlerBase, which supplies
    /// m_repConn, m_server and m_serverName. The private tree-walking helpers expect their caller
    /// to have reset the shared fields below first. Within this class they are called only from the
    /// public entry points that do that reset.
    /// </summary>
    public class TrusteeHandlerWindowsLDAPBase : TrusteeHandlerBase
    {
        #region load, save, delete
        //
        // Fields
        //

        private string m_domain;
        /// <summary>
        /// Tree under construction. It is a flat items list, and parent-child links are held in
        /// children as references to an item's sid.
        /// </summary>
        private NamedUsersStoreRoot m_store;
        /// <summary>
        /// Named-user store for Windows and LDAP SIDs. whetherNamedUserExist and
        /// HandlerIndependentNamedUser read it, and the Register methods and SaveNamedInfo write to
        /// it. Each public entry point that uses it creates a new one first.
        /// </summary>
        private NamedUserDatabase m_NamedUserDatabase;
        /// <summary>
        /// Named-user store for repository (Obnevio) users. Only SaveNamedInfo reads it, for items
        /// of type ObnevioUser.
        /// </summary>
        private ObnevioNamedUserDatabase m_LfNamedUserDatabase;

        /// <summary>
        /// SIDs already placed in m_store during the current build. Checking it before creating a
        /// node keeps one item per SID. A group is added here before its members are walked, so a
        /// group reached again through a cycle is linked, not walked, and the recursion ends.
        /// </summary>
        private HashSet<SecurityIdentifier> m_findedList;
        /// <summary>
        /// Named users met as directly listed, non-group trustees in GetNamedUserListForEveryone.
        /// Those also found inside some group are dropped afterwards, and the rest go under the
        /// independent-users node.
        /// </summary>
        private List<NamedUser> m_IndependentNamedUserList;

        //
        // Constructors
        //
        public TrusteeHandlerWindowsLDAPBase(RepositoryConnection repConn)
            : base(repConn)
        { 
        }

        /// <summary>
        /// Gets the everyone permission.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public WebEveryone GetEveryoneInfo(string id)
        {
            WebEveryone everyoneAccount = new WebEveryone();
            SecurityIdentifier sid = new SecurityIdentifier(id);
            AccountReference account = new AccountReference(sid, m_repConn.Session);

            // The display name is the trustee's LDAP friendly name. The authentication type is
            // looked up with true for the argument that _BuildWindowsAccXMLString sets from
            // whether the trustee is a Windows group.
            everyoneAccount.Name = this.GetTrusteeInfo(sid).LdapFriendlyName;
            everyoneAccount.AuthenticationType = WebAdminTrusteeWindowsLDAPUtil.GetWindowsAuthentication(sid, true, this.m_repConn.Session);

            // m_server must be resolved before GetNamedUserInfo, which receives it to fill the
            // named-user details.
            this.m_server = WebNetUtil.GetServer(this.m_repConn.Session.Repository.ServerName, this.m_repConn.Session.Repository.Port);
            TrusteeInfo trusteeInfo = Trustee.GetInfo(sid, this.m_repConn.Session);
            // Any failure while filling named-user details is caught and discarded. The caller
            // still gets the name and authentication type already set.
            try
            {
                WebAdminTrusteeNamedUser.GetNamedUserInfo(everyoneAccount, sid, this.m_server, trusteeInfo, this.m_repConn.Session);
            }
            catch (Exception)
            {
            }
            return everyoneAccount;
        }

        #endregion
        /// <summary>
        /// Delete Windows account or LDAP accounts.
        /// </summary>
        /// <param name="idList">Inputs the windows account or LDAP account id.</param>
        public override void DeleteWindowsLdapAccounts(string[] idList)
        {
            // The whole request is rejected before any account is touched if it includes the SID
            // of the session's own user, so the signed-in administrator cannot remove their own
            // access.
            if (idList.Contains(this.m_repConn.Session.UserIdentity.Value))
            {
                throw new WebAdminException(WebAdminResources.Properties.Resources.STR_CANNOT_REMOVE_SELF);
            }

            // Each id must be a SID string. The SecurityIdentifier constructor throws on an
            // invalid one, which ends the loop with the earlier ids already processed.
            foreach (string id in idList)
            {
                SecurityIdentifier sid = new SecurityIdentifier(id);
                // Log-on access is revoked first, and then the trustee's security entry is
                // deleted.
                Repository.RevokeLogOnAccess(new List<Obnevio.RepositoryAccess.AccountReference> { new AccountReference(sid, m_repConn.Session) }, this.m_repConn.Session);
                Trustee.DeleteSecurity(sid, m_repConn.Session);
            }
        }

        /// <summary>
        /// New a Windows account or a LDAP account and save it.
        /// </summary>
        /// <param name="info">The account info.</param>
        /// <returns>The id of the windows account or ldap account return by repository server.</returns>
        public override string AddWindowsLdapAccount(WebWindowsUser info)
        {
            // The account is resolved by name. A trustee that is already secured is rejected;
            // otherwise the fetched info is written back with SetInfo before the re-read below.
            AccountReference account = new AccountReference(info.Name, this.m_repConn.Session);

            TrusteeInfo trustee = new TrusteeInfo();
            trustee = Trustee.GetInfo(account, this.m_repConn.Session);
            if (trustee.IsSecured)
            {
                throw new WebAdminException(WebAdminResources.Properties.Resources.STR_OBJECT_ALREADY_EXISTS);
            }
            Trustee.SetInfo(account, trustee, this.m_repConn.Session);

            // Re-read after SetInfo, so the changes below apply to the stored trustee and its Sid
            // is available.
            trustee = Trustee.GetInfo(account, this.m_repConn.Session);
            trustee.ReadOnlyAccess = info.ReadOnlyAccess;
            // Authentication types other than Trust and Deny leave log-on access as it is.
            if (info.AuthenticationType == WebAuthenticationType.Trust)
            {
                Repository.GrantLogOnAccess(trustee.Sid, this.m_repConn.Session);
            }
            else if (info.AuthenticationType == WebAuthenticationType.Deny)
            {
                Repository.DenyLogOnAccess(trustee.Sid, this.m_repConn.Session);
            }
            // Saved before the account links below are changed.
            trustee.Save();

            // For each linked account of type Windows user, the new trustee's SID is unlinked from
            // that account and the account is saved. Linked accounts of other types are left
            // unchanged.
            foreach (AccountReference lder in trustee.LinkedAccounts)
            {
                AccountInfo lAccount = Account.GetInfo(lder.AccountName, this.m_repConn.Session);
                if (lder.TrusteeType == TrusteeType.WindowsUser)
                {
                    lAccount.UnlinkWindowsAccount(trustee.Sid);
                    lAccount.Save();
                }
            }

            // Each name in info.Groups is looked up as a group account, then the new trustee's SID
            // is linked to it and the group is saved.
            foreach (GroupInfo g in info.Groups.Select(l => Account.GetInfo(l, this.m_repConn.Session) as GroupInfo))
            {
                ((AccountInfo)g).LinkWindowsAccount(trustee.Sid);
                g.Save();
            }

            // The returned SID string is the id form that DeleteWindowsLdapAccounts and
            // GetEveryoneInfo accept.
            return trustee.Sid.Value;

        }

        /// <summary>
        /// Registers the account in info as a named user. For a directory group it registers every
        /// non-group member reached through nested groups instead, and never the group itself.
        /// </summary>
        public void SetNamedUserStatus(WebWindowsUser info)
        {
            this.m_server = WebNetUtil.GetServer(this.m_repConn.Session.Repository.ServerName, this.m_repConn.Session.Repository.Port);
            // Nothing happens unless WebNetUtil.IsSM returns true for m_serverName,
            // info.IsLicAvante is set, and the requested status is anything other than Unlicensed.
            if (WebNetUtil.IsSM(this.m_serverName) && info.IsLicAvante && !(info.NamedUserStatus == WebNamedUserStatus.Unlicensed))
            {
                AccountReference Account = new AccountReference(new SecurityIdentifier(info.ID), this.m_repConn.Session);
                TrusteeInfo trustee = Trustee.GetInfo(new SecurityIdentifier(info.ID), this.m_repConn.Session);

                string path = "LDAP://<SID={0}>";

                // LDAP trustees are bound by their distinguished name, and all others by the
                // <SID=...> form, which lets Active Directory find the object from its SID alone.
                DirectoryEntry entry = (trustee.TrusteeType == TrusteeType.Ldap) ? new DirectoryEntry("LDAP://" + trustee.LdapDistinguishedName) : new DirectoryEntry(string.Format(path, trustee.Sid.Value));
                // m_NamedUserDatabase and m_domain must be set here, before the Register methods,
                // which read them.
                this.m_NamedUserDatabase = new NamedUserDatabase(this.m_server);
                DirectorySearcher directorySearcher = new DirectorySearcher("(objectCategory=domain)");
                // The first object of category domain found from the default search root gives the
                // upper-cased domain name used for DOMAIN\ACCOUNT names; a domain named corp gives
                // CORP.
                this.m_domain = directorySearcher.FindOne().Properties["name"][0].ToString().ToUpper();

                // A group is handled through its members, and the method then returns.
                if (entry.SchemaClassName.Equals("group"))
                {
                    // The flag passed is whether the resolved account is of trustee type Ldap,
                    // which makes members be named by distinguished name.
                    this.RegisterNamedUserGroup(entry, Account.TrusteeType == TrusteeType.Ldap, new HashSet<string>());
                    return;
                }
                this.RegisterSingleNamedUser(info.Name, trustee.Sid);
            }
        }

        private void RegisterSingleNamedUser(string name, SecurityIdentifier sid)
        {
            Obnevio.RepositoryAccess.Admin.NamedUser nu = default(Obnevio.RepositoryAccess.Admin.NamedUser);

            // Registers only if the SID is not already a named user. Repeated calls for the same
            // SID, which group walks can make, therefore change nothing.
            if (!this.m_NamedUserDatabase.GetNamedUser(sid, out nu))
            {
                this.m_NamedUserDatabase.RegisterNamedUser(name, sid, false);
            }
        }

        /// <summary>
        /// Walks the "member" attribute depth-first and registers each non-group member. Nested
        /// groups are followed once each (visited holds their distinguished names), so groups that
        /// contain each other end.
        /// </summary>
        private void RegisterNamedUserGroup(DirectoryEntry entry, bool isLdapAccount, HashSet<string> visited)
        {
            // Each member DN is bound to read its schema class. Groups are recursed into, and
            // anything else is treated as a user.
            foreach (string dn in entry.Properties["member"])
            {
                DirectoryEntry entryMember = new DirectoryEntry("LDAP://" + dn);
                if (entryMember.SchemaClassName.Equals("group"))
                {
                    // HashSet.Add returns false for a DN already seen, so that group is skipped.
                    // The starting group is not in visited, so a cycle back to it walks it once
                    // more; the repeated registrations are absorbed by RegisterSingleNamedUser.
                    if (visited.Add(dn))
                        this.RegisterNamedUserGroup(entryMember, isLdapAccount, visited);
                }
                else
                {
                    // LDAP members are named by their distinguished name. Windows members are
                    // named as m_domain plus the upper-cased sAMAccountName, so jdoe in CORP gives
                    // CORP\JDOE. That name is then resolved to a SID through Trustee.GetInfo.
                    string memberName = isLdapAccount ? entryMember.Properties["distinguishedName"].Value.ToString() : (this.m_domain + "\\" + entryMember.Properties["samaccountname"].Value.ToString().ToUpper());
                    this.RegisterSingleNamedUser(memberName, Trustee.GetInfo(memberName, this.m_repConn.Session).Sid);
                }
            }
        }



        /// <summary>
        /// Adds the windows acc XML.
        /// </summary>
        /// <param name="strXml">The STR XML.</param>
        public void AddWindowsAccXMLItems(string strXml, bool isWinAcc, ConflictReolution conflict, bool needTag)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // A null XmlResolver keeps the load from resolving external entities or DTDs.
            xmlDocument.XmlResolver = null;

            // The string is encoded as UTF-8 bytes and loaded from a stream positioned at 0, so
            // XmlDocument reads the content from the start.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(strXml);
            MemoryStream stream = new MemoryStream(byteArray);
            stream.Flush();
            stream.Position = 0;

            xmlDocument.Load(stream);

            XmlNamespaceManager xmlns = new XmlNamespaceManager(xmlDocument.NameTable);
            // Elements in the input carry the cr namespace as their default, so XPath can only
            // reach them through a prefix. ns is that prefix in every query below.
            xmlns.AddNamespace("ns", "http://obnevio.com/namespaces/cr/");

            // When needTag is set, tag definitions under the root's tags element are imported with
            // UpdateCreate, whatever conflict says, before any account is parsed. A failure there
            // is caught and discarded, and the account import still runs.
            if (needTag)
            {
                XmlNodeList xnlTagDefs = xmlDocument.DocumentElement.SelectNodes("child::ns:tags/ns:tag", xmlns);

                try
                {
                    AddTagsXmlItems(xnlTagDefs, ConflictReolution.UpdateCreate);
                }
                catch (Exception)
                {
                }
            }

            // isWinAcc picks between the Windows and LDAP element names. _BuildWindowsAccXMLString
            // uses the same pair, so a file exported with one value imports with the same value.
            string strWinLdapAccountDefs = isWinAcc ? "windowsaccountdefs" : "ldapaccountdefs";
            string strWinLdapAccount = isWinAcc ? "windowsaccount" : "ldapaccount";

            m_server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);

            bool existflag = false;
            bool addRename = false;
            string trusteeName = "";
            // The leading // finds account elements under a defs element at any depth, not only
            // directly under the root.
            XmlNodeList xnlWinLdapAccountDefs = xmlDocument.DocumentElement.SelectNodes(string.Format("//ns:{0}/ns:{1}", strWinLdapAccountDefs, strWinLdapAccount), xmlns);
            foreach (XmlElement xeWinLdapAccount in xnlWinLdapAccountDefs)
            {
                existflag = false;
                addRename = false;

                // An element whose name attribute is missing or empty is skipped.
                if ((trusteeName = xeWinLdapAccount.GetAttribute("name")) == "")
                {
                    continue;
                }

                TrusteeInfo tinfo = Trustee.GetInfo(trusteeName, m_repConn.Session);
                // Records whether a trustee with this name is already secured, which the decision
                // table below tests.
                existflag = tinfo.IsSecured;

                // Decision table: a new account is created under NotExistCreate, UpdateCreate or AlwaysCreate; an
                // existing one is updated in place under UpdateCreate or Update; every other case is
                // skipped. AlwaysCreate on an existing account sets addRename and so throws below.
                if (!existflag && (conflict == ConflictReolution.NotExistCreate || conflict == ConflictReolution.UpdateCreate) ||
                    ConflictReolution.AlwaysCreate == conflict)
                {
                    addRename = true;
                }
                else if ((ConflictReolution.UpdateCreate == conflict || ConflictReolution.Update == conflict) && existflag)
                {
                    addRename = false;
                }
                else
                {
                    continue;
                }

                // The exception ends the whole import. Accounts processed earlier in this loop
                // keep their changes.
                if (addRename)
                {
                    if (existflag)
                    {
                        throw new WebAdminException(WebAdminResources.Properties.Resources.STR_OBJECT_ALREADY_EXISTS);
                    }
                }

                // A new trustee is created by writing an empty TrusteeInfo under the name. The
                // re-read below then gives tinfo its Sid in both the create and the update case.
                if (addRename)
                {
                    TrusteeInfo info = new TrusteeInfo();
                    AccountReference account = new AccountReference(trusteeName, this.m_repConn.Session);
                    Trustee.SetInfo(account, info, this.m_repConn.Session);
                }

                tinfo = Trustee.GetInfo(trusteeName, this.m_repConn.Session);

                ///
                /// access attribute
                /// 
                trusteeName = xeWinLdapAccount.GetAttribute("access");
                // trusteeName is reused from here on to hold attribute values. access is compared
                // after lower-casing: trust grants, deny denies, and any other value, including a
                // missing attribute, revokes log-on access.
                if (trusteeName.ToLower() == "trust")
                {
                    Repository.GrantLogOnAccess(tinfo.Sid, this.m_repConn.Session);
                }
                else if (trusteeName.ToLower() == "deny")
                {
                    Repository.DenyLogOnAccess(tinfo.Sid, this.m_repConn.Session);
                }
                else
                {
                    Repository.RevokeLogOnAccess(tinfo.Sid, this.m_repConn.Session);
                }

                ///
                /// is_readonly
                /// 
                if ((trusteeName = xeWinLdapAccount.GetAttribute("is_readonly")) != "")
                {
                    // An is_readonly of 1 sets read-only, and any other non-empty value clears it.
                    // A missing attribute leaves the current setting.
                    tinfo.ReadOnlyAccess = string.Equals(trusteeName, "1") ? true : false;
                }

                // The Parse helpers then apply the account element's child sections to tinfo, in
                // this fixed order.
                ParseFeaturerightsXml(xeWinLdapAccount, xmlns, tinfo);

                ParsePrivilegesXml(xeWinLdapAccount, xmlns, tinfo);

                ParseAttributeXml(xeWinLdapAccount, xmlns, tinfo);

                ParseTagsXml(xeWinLdapAccount, xmlns, tinfo);

                ParseAuditXml(xeWinLdapAccount, xmlns, tinfo);

                ParseWaterMarkXml(xeWinLdapAccount, xmlns, tinfo);
            }
        }

        /// <summary>
        /// Builds the XML string.
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        protected string _BuildWindowsAccXMLString(string[] ids, bool isWinAcc, Session session)
        {
            // These names must match the ones AddWindowsAccXMLItems looks for with the same
            // isWinAcc value.
            string _strWinLdapIds = isWinAcc ? "windowsaccountdefs" : "ldapaccountdefs";
            string _strWinLdapId = isWinAcc ? "windowsaccount" : "ldapaccount";

            m_server = WebNetUtil.GetServer(session.Repository.ServerName, session.Repository.Port);

            XmlDocument xmlDocument = new XmlDocument();

            XmlNode xmldecl;
            xmldecl = xmlDocument.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            xmlDocument.AppendChild(xmldecl);

            XmlElement xeRepository = xmlDocument.CreateElement("repository");
            // The repository element and the defs element below each carry the cr namespace,
            // version 1.1 and the current admin version string as attributes.
            xeRepository.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            xeRepository.SetAttribute("version", "1.1");
            xeRepository.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            xmlDocument.AppendChild(xeRepository);

            XmlElement xeWinLdapIds = xmlDocument.CreateElement(_strWinLdapIds);
            xeWinLdapIds.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            xeWinLdapIds.SetAttribute("version", "1.1");
            xeWinLdapIds.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            xeRepository.AppendChild(xeWinLdapIds);

            // Element ids count up from 1 in the order of ids. The name attribute is the account
            // name, which is what the importer uses to find or create the trustee.
            int i = 1;

            // One tag list is passed by reference to every InsertTagsXml call, so it carries
            // across all accounts of this export. InsertTagsXml also receives the repository
            // element.
            List<AssignedTag> _lstAssignedTag = new List<AssignedTag>();
            foreach (string id in ids)
            {
                // The SecurityIdentifier constructor throws on an invalid id, which ends the
                // export.
                SecurityIdentifier sid = new SecurityIdentifier(id);
                TrusteeInfo info = Trustee.GetInfo(sid, session);
                XmlElement xeWinLdapId = xmlDocument.CreateElement(_strWinLdapId);
                xeWinLdapId.SetAttribute("id", (i++).ToString());
                xeWinLdapId.SetAttribute("name", (new AccountReference(info.Sid, session)).AccountName);

                // is_readonly and access use the forms the importer reads: 1 or 0, and the text of
                // the authentication value, which the import compares against trust and deny after
                // lower-casing.
                xeWinLdapId.SetAttribute("is_readonly", info.ReadOnlyAccess ? "1" : "0");
                xeWinLdapId.SetAttribute("access", WebAdminTrusteeWindowsLDAPUtil.GetWindowsAuthentication(sid, info.TrusteeType == TrusteeType.WindowsGroup, session).ToString());
                // The account element is attached before the Insert helpers add its child
                // sections.
                xeWinLdapIds.AppendChild(xeWinLdapId);

                this.InsertFeaturerightsXml(xmlDocument, ref xeWinLdapId, info);
                this.InsertPrivilegesXml(xmlDocument, ref xeWinLdapId, info);
                this.InsertAttributeXml(xmlDocument, xeWinLdapId, session, info);
                this.InsertTagsXml(xmlDocument, ref xeRepository, ref xeWinLdapId, ref _lstAssignedTag, session, info);
                this.InsertAuditXml(xmlDocument, ref xeWinLdapId, session, info);
                this.InsertWaterMarkXml(xmlDocument, xeWinLdapId, session, info);
            }


            return xmlDocument.OuterXml;
        }

        #region List, get, set
        /// <summary>
        /// Retrieves LDAP list.
        /// </summary>
        /// <returns>Return a list that contain allowed and denied, secured LDAP user and LDAP groups.</returns>
        private List<TrusteeInfo> GetLDAPList()
        {
            IEnumerable<TrusteeInfo> grantedAccounts = Trustee.EnumGrantedLdapAccounts(this.m_repConn.Session);
            IEnumerable<TrusteeInfo> deniedAccounts = Trustee.EnumDeniedLdapAccounts(this.m_repConn.Session);
            IEnumerable<TrusteeInfo> securedAccounts = Trustee.EnumSecuredLdapAccounts(m_repConn.Session);

            // Granted, denied and secured LDAP trustees are combined with Union, which drops items
            // that TrusteeInfo's equality treats as equal, and then sorted by friendly name.
            return grantedAccounts.Union(deniedAccounts).Union(securedAccounts).OrderBy(l => l.LdapFriendlyName).ToList();
        }


        /// <summary>
        /// In LDAP directory, recursively retrieve all named user LDAP accounts of parent group.
        /// </summary>
        /// <param name="name">The name of the LDAP group.</param>
        /// <param name="parent">The item of the LDAP group.</param>
        private void RecursiveLDAPNamedUserGroup(string name, WebAdminShared.DataObjects.NamedUsersStoreItemBase parent)
        {
            // Declared outside the try, so the finally block can close the result collection even
            // when the search throws.
            LfSearchResultCollection searchResultCollection = null;

            try
            {
                // With no LDAP server profile for this name, the group gets no children and the
                // method returns.
                LdapServerProfileInfo ldapServerProfileInfo = ServerProfileHandler.RetrieveLDAPProfile(name, m_repConn.Session);
                if (ldapServerProfileInfo == null)
                {
                    return;
                }
                LfDirectorySearcher searcher = ldapServerProfileInfo.GetSearcher();
                searcher.SearchRoot = new LfDirectoryEntry(ldapServerProfileInfo.Id, name);
                // The search is rooted at this group's entry under the profile's id, with Base
                // scope and properties loaded. FindChildren's results are treated below as the
                // group's members.
                searcher.SearchScope = SearchScope.Base;
                searcher.Flags = LfDirectorySearchFlags.LoadSidFromDomain;
                searcher.LoadProperties = true;
                searchResultCollection = searcher.FindChildren();

                // Members are visited sorted by distinguished name, so they appear under the
                // parent in that order.
                foreach (LfDirectoryEntry entry in searchResultCollection.OrderBy(l => l.DistinguishedName))
                {
                    WebAdminShared.DataObjects.NamedUsersStoreItemBase member = null;
                    // The member's SID comes from the repository's trustee lookup by distinguished
                    // name, not from the directory result.
                    SecurityIdentifier memberSid = Trustee.GetInfo(entry.DistinguishedName, m_repConn.Session).Sid;

                    bool isGroup = entry.DirectoryEntryType == DirectoryEntryType.Group;

                    // A SID already in the tree is only linked again under this parent. It is not
                    // re-created or walked again, which ends recursion through groups that contain
                    // each other.
                    if (this.m_findedList.Contains(memberSid))
                    {
                        member = m_store.items.Find(i => i.sid == memberSid.Value);
                    }
                    else
                    {
                        // Groups start checked. Users start checked only if they are already
                        // registered as named users. LDAP items are marked for name update.
                        member = this.CreateNamedUsersStoreItem(entry.DistinguishedName, isGroup || this.whetherNamedUserExist(memberSid), isGroup ? "parent" : "child", memberSid.Value, true, isGroup ? WebTrusteeType.LdapGroup : WebTrusteeType.LdapUser);

                        // Because the SID is added here before the recursion, a cycle back to this
                        // group takes the link-only branch above.
                        this.m_findedList.Add(memberSid);
                        this.m_store.items.Add(member);

                        if (isGroup)
                            this.RecursiveLDAPNamedUserGroup(entry.DistinguishedName, member);
                    }
                    parent.children.Add(new WebAdminShared.DataObjects.NamedUsersReference { _reference = member.sid });

                    // A parent stays checked only while its children are. A child group's subtree
                    // is walked before this test, so an unchecked user unchecks every group above
                    // it on the walk path. For example, if G contains H and H contains an
                    // unregistered user U, U unchecks H, then H unchecks G.
                    if (!((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)member).checkbox && ((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)parent).checkbox)
                    {
                        ((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)parent).checkbox = false;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Closed whether the walk finished or was cut short by an exception. The exception
                // itself is discarded, and the children added so far remain.
                if (searchResultCollection != null)
                {
                    searchResultCollection.Close();
                }
            }
        }

        /// <summary>
        /// In windows directory, recursively retrieve all accounts of parent group.
        /// </summary>
        /// <param name="entry">The windows account entry.</param>
        /// <param name="parent">The item of the windows account.</param>
        private void RecursiveNamedUserGroup(DirectoryEntry entry, WebAdminShared.DataObjects.NamedUsersStoreItemBase parent)
        {
            // Members are first bound and collected with their name, class and SID, so they can be
            // sorted by name before any tree item is created.
            List<LFDirectoryEntry> memberList = new List<LFDirectoryEntry>();
            foreach (string dn in entry.Properties["member"])
            {
                DirectoryEntry member = new DirectoryEntry("LDAP://" + dn);
                // objectSid holds the binary SID, which is read from offset 0.
                memberList.Add(new LFDirectoryEntry { Entry = dn, Name = member.Properties["name"].Value.ToString(), IsGroup = member.SchemaClassName.Equals("group"), Sid = new SecurityIdentifier(member.Properties["objectSid"][0] as byte[], 0) });
            }

            foreach (LFDirectoryEntry memberDir in memberList.OrderBy(l => l.Name))
            {
                WebAdminShared.DataObjects.NamedUsersStoreItemBase si = null;

                // A SID already in the tree is only linked under this parent again, which ends
                // recursion through groups that contain each other.
                if (m_findedList.Contains(memberDir.Sid))
                {
                    si = m_store.items.Find(i => i.sid == memberDir.Sid.Value);
                }
                else
                {
                    // Windows items are created without the name-update mark, which the LDAP walk
                    // sets.
                    si = this.CreateNamedUsersStoreItem(memberDir.Name, memberDir.IsGroup || this.whetherNamedUserExist(memberDir.Sid), memberDir.IsGroup ? "parent" : "child", memberDir.Sid.Value, false, memberDir.IsGroup ? WebTrusteeType.WindowsGroup : WebTrusteeType.WindowsUser);

                    m_findedList.Add(memberDir.Sid);
                    m_store.items.Add(si);

                    // A nested group is rebound by the DN collected above and walked after its SID
                    // is recorded in m_findedList.
                    if (memberDir.IsGroup)
                        this.RecursiveNamedUserGroup(new DirectoryEntry("LDAP://" + memberDir.Entry), si);
                }
                parent.children.Add(new WebAdminShared.DataObjects.NamedUsersReference { _reference = si.sid });

                // Same check propagation as in the LDAP walk: an unchecked child unchecks this
                // parent.
                if (!((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)si).checkbox && ((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)parent).checkbox)
                {
                    ((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)parent).checkbox = false;
                }
            }
        }

        /// <summary>
        /// Handler the LDAP group or LDAP user.
        /// </summary>
        /// <param name="eRoot">The LDAP parent item.</param>
        private void HandlerNamedUserLDAP(WebAdminShared.DataObjects.NamedUsersStoreItemBase eRoot)
        {
            List<TrusteeInfo> ldapList = GetLDAPList();
            if (ldapList.Count > 0)
            {
                foreach (TrusteeInfo tInfo in ldapList)
                {
                    // Each LDAP trustee is handled inside its own try, so a failure drops only
                    // that trustee.
                    try
                    {
                        if (tInfo.IsLdapUser)
                        {//is ldap user.
                            // Directly listed LDAP users are only collected as independent
                            // candidates here. GetNamedUserListForEveryone gives them nodes later.
                            this.HandlerIndependentNamedUser(tInfo.Sid);
                        }
                        else
                        {//is ldap group.
                            WebAdminShared.DataObjects.NamedUsersStoreItemBase item = null;
                            // A group already reached inside another group keeps its existing
                            // node, takes the friendly name, and is not linked under eRoot.
                            if (this.m_findedList.Contains(tInfo.Sid))
                            {
                                item = m_store.items.Find(i => i.sid == tInfo.Sid.Value);
                                item.name = tInfo.LdapFriendlyName;
                            }
                            else
                            {
                                // In this branch IsLdapUser is false, so the checkbox argument is
                                // true.
                                item = this.CreateNamedUsersStoreItem(tInfo.LdapFriendlyName, tInfo.IsLdapUser ? this.whetherNamedUserExist(tInfo.Sid) : true, "parent", tInfo.Sid.Value, true, WebTrusteeType.LdapGroup);

                                this.m_store.items.Add(item);
                                this.m_findedList.Add(tInfo.Sid);

                                // The group is walked before it is linked under eRoot, so its
                                // subtree's checks are settled by then.
                                this.RecursiveLDAPNamedUserGroup(tInfo.LdapFriendlyName, item);
                                eRoot.children.Add(new WebAdminShared.DataObjects.NamedUsersReference { _reference = item.sid });
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }


        private void HandlerIndependentNamedUser(SecurityIdentifier sid)
        {
            Obnevio.RepositoryAccess.Admin.NamedUser nu = default(Obnevio.RepositoryAccess.Admin.NamedUser);
            // Only SIDs registered in m_NamedUserDatabase are kept, and a NamedUser already in the
            // list, by List.Contains equality, is not added twice. GetNamedUserListForEveryone
            // must have created both fields first.
            if (this.m_NamedUserDatabase.GetNamedUser(sid, out nu) && !this.m_IndependentNamedUserList.Contains(nu))
            {
                this.m_IndependentNamedUserList.Add(nu);
            }
        }

        /// <summary>
        /// Handler the windows group or windows user.
        /// </summary>
        /// <param name="eRoot">The windows parent item.</param>
        private void HandlerNamedUserWindows(WebAdminShared.DataObjects.NamedUsersStoreItemBase eRoot)
        {
            // OrderBy computes each trustee's account name once as its sort key.
            List<TrusteeInfo> allWindowsInfo = Trustee.EnumAllWindowsAccounts(this.m_repConn.Session).OrderBy(t => new AccountReference(t.Sid, this.m_repConn.Session).AccountName).ToList();
            string path = "LDAP://<SID={0}>";
            if (allWindowsInfo.Count > 0)
            {
                foreach (TrusteeInfo tInfo in allWindowsInfo)
                {
                    // The tree root built by GetNamedUserListForEveryone already stands for this
                    // SID.
                    if (tInfo.Sid.Value != "S-1-1-0")
                    {//filter the everyone account.
                        try
                        {
                            // Each trustee is bound in Active Directory by SID to learn whether it
                            // is a group. A trustee that cannot be bound throws inside the try and
                            // is skipped.
                            DirectoryEntry entry = new DirectoryEntry(string.Format(path, tInfo.Sid));
                            bool isGroup = entry.SchemaClassName.Equals("group") ? true : false;
                            if (isGroup)
                            {//is group.
                                WebAdminShared.DataObjects.NamedUsersStoreItemBase item = null;
                                // Whether the group node is found or newly created, it is linked
                                // under eRoot below.
                                if (this.m_findedList.Contains(tInfo.Sid))
                                {
                                    item = m_store.items.Find(i => i.sid == tInfo.Sid.Value);
                                }
                                else
                                {
                                    item = this.CreateNamedUsersStoreItem(new AccountReference(tInfo.Sid, this.m_repConn.Session).AccountName, isGroup || this.whetherNamedUserExist(tInfo.Sid), "parent", tInfo.Sid.Value, false, WebTrusteeType.WindowsGroup);

                                    this.m_store.items.Add(item);
                                    this.m_findedList.Add(tInfo.Sid);

                                    this.RecursiveNamedUserGroup(entry, item);
                                }
                                eRoot.children.Add(new WebAdminShared.DataObjects.NamedUsersReference { _reference = item.sid });
                            }
                            else
                            {//is user.
                                this.HandlerIndependentNamedUser(tInfo.Sid);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets the named LDAP user list.
        /// </summary>
        /// <param name="sid">The account sid.</param>
        /// <returns></returns>
        public WebAdminShared.DataObjects.NamedUsersStoreRoot GetNamedUserListForWindowsLDAP(string sid)
        {
            // Each call starts with a fresh store and m_findedList, so nothing from earlier calls
            // is merged in.
            m_store = new WebAdminShared.DataObjects.NamedUsersStoreRoot();
            m_store.identifier = "sid";
            m_store.label = "name";
            m_store.items = new List<WebAdminShared.DataObjects.NamedUsersStoreItemBase>();

            AccountReference account = new AccountReference(new SecurityIdentifier(sid), this.m_repConn.Session);

            // The root starts checked. The walk unchecks it if a child, or anything propagated up
            // from a child, is unchecked.
            WebAdminShared.DataObjects.NamedUsersStoreItemBase root = this.CreateNamedUsersStoreItem(account.AccountName, true, "parent", sid, false, WebTrusteeType.WindowsGroup);
            m_store.items.Add(root);

            Obnevio.RepositoryAccess.Server server = WebNetUtil.GetServer(this.m_serverName);
            // The named-user database for the server named by m_serverName. whetherNamedUserExist
            // reads it during the walk.
            this.m_NamedUserDatabase = new NamedUserDatabase(server);
            this.m_findedList = new HashSet<SecurityIdentifier>();
            DirectorySearcher directorySearcher = new DirectorySearcher("(objectCategory=domain)");

            // Windows groups are walked in Active Directory by SID. Any other trustee type is
            // treated as an LDAP group: the root is renamed to the friendly name, marked for name
            // update, and walked through its server profile.
            if (account.TrusteeType == TrusteeType.WindowsGroup)
            {
                var path = @"LDAP://<SID={0}>";
                DirectoryEntry entry = new DirectoryEntry(string.Format(path, sid));
                this.RecursiveNamedUserGroup(entry, root);
            }
            else//ldap
            {
                root.name = account.LdapFriendlyName;
                root.updateName = true;
                root.trusteeType = WebTrusteeType.LdapGroup;
                this.RecursiveLDAPNamedUserGroup(account.LdapFriendlyName, root);
            }
            return m_store;
        }

        /// <summary>
        /// Gets the named user list for everyone group.
        /// </summary>
        /// <param name="locInd">The language independent string.</param>
        /// <param name="locNamed">The language string.</param>
        /// <returns>Return a named user store data object.</returns>
        public WebAdminShared.DataObjects.NamedUsersStoreRoot GetNamedUserListForEveryone(string locInd, string locNamed)
        {
            // Resets all shared walk state, including m_IndependentNamedUserList. This is the only
            // method that creates that list, and the two handlers below depend on it.
            m_store = new WebAdminShared.DataObjects.NamedUsersStoreRoot();
            m_store.identifier = "sid";
            m_store.label = "name";
            m_store.items = new List<WebAdminShared.DataObjects.NamedUsersStoreItemBase>();

            // The root is a plain item without a checkbox, standing for the everyone SID S-1-1-0.
            WebAdminShared.DataObjects.NamedUsersStoreItemBase root = new WebAdminShared.DataObjects.NamedUsersStoreItemBase();
            root.children = new List<object>();
            root.name = "everyone";
            root.type = "parent";
            root.sid = "S-1-1-0";
            root.trusteeType = WebTrusteeType.Everyone;

            m_store.items.Add(root);

            Obnevio.RepositoryAccess.Server server = WebNetUtil.GetServer(this.m_serverName);
            this.m_NamedUserDatabase = new NamedUserDatabase(server);
            this.m_LfNamedUserDatabase = new ObnevioNamedUserDatabase(server);
            this.m_findedList = new HashSet<SecurityIdentifier>();
            this.m_IndependentNamedUserList = new List<NamedUser>();
            DirectorySearcher directorySearcher = new DirectorySearcher("(objectCategory=domain)");


            // LDAP trustees are processed before Windows ones, so an LDAP walk claims its SIDs in
            // m_findedList first, and a later Windows sighting only links to the existing node.
            this.HandlerNamedUserLDAP(root);

            this.HandlerNamedUserWindows(root);

            // Candidates that also appear inside any group are dropped, so such a user shows up
            // under its group rather than also under the independent node. ToArray gives a copy,
            // so removing from the list during the loop is allowed.
            foreach (NamedUser nu in m_IndependentNamedUserList.ToArray())
            {
                if (this.m_findedList.Contains(nu.Sid))
                {
                    this.m_IndependentNamedUserList.Remove(nu);
                }
            }

            //endure independent named user.
            if (this.m_IndependentNamedUserList.Count > 0)
            {
                // The independent node uses the fixed id 0 and the caller's localized label
                // locInd. It starts checked and is marked for name update.
                WebAdminShared.DataObjects.NamedUsersStoreItemBase independentUsers = this.CreateNamedUsersStoreItem(locInd, true, "parent", "0", true, WebTrusteeType.WindowsGroup);
                this.m_store.items.Add(independentUsers);
                root.children.Add(new WebAdminShared.DataObjects.NamedUsersReference { _reference = "0" });
                foreach (NamedUser nu in m_IndependentNamedUserList.ToArray())
                {
                    try
                    {
                        // Each leaf takes the name stored with the named user. A failure on one
                        // leaf skips only that leaf.
                        WebAdminShared.DataObjects.NamedUsersStoreItemBase leaf = this.CreateNamedUsersStoreItem(nu.Name, whetherNamedUserExist(nu.Sid), "child", nu.Sid.Value, true, WebTrusteeType.WindowsUser);
                        this.m_store.items.Add(leaf);

                        if (!((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)leaf).checkbox && ((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)independentUsers).checkbox)
                        {//if child checkbox is false, parent checkbox also be false.
                            ((WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox)independentUsers).checkbox = false;
                        }

                        independentUsers.children.Add(new WebAdminShared.DataObjects.NamedUsersReference { _reference = nu.Sid.Value });
                    }
                    catch (Exception)
                    {
                    }
                }
            }


            // Repository users whose named-user status is anything but Unlicensed go under a node
            // with id 1 and the label locNamed. Each of their leaves is checked.
            List<AccountInfo> users = Account.EnumUsers(this.m_repConn.Session).ToList().FindAll(accInfo => ((UserInfo)accInfo).NamedUserStatus != NamedUserStatus.Unlicensed);
            if (users.Count > 0)
            {
                WebAdminShared.DataObjects.NamedUsersStoreItemBase repositoryUsers = this.CreateNamedUsersStoreItem(locNamed, true, "parent", "1", false, WebTrusteeType.LocalGroup);

                root.children.Add(repositoryUsers);
                foreach (UserInfo uInfo in users)
                {
                    try
                    {
                        if (uInfo.NamedUserStatus != NamedUserStatus.Unlicensed)
                        {
                            WebAdminShared.DataObjects.NamedUsersStoreItemBase lNamedUser = this.CreateNamedUsersStoreItem(uInfo.Name, true, "child", uInfo.Sid.Value, false, WebTrusteeType.ObnevioUser);
                            this.m_store.items.Add(lNamedUser);
                            repositoryUsers.children.Add(new WebAdminShared.DataObjects.NamedUsersReference { _reference = uInfo.Sid.Value });
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return m_store;
        }

        /// <summary>
        /// Creates the named users store item.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="checkBox">If true show check box</param>
        /// <param name="type">The element type</param>
        /// <param name="sid">The sid</param>
        /// <param name="needUpdateLDAPName">Need update LDAP name.</param>
        /// <param name="trusteeType">The trustee type</param>
        /// <returns>The item of the named user store.</returns>
        private WebAdminShared.DataObjects.NamedUsersStoreItemBase CreateNamedUsersStoreItem(string name, bool checkBox, string type, string sid, bool needUpdateLDAPName, WebTrusteeType trusteeType)
        {
            // Always creates the checkbox subtype, which the propagation code relies on when it
            // casts items to NamedUsersStoreItemCheckBox. children starts empty.
            WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox item = new WebAdminShared.DataObjects.NamedUsersStoreItemCheckBox();
            item.name = name;
            item.checkbox = checkBox;
            item.children = new List<object>();
            item.type = type;
            item.sid = sid;
            item.updateName = needUpdateLDAPName;
            item.trusteeType = trusteeType;
            return item;
        }

        /// <summary>
        /// Determine whether the user exists
        /// </summary>
        /// <param name="sid">The user's id</param>
        /// <returns>True:is exist, false:not exist.</returns>
        private bool whetherNamedUserExist(SecurityIdentifier sid)
        {
            Obnevio.RepositoryAccess.Admin.NamedUser nu = default(Obnevio.RepositoryAccess.Admin.NamedUser);
            // Reports whether the SID is registered, using the m_NamedUserDatabase set by the
            // current entry point. The out value is not used.
            return m_NamedUserDatabase.GetNamedUser(sid, out nu);
        }
        #endregion

        #region save
        /// <summary>
        /// Saves the named info.
        /// </summary>
        /// <param name="info">The info</param>
        public void SaveNamedInfo(NamedUsersModifyInfo info)
        {
            // Both databases are created for the server named by m_serverName.
            Obnevio.RepositoryAccess.Server server = WebNetUtil.GetServer(this.m_serverName);
            this.m_NamedUserDatabase = new NamedUserDatabase(server);
            this.m_LfNamedUserDatabase = new ObnevioNamedUserDatabase(server);

            // All additions are applied before all removals, so for a SID in both lists the
            // unregister call comes last. Repository users are registered by name and repository
            // name, and Windows and LDAP ones by name and SID.
            foreach (NamedUsersModifyItem candidate in info.AppendList)
            {
                if (candidate.TrusteeType == WebTrusteeType.ObnevioUser)
                {//LF Account
                    m_LfNamedUserDatabase.RegisterObnevioNamedUser(candidate.Name, m_repConn.Session.Repository.Name, false);
                }
                else//windows or LDAP
                {
                    m_NamedUserDatabase.RegisterNamedUser(candidate.Name, new SecurityIdentifier(candidate.Sid), false);
                }
            }

            foreach (NamedUsersModifyItem lostCandidate in info.RemoveList)
            {
                if (lostCandidate.TrusteeType == WebTrusteeType.ObnevioUser)
                {
                    m_LfNamedUserDatabase.UnregisterObnevioNamedUser(new SecurityIdentifier(lostCandidate.Sid));
                }
                else
                {
                    m_NamedUserDatabase.UnregisterNamedUser(new SecurityIdentifier(lostCandidate.Sid));
                }
            }
        }

        /// <summary>
        /// Parsers the cn from string.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private string ParserCNFromString(string name)
        {
            // Takes the text after the first CN= up to the next comma; CN=Sales,OU=Groups gives
            // Sales.
            Match match = new Regex("CN=([^,]+)").Match(name);
            if (match.Groups.Count > 1)
            {
                return match.Groups[1].Value;
            }
            return name;
        }

        /// <summary>
        /// Updates the LDAP names.
        /// </summary>
        /// <param name="names">The names.</param>
        /// <returns></returns>
        public NamedUsersLDAPFrendlyNameItem[] UpdateLDAPNames(WebLDAPFrendly[] names)
        {
            // Returns one item for each input name whose LDAP friendly name is found and not
            // empty, pairing the caller's Sid with that friendly name. A name that fails to
            // resolve is left out and does not stop the batch.
            List<NamedUsersLDAPFrendlyNameItem> lRet = new List<NamedUsersLDAPFrendlyNameItem>();
            foreach (var name in names)
            {
                try
                {
                    AccountReference account = new AccountReference(name.Name, this.m_repConn.Session);
                    if (account.LdapFriendlyName == "")
                    {
                        continue;
                    }
                    lRet.Add(new NamedUsersLDAPFrendlyNameItem { Sid = name.Sid, Name = account.LdapFriendlyName });
                }
                catch (Exception)
                {
                }
            }
            return lRet.ToArray();
        }
        #endregion
    }
}
