/*
 * Manages repository groups for the web admin layer: it lists groups with their linked Windows
 * accounts, reads and saves general settings, changes one user's group membership, and creates and
 * deletes groups. Clone and Paste copy groups by a round trip through XML. _BuildLFGroupXMLString
 * serializes groups read through a source session, and AddXMLItems parses that XML and creates or
 * updates groups in this handler's own session, according to a conflict-resolution mode.
 * AddXMLItems leaves the group it handled last in m_GroupInfo, which Clone reads to return the new
 * SID. Several steps rely on inherited helpers and on the shared m_server field, which is
 * refreshed before feature checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using Obnevio.RepositoryAccess;
using RepAccessWrapper;
using WebAdminUtil;
using System.Xml;
using System.Text;
using Audit = Obnevio.RepositoryAccess.Audit;

namespace RepAccessInterface
{
    public class LFGroupHandler : TrusteeHandlerBase
    {
        /// <summary>
        /// Set by AddXMLItems for each imported group node and reset to null at the start of each
        /// node, so afterwards it holds the group from the last node that got past the name check,
        /// or null.
        /// </summary>
        private GroupInfo m_GroupInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="repConn"></param>
        internal LFGroupHandler(RepositoryConnection repConn)
            : base(repConn)
        {
        }

        /// <summary>
        /// Returns list of groups for a server and repository
        /// </summary>
        /// <returns></returns>
        public override WebAdminShared.DataObjects.WebTrustee[] GetList()
        {
            // Built once per call and returned as an array of WebTrustee through array covariance.
            List<WebAdminShared.DataObjects.WebLFGroup> wgList = new List<WebAdminShared.DataObjects.WebLFGroup>();

            // Caches display names keyed by SID string across all groups in this call, so a
            // Windows account linked to several groups is resolved by the LDAP lookup only once.
            Dictionary<string, string> windowsTrusteeDictionary = new Dictionary<string, string>();

            foreach (GroupInfo gInfo in Account.EnumGroups(m_repConn.Session))
            {
                List<string> linkedAccount = new List<string>();
                foreach (SecurityIdentifier sid in gInfo.LinkedAccounts)
                {
                    string displayName = "";
                    // Both branches add the same name. For example, if two groups link the same
                    // SID, the first group triggers the lookup and stores it, and the second takes
                    // it from the cache.
                    if (!windowsTrusteeDictionary.TryGetValue(sid.Value, out displayName))
                    {
                        displayName = WebAdminTrusteeWindowsLDAPUtil.GetWindowsLDAPDisplayName(sid, m_repConn.Session);
                        windowsTrusteeDictionary[sid.Value] = displayName;
                        linkedAccount.Add(displayName);
                    }
                    else
                    {
                        linkedAccount.Add(displayName);
                    }
                }
                // FeatureRights and Privileges are converted by numeric enum casts, so the web
                // enums must use the same underlying values as the repository enums.
                wgList.Add(new WebAdminShared.DataObjects.WebLFGroup
                    {
                        Name = gInfo.Name,
                        ID = gInfo.Sid.Value,
                        Description = gInfo.Description,
                        Feature = (WebAdminShared.DataObjects.WebFeatureRights)gInfo.FeatureRights,
                        Privileges = (WebAdminShared.DataObjects.WebPrivileges)gInfo.Privileges,
                        LinkedAccounts = linkedAccount.ToArray()
                    });

            }

            return wgList.ToArray();
        }

        /// <summary>
        /// Changes group membership of current LF user
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="info"></param>
        public void SetUserGroups(string sid, WebAdminShared.DataObjects.WebLfUser info)
        {
            // The SecurityIdentifier constructor throws on a malformed SID string before any group
            // is touched.
            SecurityIdentifier selfSid = new SecurityIdentifier(sid);
            // The trustee type is resolved once here and decides, in both loops, whether
            // membership or Windows-account linking is used.
            AccountReference selfAccountReference = new AccountReference(selfSid, m_repConn.Session);

            //remove user from selected grops
            foreach (GroupInfo group in info.LeaveGroupList.Select(l => Account.GetInfo(l, m_repConn.Session) as GroupInfo))
            {
                // A Obnevio user is removed by name. Any other trustee type is treated as a
                // linked Windows account and is unlinked by SID.
                if (selfAccountReference.TrusteeType == TrusteeType.ObnevioUser)
                    group.RemoveMember(selfAccountReference.AccountName);
                else
                    group.UnlinkWindowsAccount(selfSid);

                // Each group is saved inside the loop, so an exception on a later group leaves the
                // earlier groups already changed.
                group.Save();
            }

            //add selected users to group
            foreach (GroupInfo group in info.JoinGroupList.Select(l => Account.GetInfo(l, m_repConn.Session) as GroupInfo))
            {
                // This mirrors the leave loop: Obnevio users become members, and other trustees
                // are linked as Windows accounts.
                if (TrusteeType.ObnevioUser == selfAccountReference.TrusteeType)
                    group.AddMember(selfAccountReference);
                else
                    group.LinkWindowsAccount(selfSid);

                // Leaves run before joins, so a group that appears in both lists ends with the
                // user as a member.
                group.Save();
            }
        }
        /// <summary>
        /// Load general information about group
        /// </summary>
        /// <param name="id">Identifier of group</param>
        /// <returns></returns>
        public override WebAdminShared.DataObjects.WebTrustee GetGeneralInfo(string id)
        {
            // Only name, description, read-only flag and the caller's privilege are filled in.
            // Other WebLFGroup fields keep their defaults.
            WebAdminShared.DataObjects.WebLFGroup wgroup = new WebAdminShared.DataObjects.WebLFGroup();

            SecurityIdentifier sid = new SecurityIdentifier(id);
            // The direct cast throws InvalidCastException if the SID belongs to an account that is
            // not a group.
            GroupInfo groupInfo =
                (GroupInfo)Account.GetInfo(sid, m_repConn.Session);

            wgroup.Name = groupInfo.Name;
            wgroup.Description = groupInfo.Description;
            wgroup.ReadOnlyAccess = groupInfo.ReadonlyAccess;
            // This reflects whether the current session may manage accounts. It is not a property
            // of the group itself.
            wgroup.HasPrivilege_Trustee = m_repConn.Session.HasAnyPrivileges(Privileges.ManageAccounts);

            return wgroup;
        }

        /// <summary>
        /// Save general information
        /// </summary>
        /// <param name="id">Group identifier</param>
        /// <param name="Info">Return modified information</param>
        /// <returns></returns>
        public override WebAdminShared.DataObjects.WebTrustee SetGeneralInfo(string id, WebAdminShared.DataObjects.WebTrustee Info)
        {
            // Info is expected to be a WebLFGroup, because the as-cast gives null for any other
            // WebTrustee.
            WebAdminShared.DataObjects.WebLFGroup wgroup =
                Info as WebAdminShared.DataObjects.WebLFGroup;

            SecurityIdentifier sid = new SecurityIdentifier(id);
            GroupInfo groupInfo =
                (GroupInfo)Account.GetInfo(sid, m_repConn.Session);

            groupInfo.Name = wgroup.Name;
            groupInfo.Description = wgroup.Description;
            groupInfo.ReadonlyAccess = wgroup.ReadOnlyAccess;
            // Saving before re-reading means the returned object shows what the repository stored,
            // not an echo of the input.
            groupInfo.Save();

            return GetGeneralInfo(id);
        }

        /// <summary>
        /// Clone LFGroup
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override string Clone(string id)
        {
            AccountReference trustee = new AccountReference(new SecurityIdentifier(id), m_repConn.Session);
            // Only Obnevio groups are cloned. For any other SID the import does not run, and
            // m_GroupInfo holds whatever an earlier import left.
            if (trustee.TrusteeType == TrusteeType.ObnevioGroup)
            {
                // The XML is built from this handler's own session, so the copy is made inside the
                // same repository.
                string xmlString = _BuildLFGroupXMLString(new string[] { id }, m_repConn.Session);
                // AlwaysCreate forces a new group even though one with the same name exists, and
                // the import sets m_GroupInfo to that new group.
                AddXMLItems(xmlString, WebAdminShared.DataObjects.ConflictReolution.AlwaysCreate);
            }

            // If m_GroupInfo is still null, which happens when no group node was imported, the
            // caller gets an empty string.
            if (m_GroupInfo != null)
                return m_GroupInfo.Sid.Value;

            return "";
        }

        /// <summary>
        /// Paste
        /// </summary>
        /// <param name="clipFieldObject"></param>
        /// <param name="conn"></param>
        public override void Paste(WebAdminShared.DataObjects.ClipboardObject clipFieldObject, WebAdminShared.Interfaces.IRepositoryConnection conn)
        {
            // An empty clipboard returns at once without touching the server lookup or the XML
            // import.
            if (clipFieldObject.IDs.Length == 0)
                return;

            // Groups are read through the source connection's session, which may belong to another
            // repository, and are then imported into this handler's session. The cast throws if
            // conn is not a RepositoryConnection.
            string xmlString = _BuildLFGroupXMLString(clipFieldObject.IDs, ((RepositoryConnection)conn).Session);

            AddXMLItems(xmlString, WebAdminShared.DataObjects.ConflictReolution.AlwaysCreate);
        }

        /// <summary>
        /// Performs an actual paste operation
        /// </summary>
        /// <param name="id">SID of group being copied.</param>
        /// <param name="server">Server from which the group is copied.</param>
        /// <param name="repos">Repository from which the group is copied.</param>
        /// <param name="session">Session of the repository from which the group is copied.</param>
        private string _PasteGroups(string id, string server, string repos, Session session)
        {
            //we will use srcTrustee ot index audit Id
            SecurityIdentifier sid = new SecurityIdentifier(id);
            // The source is read twice: as an account for name, description and members, and as a
            // trustee for rights, tags, audit settings, watermarks and attributes.
            GroupInfo srcGroup = Account.GetInfo(sid, session) as GroupInfo;
            TrusteeInfo srcTrustee = Trustee.GetInfo(sid, session);
            List<AssignedTag> tags = srcTrustee.Tags.ToList();

            // Only the name is set before Account.Create. The description is applied to the
            // created object and saved separately.
            GroupInfo groupInfo = new GroupInfo();
            groupInfo.Name = srcGroup.Name;

            GroupInfo lfGroupInfo = (GroupInfo)Account.Create(groupInfo, true, m_repConn.Session);
            lfGroupInfo.Description = srcGroup.Description;

            lfGroupInfo.Save();

            // Members are copied from an array snapshot one at a time. A member that cannot be
            // added is skipped, so one bad reference does not stop the rest.
            foreach (AccountReference ar in srcGroup.Members.ToArray())
            {
                try
                {
                    lfGroupInfo.AddMember(ar);
                }
                catch (Exception) { }
            }
            lfGroupInfo.Save();

            //set the rest later so members does not fail to add
            var dstGroup = Trustee.GetInfo(lfGroupInfo.Sid, m_repConn.Session);

            // Rights and privileges are applied through a fresh trustee view of the new group,
            // after membership has been saved.
            dstGroup.ReadOnlyAccess = srcTrustee.ReadOnlyAccess;
            dstGroup.FeatureRights = srcTrustee.FeatureRights;
            dstGroup.Privileges = srcTrustee.Privileges;
            dstGroup.Save();

            if (tags != null)
            {
                // Tag assignments are copied only when the source server and repository name equal
                // this handler's, which means the same tag objects are valid on both sides.
                if (m_serverName == server && m_repConn.Session.Repository.Name == repos)
                {
                    foreach (AssignedTag tag in tags)
                    {
                        dstGroup.AssignTag(tag);
                    }
                    dstGroup.Save();
                }
            }

            // The audit masks are copied in their own try block, so a failure here leaves the
            // group without them while the rest of the copy continues.
            try
            {
                dstGroup.AuditMaskAssigned = srcTrustee.AuditMaskAssigned;
                dstGroup.SuccessAuditMask = srcTrustee.SuccessAuditMask;
                dstGroup.FailureAuditMask = srcTrustee.FailureAuditMask;
                dstGroup.Save();
            }
            catch (Exception) { }

            // m_server is refreshed for the destination repository because the feature checks
            // below read it.
            m_server = WebAdminUtil.WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            // Audit reasons are copied only when the destination server has the advanced audit
            // trail feature and both the source and destination sessions hold the Audit privilege.
            if (m_server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_ADVANCEDAUDITTRAIL) && session.HasAnyPrivileges(Privileges.Audit) && m_repConn.Session.HasAnyPrivileges(Privileges.Audit))
            {
                Audit.AuditEventType[] eventTypes = new Audit.AuditEventType[]
                {
                    Audit.AuditEventType.UserModifyUser,
                    Audit.AuditEventType.UserModifyGroup,
                    Audit.AuditEventType.UserRenameUserOrGroup
                };
                foreach (Audit.AuditEventType evt in eventTypes)
                {
                    // For each of the three event types, every reason text stored on the source
                    // group gets a new reason record on the destination group.
                    foreach (Audit.AuditReason reason in Audit.Auditing.GetAuditReasons(srcTrustee.Sid, evt, session))
                    {
                        Audit.AuditReason dstReason = new Audit.AuditReason(dstGroup.Sid, 
                            evt, m_repConn.Session);
                        dstReason.ReasonText = reason.ReasonText;
                        dstReason.Save();
                    }
                }
            }

            bool bWaterMark = m_server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_WATERMARK);
            bool bManageWM = m_repConn.Session.HasAnyPrivileges(Privileges.Audit);
            // Watermarks are copied only when the server offers the watermark feature and the
            // destination session has the Audit privilege.
            if (bWaterMark && bManageWM)
            {
                foreach (string watermark in srcTrustee.GetWatermarks().ToArray())
                {
                    Trustee.AddWatermark(dstGroup.Sid, watermark, m_repConn.Session);
                }
            }
            //attributes are saved last so it does not screw up tag indexing
            var dstDictonary = dstGroup.GetAttributes();

            // Source attributes are added to the destination's attribute dictionary from an array
            // snapshot and are written by a single Save at the end.
            foreach (KeyValuePair<String, String> item in srcTrustee.GetAttributes().ToArray())
            {
                dstDictonary.Add(new KeyValuePair<string, string>(item.Key, item.Value));
            }

            dstDictonary.Save();

            // The SID of the newly created group is returned.
            return lfGroupInfo.Sid.Value;
        }

        /// <summary>
        /// Add group
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override string Add(WebAdminShared.DataObjects.WebTrustee t)
        {
            // t is expected to be a WebLFGroup; any other type gives null here.
            WebAdminShared.DataObjects.WebLFGroup wgroup = t as WebAdminShared.DataObjects.WebLFGroup;

            GroupInfo gInfo = new GroupInfo();

            gInfo.Name = wgroup.Name;
            gInfo.Description = wgroup.Description;
            gInfo.ReadonlyAccess = wgroup.ReadOnlyAccess;

            // The session is assigned before members are added and the group is saved, so account
            // references resolve and the group is stored in this repository.
            gInfo.Session = m_repConn.Session;

            //add users and groups to group
            foreach (string m in wgroup.AddMemberList)
                gInfo.AddMember(new AccountReference(new SecurityIdentifier(m), m_repConn.Session));

            gInfo.Save();

            // The SID is read after Save, once the group exists in the repository.
            return gInfo.Sid.Value;
        }

        /// <summary>
        /// Delete groups
        /// </summary>
        /// <param name="idList"></param>
        public override void Delete(string[] idList)
        {
            // Groups are deleted one at a time. An invalid SID or a failed delete stops the loop,
            // and groups deleted before it stay deleted.
            foreach (string s in idList)
            {
                SecurityIdentifier sid = new SecurityIdentifier(s);
                Account.Delete(sid, m_repConn.Session);
            }
        }

        /// <summary>
        /// Build XML string for passed Ids
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public override string BuildXMLString(string[] ids)
        {
            return _BuildLFGroupXMLString(ids, m_repConn.Session);
        }

        /// <summary>
        /// Process XML data import for groups
        /// </summary>
        /// <param name="strXml"></param>
        /// <param name="conflict"></param>
        public override void AddXMLItems(string strXml, WebAdminShared.DataObjects.ConflictReolution conflict)
        {
            // m_server is refreshed for this repository so that the helpers used during the import
            // see the right server.
            m_server = WebAdminUtil.WebNetUtil.GetServer(
                m_repConn.Session.Repository.ServerName,
                m_repConn.Session.Repository.Port);

            XmlDocument doc = new XmlDocument();
            // With a null resolver, the document does not fetch external DTDs or entities while it
            // loads.
            doc.XmlResolver = null;
            // The string is loaded as UTF-8 bytes from a memory stream, and the position is reset
            // to the start before Load reads it.
            byte[] buffer = Encoding.UTF8.GetBytes(strXml);
            MemoryStream memStream = new MemoryStream(buffer);
            memStream.Flush();
            memStream.Position = 0;
            doc.Load(memStream);
            XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
            // XPath does not match elements in a default namespace without a prefix, so every
            // query below uses the ns prefix.
            manager.AddNamespace("ns", "http://obnevio.com/namespaces/cr/");

            //add tags here so we can reference them later
            XmlNodeList tagsNodes = doc.DocumentElement.SelectNodes("child::ns:tags/ns:tag", manager);
            // Tags from the root's tags element are always imported with NotExistCreate, whatever
            // conflict mode the caller passed.
            AddTagsXmlItems(tagsNodes, WebAdminShared.DataObjects.ConflictReolution.NotExistCreate);

            bool bProceed = false;
            bool bCreate = false;
            string name = "";

            //import Groups            
            XmlNodeList nodes = doc.DocumentElement.SelectNodes("//ns:group", manager);
            foreach (XmlElement node in nodes)
            {
                // Flags and m_GroupInfo are reset for each node. A node without a name attribute
                // is skipped, which leaves m_GroupInfo null.
                bProceed = false;
                bCreate = false;
                m_GroupInfo = null;
                //Check if name field exists, mandatory entry
                if ((name = node.GetAttribute("name")) == "")
                    continue;

                //Check if group name exists
                try
                {
                    // A failed lookup by name is swallowed, so bProceed stays false, which here
                    // means the group was not found.
                    m_GroupInfo = (GroupInfo)Account.GetInfo(name, m_repConn.Session);
                    bProceed = true;
                }
                catch (System.Exception)
                {
                }

                //Create Group if not exists, or update it depending on conflict resolution
                if ((!bProceed &&
                        (WebAdminShared.DataObjects.ConflictReolution.NotExistCreate == conflict ||
                         WebAdminShared.DataObjects.ConflictReolution.UpdateCreate == conflict))
                    || WebAdminShared.DataObjects.ConflictReolution.AlwaysCreate == conflict)
                {
                    // A new group is created for AlwaysCreate in every case, and for
                    // NotExistCreate or UpdateCreate when the lookup failed. For example,
                    // UpdateCreate with an existing group falls through to an update.
                    m_GroupInfo = new GroupInfo();
                    m_GroupInfo.Name = name;
                    bCreate = true;
                }
                else
                    if (WebAdminShared.DataObjects.ConflictReolution.UpdateCreate != conflict
                        && WebAdminShared.DataObjects.ConflictReolution.Update != conflict
                        || m_GroupInfo == null)
                {
                    // The node is skipped when the mode is neither Update nor UpdateCreate, such
                    // as NotExistCreate with an existing group, or when nothing was found, such as
                    // Update with a missing group.
                    continue;
                }
                else
                    bCreate = false;

                //add attributes
                if (node.HasAttribute("description"))
                    m_GroupInfo.Description = node.GetAttribute("description");

                // The name variable is reused here. "1" sets read-only, any other non-empty value
                // clears it, and an empty or missing attribute leaves the current value unchanged.
                if ((name = node.GetAttribute("is_readonly")) != "")
                    m_GroupInfo.ReadonlyAccess = string.Equals(name, "1") ? true : false;

                // A new group is created through Account.Create and the returned object replaces
                // m_GroupInfo. An existing group is saved, so that its SID is available for the
                // trustee lookup.
                if (bCreate)
                    m_GroupInfo = (GroupInfo)Account.Create(m_GroupInfo, true, m_repConn.Session);
                else
                    m_GroupInfo.Save();

                // Trustee info is fetched only after the create or save, because it needs the
                // group's SID.
                TrusteeInfo trInfo = GetTrusteeInfo(m_GroupInfo.Sid);

                //Get Feature Rights
                ParseFeaturerightsXml(node, manager, trInfo);

                //Get Privileges
                ParsePrivilegesXml(node, manager, trInfo);

                //Get attributes
                ParseAttributeXml(node, manager, trInfo);

                // remove existing trustees
                m_GroupInfo.ClearMembers();

                // Add trustees                
                if (node.SelectNodes("child::ns:trustees/ns:trustee", manager).Count > 0)
                {
                    // Members were cleared just before, so the XML fully replaces membership. All
                    // users and groups are listed once per node and matched by exact name.
                    List<AccountInfo> accounts = Account.EnumUsers(m_repConn.Session).Union(Account.EnumGroups(m_repConn.Session)).ToList();

                    AccountInfo trustee = null;

                    foreach (XmlElement _groupNode in node.SelectNodes("child::ns:trustees/ns:trustee", manager))
                    {
                        // Find returns the first account with that name, and a trustee name with
                        // no match is skipped without error.
                        trustee = accounts.Find(w => w.Name == _groupNode.InnerText);

                        if (trustee != null)
                            m_GroupInfo.AddMember(new AccountReference(trustee));
                    }
                }

                // Unlink Linked Windows NT Accounts
                foreach (SecurityIdentifier sidLinkedAccount in m_GroupInfo.LinkedAccounts.ToList())
                {
                    // Linked accounts are copied to a list first so the collection is not changed
                    // while it is enumerated. All of them are removed, so the result matches the
                    // XML.
                    m_GroupInfo.UnlinkWindowsAccount(sidLinkedAccount);
                }

                // Add linkedaccounts accounts
                if (node.SelectNodes("child::ns:linkedaccounts/ns:account", manager).Count > 0)
                {
                    AccountReference account = null;

                    foreach (XmlElement _accountNode in node.SelectNodes("child::ns:linkedaccounts/ns:account", manager))
                    {
                        try
                        {
                            // Each account name is resolved to a SID in the target session, and a
                            // name that cannot be resolved or linked is skipped.
                            account = new AccountReference(_accountNode.InnerText, m_repConn.Session);
                            m_GroupInfo.LinkWindowsAccount(account.ToSecurityIdentifier());
                        }
                        catch (System.Exception) { }
                    }
                }

                // Membership and linked accounts are saved before tags, audit settings and
                // watermarks are parsed into the trustee info.
                m_GroupInfo.Save();

                //Get tags
                ParseTagsXml(node, manager, trInfo);

                //Get AuditInfo
                ParseAuditXml(node, manager, trInfo);

                //Get Watermarks
                ParseWaterMarkXml(node, manager, trInfo);
            }
        }
        #region Internal Methods
        /// <summary>
        /// Retrieves the settings for the specified groups as an XML string.
        /// </summary>
        /// <param name="ids">The SIDs of the groups being copied.</param>
        /// <param name="session">The session of the repository from which the groups are being 
        /// copied.</param>
        /// <returns>An XML string with the group settings.</returns>
        private string _BuildLFGroupXMLString(string[] ids, Session session)
        {
            // m_server is looked up by the source session's server name alone, without a port, so
            // the helpers below use the source server.
            m_server = WebAdminUtil.WebNetUtil.GetServer(session.Repository.ServerName);

            //Build the XML file
            XmlDocument doc = new XmlDocument();

            //XML Encoding and Version
            XmlNode dec = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            // The declaration node is created with empty version and encoding arguments.
            doc.AppendChild(dec);

            // The root carries the namespace that AddXMLItems queries with its ns prefix, plus the
            // format and application version.
            XmlElement repEl = doc.CreateElement("repository");
            repEl.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            repEl.SetAttribute("version", "1.1");
            repEl.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            doc.AppendChild(repEl);

            //Add Groups
            XmlElement groupEl = doc.CreateElement("groupdefs");
            // The group definitions container repeats the namespace and version attributes of the
            // root.
            groupEl.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            groupEl.SetAttribute("version", "1.1");
            groupEl.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            repEl.AppendChild(groupEl);

            // One tag list is shared across every group in the call and is passed by reference,
            // together with the root element, to the tag helper.
            List<AssignedTag> tags = new List<AssignedTag>();

            foreach (string strId in ids)
            {
                SecurityIdentifier sid = new SecurityIdentifier(strId);

                GroupInfo groupInfo = (GroupInfo)Account.GetInfo(sid, session);
                TrusteeInfo trustInfo = Trustee.GetInfo(sid, session);

                XmlElement gEl = doc.CreateElement("group");
                // is_readonly is written as "1" or "0", which matches the way AddXMLItems reads
                // it.
                gEl.SetAttribute("id", groupInfo.Id.ToString());
                gEl.SetAttribute("name", groupInfo.Name);
                gEl.SetAttribute("description", groupInfo.Description);
                gEl.SetAttribute("is_readonly", groupInfo.ReadonlyAccess ? "1" : "0");

                groupEl.AppendChild(gEl);

                //Build FeatureRight element
                InsertFeaturerightsXml(doc, ref gEl, trustInfo);

                //build Privileges element
                InsertPrivilegesXml(doc, ref gEl, trustInfo);

                //Build Attribute element
                InsertAttributeXml(doc, gEl, session, trustInfo);

                //Build Tags element
                InsertTagsXml(doc, ref repEl, ref gEl, ref tags, session, trustInfo);

                //Build Audit element
                InsertAuditXml(doc, ref gEl, session, trustInfo);

                //<Trustees>
                if (groupInfo.Members.Count > 0)
                {
                    // A trustees element is written only when the group has members, and each
                    // member is written by account name, because the import matches members by
                    // name.
                    XmlElement trusteesEl = doc.CreateElement("trustees");
                    gEl.AppendChild(trusteesEl);

                    foreach (AccountReference account in groupInfo.Members)
                    {
                        XmlElement accounts = doc.CreateElement("trustee");
                        accounts.InnerText = account.AccountName;
                        trusteesEl.AppendChild(accounts);
                    }
                }

                //<Linked Systems>
                if (groupInfo.LinkedAccounts.Count > 0)
                {
                    XmlElement linkedAccountsEl = doc.CreateElement("linkedaccounts");
                    gEl.AppendChild(linkedAccountsEl);

                    // Linked SIDs are turned into account names through the source session, and
                    // the import resolves those names back to SIDs in the target repository.
                    foreach (AccountReference account in groupInfo.LinkedAccounts.Select(s => new AccountReference(s, session)))
                    {
                        XmlElement sys = doc.CreateElement("account");
                        sys.InnerText = account.AccountName;
                        linkedAccountsEl.AppendChild(sys);
                    }
                }

                //Build Watermark element
                InsertWaterMarkXml(doc, gEl, session, trustInfo);
            }

            // The whole document is returned as a string, ready for AddXMLItems or for the caller.
            return doc.OuterXml;
        }
        #endregion
    }
}
