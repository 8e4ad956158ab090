/*
 * Adapts the repository access library's tag API to the web admin's data objects. It reads tags,
 * their watermark settings and their access rules into WebTag, WebWatermark and
 * WebTagAccessRights, and writes edits back through TagInfo objects that are saved to the
 * repository. Every operation goes through the session of the one RepositoryConnection given to
 * the constructor. The nine-value watermark position enum is translated to and from a grid with a
 * 0–2 column (X) and a 0–2 row (Y) in GetTag, SetWatermark, AddXMLItems and BuildTagXMLString, so
 * all four must keep the same layout. Clone, paste and XML import build new tags in this
 * connection's repository, and clone and paste copy access rules only when the source is this same
 * server and repository.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obnevio.RepositoryAccess;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using WebAdminUtil;
using System.Xml;
using WebAdminResources.Properties;


namespace RepAccessInterface
{
    /// <summary>
    /// A class that handles tag-related operations through rep access.
    /// </summary>
    class TagHandler : ITag
    {
        /// <summary>
        /// Connection whose Session is used by every member. It is assigned only in the
        /// constructor.
        /// </summary>
        private RepositoryConnection m_repConn;

        /// <summary>
        /// Stores the connection without checking it, so a null connection surfaces as a
        /// NullReferenceException in the first member that touches the session.
        /// </summary>
        internal TagHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }


        /// <summary>
        /// Combines host and port as "host:port". For example, server "repo1" on port 8080 gives
        /// "repo1:8080". CopyTag compares this string with the clipboard's ServerName, and
        /// AddXMLItems passes it to GetServer.
        /// </summary>
        internal string ServerName
        {
            get
            {
                return m_repConn.Session.Repository.ServerName + ":" + m_repConn.Session.Repository.Port;
            }
        }

        /// <summary>
        /// Used together with ServerName to decide whether a pasted tag comes from this very
        /// repository.
        /// </summary>
        internal string RepoName
        {
            get
            {
                return m_repConn.Session.Repository.Name;
            }
        }

        /// <summary>
        /// Get all the tags.
        /// </summary>
        /// <returns>An array of tags.</returns>
        public WebTag[] GetAllTags()
        {
            // Builds a lightweight listing that carries only id, name, secure flag, description
            // and watermark text. CanChange, watermark geometry and access rights are not filled
            // in, unlike GetTag.
            List<WebTag> tags = new List<WebTag>();
            TagInfoReader repaccessTags = Tag.EnumAll(m_repConn.Session);
            WebTag tag;
            foreach (TagInfo tagInfo in repaccessTags)
            {
                tag = new WebTag();
                tag.ID = tagInfo.Id;
                tag.Name = tagInfo.Name;
                tag.IsSecure = tagInfo.IsSecure;
                tag.Description = tagInfo.Description;
                // A null watermark text becomes "" so callers always receive a string. GetTag does
                // not substitute.
                tag.WatermarkText = (tagInfo.WatermarkText == null ? "" : tagInfo.WatermarkText);
                tags.Add(tag);
            }
            return tags.ToArray();
        }

        /// <summary>
        /// Get a tag by its id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WebTag GetTagById(int id)
        {
            // Loads the tag's info and lets GetTag add the privilege flag, watermark geometry and
            // merged access rights.
            TagInfo tagInfo = Tag.GetInfo(id, m_repConn.Session);
            return GetTag(tagInfo);
        }

        /// <summary>
        /// Get all the trusteees that has the specified tag.
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public AccessControlTrusee[] GetAssignedTrustees(string tagId)
        {
            // Collects every trustee that has the tag among its assigned tags, from three sources
            // in turn: database accounts, Windows accounts and LDAP accounts. The result keeps
            // that order. tagId is parsed at each comparison, so a non-numeric id throws
            // FormatException at the first assigned tag examined. If no trustee has any tags,
            // nothing is parsed and an empty array is returned.
            List<AccessControlTrusee> acTrustees = new List<AccessControlTrusee>();
            AccountInfoReader users = Account.EnumAll(m_repConn.Session);
            AssignedTagCollection tags;
            AccessControlTrusee acTrustee;
            foreach (AccountInfo userInfo in users)
            {
                // Only accounts whose trustee info lists this tag id are taken. The others are
                // passed over without being added.
                tags = userInfo.GetTrusteeInfo().Tags;
                foreach (AssignedTag tag in tags)
                {
                    if (tag.TagId == int.Parse(tagId))
                    {
                        acTrustee = new AccessControlTrusee();
                        acTrustee.ID = userInfo.Id.ToString();
                        acTrustee.Name = userInfo.Name;
                        // Only the two database trustee types are mapped. An account of any other
                        // type is still added, but its Type is left at the AccessControlTrusee
                        // default.
                        if (userInfo.TrusteeType == TrusteeType.DatabaseAccount)
                        {
                            acTrustee.Type = WebTrusteeType.ObnevioUser;
                        }
                        else if (userInfo.TrusteeType == TrusteeType.DatabaseGroup)
                        {
                            acTrustee.Type = WebTrusteeType.ObnevioGroup;
                        }
                        acTrustees.Add(acTrustee);
                        // Stops at the first matching assignment so that each account is added at
                        // most once from this source.
                        break;
                    }
                }
            }

            // Windows accounts are identified by SID rather than by a database id, so ID here is
            // the SID string.
            WindowsAccountReader windowsAccounts = Trustee.EnumAllWindowsAccounts(m_repConn.Session);
            AssignedTagCollection windowsTags;
            AccountReference acc;
            foreach (TrusteeInfo trustee in windowsAccounts)
            {
                windowsTags = trustee.Tags;
                foreach (AssignedTag windowtag in windowsTags)
                {
                    if (windowtag.TagId == int.Parse(tagId))
                    {
                        // AccountReference resolves the SID through the session. It supplies the
                        // display name and decides between user and group below.
                        acc = new AccountReference(trustee.Sid, m_repConn.Session);
                        acTrustee = new AccessControlTrusee();
                        acTrustee.ID = trustee.Sid.Value;
                        acTrustee.Name = acc.AccountName;
                        // S-1-1-0 is the well-known Everyone SID, reported as Everyone rather
                        // than as a user or group.
                        if (trustee.Sid.Value.Equals("S-1-1-0"))
                        {
                            acTrustee.Type = WebTrusteeType.Everyone;
                        }
                        else if (acc.IsUser)
                        {
                            acTrustee.Type = WebTrusteeType.WindowsUser;
                        }
                        else
                        {
                            acTrustee.Type = WebTrusteeType.WindowsGroup;
                        }
                        acTrustees.Add(acTrustee);
                        break;
                    }
                }
            }

            // Merges granted, denied and secured LDAP accounts into one sequence. Union drops
            // entries that TrusteeInfo's equality considers the same, so whether an account listed
            // in two of these lists appears once depends on that equality.
            IEnumerable<TrusteeInfo> allLDAPAccountInfoList = ((IEnumerable<TrusteeInfo>)Trustee.EnumGrantedLdapAccounts(m_repConn.Session)).
                                                        Union<TrusteeInfo>((IEnumerable<TrusteeInfo>)Trustee.EnumDeniedLdapAccounts(m_repConn.Session)).
                                                        Union<TrusteeInfo>((IEnumerable<TrusteeInfo>)Trustee.EnumSecuredLdapAccounts(m_repConn.Session));
            foreach (TrusteeInfo trustee in allLDAPAccountInfoList)
            {
                AssignedTagCollection ldapTags = trustee.Tags;
                foreach (AssignedTag ldapTag in ldapTags)
                {
                    if (ldapTag.TagId == int.Parse(tagId))
                    {
                        acTrustee = new AccessControlTrusee();
                        acTrustee.ID = trustee.Sid.Value;
                        // LDAP trustees are shown by their friendly name, and their ID is the SID
                        // string as for Windows accounts.
                        acTrustee.Name = trustee.LdapFriendlyName;
                        if (trustee.IsLdapUser)
                        {
                            acTrustee.Type = WebTrusteeType.LdapUser;
                        }
                        else
                        {
                            acTrustee.Type = WebTrusteeType.LdapGroup;
                        }
                        acTrustees.Add(acTrustee);
                        break;
                    }
                }
            }
            // Returns database trustees first, then Windows, then LDAP.
            return acTrustees.ToArray();           
        }

        /// <summary>
        /// Build a web tag from a tag info. 
        /// </summary>
        /// <param name="tagInfo"></param>
        /// <returns></returns>
        private WebTag GetTag(TagInfo tagInfo)
        {
            // Builds the full tag view used by GetTagById and CloneTag. CanChange reflects whether
            // the session holds the ManageTags privilege, not a per-tag right.
            WebTag tag = new WebTag();
            tag.ID = tagInfo.Id;
            tag.Name = tagInfo.Name;
            tag.Description = tagInfo.Description;
            tag.IsSecure = tagInfo.IsSecure;
            tag.CanChange = m_repConn.Session.HasAnyPrivileges(Privileges.ManageTags);
            tag.Watermark = new WebWatermark();
            // Unlike GetAllTags, a null watermark text is passed through as null here.
            tag.Watermark.Text = tagInfo.WatermarkText;
            // Without watermark text the stored angle and size are ignored and the fixed values 0
            // and 50 are reported instead.
            if (!string.IsNullOrEmpty(tagInfo.WatermarkText))
            {
                tag.Watermark.RotationAngle = tagInfo.WatermarkRotationAngle;
                tag.Watermark.PercentSize = tagInfo.WatermarkTextSize;
            }
            else
            {
                tag.Watermark.RotationAngle = 0;
                tag.Watermark.PercentSize = 50;
            }

            // Maps the position to a grid with X 0, 1 or 2 for left, middle or right and Y 0, 1 or
            // 2 for top, middle or bottom. For example, BottomMiddle gives X=1, Y=2. A value
            // outside these nine cases leaves X and Y at the WebWatermark defaults.
            switch (tagInfo.WatermarkPosition)
            {
                case WatermarkPosition.TopLeft:
                    tag.Watermark.XPosition = 0;
                    tag.Watermark.YPosition = 0;
                    break;
                case WatermarkPosition.TopMiddle:
                    tag.Watermark.XPosition = 1;
                    tag.Watermark.YPosition = 0;
                    break;
                case WatermarkPosition.TopRight:
                    tag.Watermark.XPosition = 2;
                    tag.Watermark.YPosition = 0;
                    break;
                case WatermarkPosition.MiddleLeft:
                    tag.Watermark.XPosition = 0;
                    tag.Watermark.YPosition = 1;
                    break;
                case WatermarkPosition.MiddleCenter:
                    tag.Watermark.XPosition = 1;
                    tag.Watermark.YPosition = 1;
                    break;
                case WatermarkPosition.MiddleRight:
                    tag.Watermark.XPosition = 2;
                    tag.Watermark.YPosition = 1;
                    break;
                case WatermarkPosition.BottomLeft:
                    tag.Watermark.XPosition = 0;
                    tag.Watermark.YPosition = 2;
                    break;
                case WatermarkPosition.BottomMiddle:
                    tag.Watermark.XPosition = 1;
                    tag.Watermark.YPosition = 2;
                    break;
                case WatermarkPosition.BottomRight:
                    tag.Watermark.XPosition = 2;
                    tag.Watermark.YPosition = 2;
                    break;
            }

            // Collapses the tag's access rules into one entry per trustee SID. Each allow rule's
            // rights are OR-ed into AllowFeatureRights and each deny rule's rights into
            // DenyFeatureRights.
            List<WebTagAccessRights> wtags = new List<WebTagAccessRights>();
            TagEntrySecurity security = tagInfo.GetAccessControl();
            ReadOnlyCollectionBase accessRights = security.GetAccessRules();
            foreach (TagEntryAccessRule accessRight in accessRights)
            {
                // Rules may name their identity in another form, so each is translated to a SID to
                // serve as the merge key. An identity that cannot be mapped makes Translate throw
                // IdentityNotMappedException.
                System.Security.Principal.SecurityIdentifier sid = (System.Security.Principal.SecurityIdentifier)accessRight.IdentityReference.Translate(typeof(System.Security.Principal.SecurityIdentifier));
                // Looks for an entry already created for this SID by an earlier rule, so a trustee
                // with several rules gets a single entry.
                WebTagAccessRights webTagRights = wtags.Find(ts => ts.Trustee.ID == (sid.Value));
                if (webTagRights == null)
                {
                    webTagRights = new WebTagAccessRights();
                    AccountReference account = new AccountReference(sid, m_repConn.Session);
                    AccessControlTrusee actrustee = new AccessControlTrusee();
                    actrustee.ID = sid.Value;
                    // LDAP entries are named by their friendly name and every other account by its
                    // account name, mirroring GetAssignedTrustees.
                    if (account.TrusteeType == TrusteeType.LdapEntry)
                    {
                        actrustee.Name = account.LdapFriendlyName;
                    }
                    else
                    {
                        actrustee.Name = account.AccountName;
                    }
                    // Well-known SIDs are classified before the account type is consulted.
                    actrustee.Type = GetTrusteeType(account, sid.Value);
                    webTagRights.Trustee = actrustee;
                    webTagRights.AllowFeatureRights = WebFeatureRights.None;
                    webTagRights.DenyFeatureRights = WebFeatureRights.None;
                    wtags.Add(webTagRights);
                }
                if (accessRight.AccessControlType == System.Security.AccessControl.AccessControlType.Allow)
                {
                    // The cast keeps the numeric flag values. Print and Export in WebFeatureRights
                    // therefore have to match the corresponding FeatureRights bits.
                    webTagRights.AllowFeatureRights |= (WebFeatureRights)accessRight.FeatureRights;
                }
                else
                {
                    webTagRights.DenyFeatureRights |= (WebFeatureRights)accessRight.FeatureRights;
                }
            }

            // Worked example: one trustee with an allow rule for Print and a deny rule for Print
            // and Export ends with Allow=Print and Deny=Print|Export. Print then becomes Allow and
            // Export becomes Deny.
            foreach (WebTagAccessRights wtagR in wtags)
            {
                wtagR.Print = AccessRightType.NotSet;
                wtagR.Export = AccessRightType.NotSet;
                // Allow takes precedence when both allow and deny hold the right; with neither,
                // the right is left NotSet.
                if ((wtagR.AllowFeatureRights & WebFeatureRights.Print) == WebFeatureRights.Print)
                {
                    wtagR.Print = AccessRightType.Allow;
                }
                else if ((wtagR.DenyFeatureRights & WebFeatureRights.Print) == WebFeatureRights.Print)
                {
                    wtagR.Print = AccessRightType.Deny;
                }
                else
                {
                    wtagR.Print = AccessRightType.NotSet;
                }

                if ((wtagR.AllowFeatureRights & WebFeatureRights.Export) == WebFeatureRights.Export)
                {
                    wtagR.Export = AccessRightType.Allow;
                }
                else if ((wtagR.DenyFeatureRights & WebFeatureRights.Export) == WebFeatureRights.Export)
                {
                    wtagR.Export = AccessRightType.Deny;
                }
                else
                {
                    wtagR.Export = AccessRightType.NotSet;
                }
            }
            // The array follows the order in which trustees first appear among the rules.
            tag.AccessRights = wtags.ToArray();
            return tag;
        }

        /// <summary>
        /// Delete a list of tags from this repository connection.
        /// </summary>
        /// <param name="ids"></param>
        public void DeleteTags(string[] ids)
        {
            // Deletes one id at a time. A failure stops the loop, so earlier ids stay deleted and
            // later ids are not attempted. A non-numeric id throws FormatException, which the
            // catch below does not handle.
            foreach (string id in ids)
            {
                try
                {
                    Tag.Delete(int.Parse(id), m_repConn.Session);
                }
                catch (ObnevioRepositoryException ex)
                {
                    // For repository error code 9120 the caller gets a new
                    // ObnevioRepositoryException built from the message alone. Every other
                    // repository error is thrown again as caught.
                    if (ex.ErrorCode == 9120)
                    {
                        throw new ObnevioRepositoryException(ex.Message);
                    }
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Edit a tag of this repository connection.
        /// </summary>
        /// <param name="tag"></param>
        public void EditTag(WebTag tag)
        {
            // Writes only the name, the description and the secure flag. Watermark settings go
            // through SetWatermark and access rules through SetAccessRights, so those are left as
            // stored.
            TagInfo tagInfo = Tag.GetInfo(tag.ID, m_repConn.Session);
            tagInfo.Name = tag.Name;
            tagInfo.Description = tag.Description;
            tagInfo.IsSecure = tag.IsSecure;
            tagInfo.Save();
            
        }

        /// <summary>
        /// Set the watermark
        /// </summary>
        /// <param name="webWM"></param>
        public void SetWatermark(WebWatermark webWM, int id)
        {
            // The text is always written, but size and angle only when the text is non-empty.
            // Clearing the text therefore keeps the previous size and angle stored. A null Text
            // throws at the Length check after the assignment, and Save is then never reached.
            TagInfo tagInfo = Tag.GetInfo(id, m_repConn.Session);
            // Set watermark
            tagInfo.WatermarkText = webWM.Text;

            // All other parameters are not applicable when removing watermark text.
            if (webWM.Text.Length > 0)
            {
                tagInfo.WatermarkTextSize = webWM.PercentSize;
                tagInfo.WatermarkRotationAngle = webWM.RotationAngle;
            }

            // Inverse of the mapping in GetTag. For example, X=2, Y=1 gives MiddleRight.
            // Coordinates outside 0–2 match no branch, and the position loaded from the repository
            // is kept.
            if ((webWM.XPosition == 0) && (webWM.YPosition == 0))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.TopLeft;
            }
            else if ((webWM.XPosition == 1) && (webWM.YPosition == 0))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.TopMiddle;
            }
            else if ((webWM.XPosition == 2) && (webWM.YPosition == 0))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.TopRight;
            }
            else if ((webWM.XPosition == 0) && (webWM.YPosition == 1))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.MiddleLeft;
            }
            else if ((webWM.XPosition == 1) && (webWM.YPosition == 1))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.MiddleCenter;
            }
            else if ((webWM.XPosition == 2) && (webWM.YPosition == 1))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.MiddleRight;
            }
            else if ((webWM.XPosition == 0) && (webWM.YPosition == 2))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.BottomLeft;
            }
            else if ((webWM.XPosition == 1) && (webWM.YPosition == 2))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.BottomMiddle;
            }
            else if ((webWM.XPosition == 2) && (webWM.YPosition == 2))
            {
                tagInfo.WatermarkPosition = WatermarkPosition.BottomRight;
            }

            // Text, size, angle and position are all persisted by this single Save.
            tagInfo.Save();
        }

        /// <summary>
        /// Set the access rights of this repository connection.
        /// </summary>
        /// <param name="rights"></param>
        public void SetAccessRights(WebTagAccessRights[] rights, int tagId)
        {
            // Starts from an empty TagEntrySecurity, so the rule set handed to SetAccessControl
            // holds only trustees listed in rights. A trustee omitted from the array gets no rule
            // in it.
            TagInfo tagInfo = Tag.GetInfo(tagId, m_repConn.Session);
            TagEntrySecurity security = new TagEntrySecurity();
            foreach (WebTagAccessRights right in rights)
            {
                // Trustee.ID must be a SID in string form. The SecurityIdentifier constructor
                // throws ArgumentException otherwise, and nothing is saved.
                System.Security.Principal.SecurityIdentifier identityReference = new System.Security.Principal.SecurityIdentifier(right.Trustee.ID);
                // Worked example: Print=Allow and Export=Deny produce an allow rule for PrintTags
                // and a deny rule for ExportTags. Print=Allow and Export=Allow produce one allow
                // rule for PrintTags|ExportTags.
                FeatureRights allowFeatures = FeatureRights.None;
                FeatureRights denyFeatures = FeatureRights.None;
                if(right.Print == AccessRightType.Allow)
                {
                    allowFeatures |= FeatureRights.PrintTags;
                }
                else if (right.Print == AccessRightType.Deny)
                {
                    denyFeatures |= FeatureRights.PrintTags;
                }

                if (right.Export == AccessRightType.Allow)
                {
                    allowFeatures |= FeatureRights.ExportTags;
                }
                else if (right.Export == AccessRightType.Deny)
                {
                    denyFeatures |= FeatureRights.ExportTags;
                }

                // NotSet adds no rule; a trustee with both rights NotSet ends up with
                // no rule at all.
                if (allowFeatures != FeatureRights.None)
                {
                    TagEntryAccessRule entRule = new TagEntryAccessRule(identityReference, allowFeatures, System.Security.AccessControl.AccessControlType.Allow);
                    security.SetAccessRule(entRule);
                }
                if (denyFeatures != FeatureRights.None)
                {
                    TagEntryAccessRule entRule = new TagEntryAccessRule(identityReference, denyFeatures, System.Security.AccessControl.AccessControlType.Deny);
                    security.SetAccessRule(entRule);
                }
            }
            // Access control is attached and saved once, after every trustee has been processed.
            tagInfo.SetAccessControl(security);
            tagInfo.Save();
        }

        /// <summary>
        /// Create a new tag.
        /// </summary>
        /// <param name="tag"></param>
        public void CreateTag(WebTag tag)
        {
            // Creates the tag with only name, description and secure flag. Watermark and access
            // rules keep whatever a fresh TagInfo has. The Session is set from this connection so
            // that Save writes into this repository.
            TagInfo tagInfo = new TagInfo();
            tagInfo.Name = tag.Name;
            tagInfo.Description = tag.Description;
            tagInfo.IsSecure = tag.IsSecure;
            tagInfo.Session = m_repConn.Session;
            tagInfo.Save();
        }

        /// <summary>
        /// Paste a tag from the clipboard to this repository connection.
        /// </summary>
        /// <param name="clipTagObject"></param>
        /// <param name="conn"></param>
        public void PasteTags(ClipboardObject clipTagObject, IRepositoryConnection conn)
        {
            // Copies each clipboard id from the source connection conn into this connection. The
            // clipboard's server and repository names decide in CopyTag whether access rules come
            // along. A failure partway leaves the tags already copied in place.
            foreach (string id in clipTagObject.IDs)
            {
                // A non-numeric clipboard id throws FormatException here.
                CopyTag(int.Parse(id), clipTagObject, conn);
            }
            
        }

        /// <summary>
        /// Clone the tag with the specified id from this repository connection.
        /// </summary>
        /// <param name="id"></param>
        public WebTag CloneTag(int id)
        {
            // A null clipboard object and this connection mean CopyTag reads from and writes to
            // this repository and always keeps the access rules. The copy is then reloaded in full
            // through GetTagById.
            int newTagId = CopyTag(id, null, m_repConn);
            return GetTagById(newTagId);
        }


        /// <summary>
        /// Copy a tag from another repository or this repository.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="clipTagObject">Clipboard object the tag is copied from, or null when cloning</param>
        /// <param name="conn">Repository connection that the copied tag is from</param>
        /// <returns></returns>
        private int CopyTag(int id, ClipboardObject clipTagObject, IRepositoryConnection conn)
        {
            // The source tag is read through conn's own session. conn must be a
            // RepositoryConnection, or the cast throws InvalidCastException.
            TagInfo tagInfo = Tag.GetInfo(id, ((RepositoryConnection)conn).Session);
            TagEntrySecurity security = null;

            // True when cloning (no clipboard object) or when the clipboard's "host:port" and
            // repository name both equal this connection's. The rules are copied into a new
            // TagEntrySecurity before the source info is detached.
            if ((clipTagObject != null && (ServerName == clipTagObject.ServerName) && RepoName == clipTagObject.RepoName) || clipTagObject == null)
            {
                // keep permissions only if pasting from local repo or cloning tag in repo
                TagEntrySecurity templateSecurity = tagInfo.GetAccessControl();
                security = new TagEntrySecurity();
                ReadOnlyCollectionBase rule = templateSecurity.GetAccessRules();
                foreach (TagEntryAccessRule r in rule)
                {
                    security.AddAccessRule(r);
                }
            }
            // The source info is detached from its session and then handed to Tag.Create, which
            // creates the copy through this connection's session.
            tagInfo.Session = null;
            TagInfo newTag = Tag.Create(tagInfo, true, m_repConn.Session);

            // Same test as above. security is non-null exactly when this branch runs, so rules are
            // applied only to same-repository copies.
            if ((clipTagObject != null && (ServerName == clipTagObject.ServerName) && RepoName == clipTagObject.RepoName) || clipTagObject == null)
            {
                // keep permissions only if pasting from local repo or cloning tag in repo
                newTag.SetAccessControl(security);
                newTag.Save();
            }
            // Callers receive the id of the new tag, not the source id. CloneTag relies on this to
            // load the copy.
            return newTag.Id;
        }


        /// <summary>
        /// Check to see if this repository connection has manage tag privilege.
        /// </summary>
        /// <returns></returns>
        public bool[] HasManagePrivilege()
        {
            // Returns exactly two flags by position. Element 0 is whether the session holds
            // ManageTags. Element 1 is whether this connection's server lists FEATURE_WATERMARK.
            List<bool> rights = new List<bool>();
            rights.Add(m_repConn.Session.HasAnyPrivileges(Privileges.ManageTags));
            // The server is looked up by separate host and port. AddXMLItems uses the one-argument
            // overload with the combined ServerName string.
            Obnevio.RepositoryAccess.Server server = WebAdminUtil.WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            rights.Add(server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_WATERMARK));
            return rights.ToArray();
        }


        /// <summary>
        /// Get the tag name uniquely identified by its ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetTagNameById(string id)
        {
            // A non-numeric id throws FormatException before any repository call.
            TagInfo info = Tag.GetInfo(int.Parse(id), m_repConn.Session);
            return info.Name;
        }

        /// <summary>
        /// Add the tags specified in the node list to the database
        /// </summary>
        /// <param name="nodeList">xml node list of the tags to be added</param>
        /// <param name="conflict">specified the conflict resolution method</param>
        /// <param name="inputedTags">used to store the cloned tags</param>
        /// <param name="justCompareName">specifies whether to just compare the tag names or not to determine if tags
        /// are equal</param>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict, Dictionary<string, object> inputedTags, bool justCompareName)
        {
            // Imports tags from XML elements in order. For each element it reads the attributes,
            // looks up an existing tag by name, decides whether the two are equal, then creates,
            // updates or skips per the conflict mode. The resulting TagInfo is recorded in
            // inputedTags under the element's "id" attribute. Every item in nodeList must be an
            // XmlElement, or the foreach cast throws InvalidCastException.
            foreach (XmlElement node in nodeList)
            {
                // Elements without a tag_name or with an empty one are skipped entirely and not
                // recorded.
                if (!node.GetAttribute("tag_name").Equals(string.Empty))
                {
                    string attName, attDescrip, attWMText;
                    attName = attDescrip = attWMText = "";
                    int attWMX, attWMY, attWMAngle, attWMSize;
                    // -1 marks a geometry attribute that is absent or not read. Such a value never
                    // equals a stored value of 0–2 or a real angle or size, so a missing attribute
                    // makes equality fail whenever the existing tag has watermark text.
                    attWMX = attWMY = attWMAngle = attWMSize = -1;
                    bool attSecure, attWMRequired;
                    attSecure = attWMRequired = false;
                    attName = node.GetAttribute("tag_name");
                    XmlAttribute att = null;
                    if ((att = node.GetAttributeNode("tag_descrip")) != null)
                    {
                        if (att.Value.Length > 0)
                        {
                            attDescrip = att.Value;
                        }
                    }
                    if ((att = node.GetAttributeNode("is_secure")) != null)
                    {
                        // Any is_secure value other than "0" counts as secure, while wm_required
                        // counts as true only for exactly "1".
                        attSecure = att.Value == "0" ? false : true;
                    }
                    // The server's feature list is fetched once per element. Watermark attributes
                    // are read, compared and applied only when it includes FEATURE_WATERMARK.
                    Obnevio.RepositoryAccess.Server server = WebAdminUtil.WebNetUtil.GetServer(ServerName);
                    if (server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_WATERMARK))
                    {
                        if ((att = node.GetAttributeNode("wm_text")) != null)
                        {
                            attWMText = att.Value;
                        }
                        if ((att = node.GetAttributeNode("wm_x")) != null)
                        {
                            // The geometry attributes are parsed with int.Parse. A non-numeric
                            // value throws FormatException out of the method, and elements already
                            // imported stay imported.
                            attWMX = int.Parse(att.Value);
                        }
                        if ((att = node.GetAttributeNode("wm_y")) != null)
                        {
                            attWMY = int.Parse(att.Value);
                        }
                        if ((att = node.GetAttributeNode("wm_angle")) != null)
                        {
                            attWMAngle = int.Parse(att.Value);
                        }
                        if ((att = node.GetAttributeNode("wm_size")) != null)
                        {
                            attWMSize = int.Parse(att.Value);
                        }
                        if ((att = node.GetAttributeNode("wm_required")) != null)
                        {
                            attWMRequired = att.Value == "1" ? true : false;
                        }
                    }

                    TagInfo tag = null;
                    bool equal = false;
                    try
                    {
                        string descrip, wmText;
                        descrip = wmText = "";
                        int wmX, wmY, wmAngle, wmSize;
                        wmX = wmY = wmAngle = wmSize = -1;
                        bool secure, wmRequired;
                        secure = wmRequired = false;
                        // The existing tag is looked up by name. If the lookup throws, tag stays
                        // null and equal stays false. If a later step throws, tag is set but equal
                        // stays false.
                        tag = Tag.GetInfo(attName, m_repConn.Session);
                        descrip = tag.Description;
                        secure = tag.IsSecure;

                        if (server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_WATERMARK))
                        {
                            wmText = tag.WatermarkText;

                            // Same grid mapping as BuildTagXMLString, so stored values compare
                            // directly with exported ones. Any position not in the first two
                            // groups counts as column 2, and the row test works the same way.
                            if ((tag.WatermarkPosition == WatermarkPosition.TopLeft) || (tag.WatermarkPosition == WatermarkPosition.MiddleLeft)
                                || (tag.WatermarkPosition == WatermarkPosition.BottomLeft))
                            {
                                wmX = 0;
                            }
                            else if ((tag.WatermarkPosition == WatermarkPosition.TopMiddle) || (tag.WatermarkPosition == WatermarkPosition.MiddleCenter)
                                 || tag.WatermarkPosition == WatermarkPosition.BottomMiddle)
                            {
                                wmX = 1;
                            }
                            else
                            {
                                wmX = 2;
                            }

                            if ((tag.WatermarkPosition == WatermarkPosition.TopLeft) || (tag.WatermarkPosition == WatermarkPosition.TopMiddle)
                                || (tag.WatermarkPosition == WatermarkPosition.TopRight))
                            {
                                wmY = 0;
                            }
                            else if ((tag.WatermarkPosition == WatermarkPosition.MiddleCenter) || (tag.WatermarkPosition == WatermarkPosition.MiddleLeft)
                                || (tag.WatermarkPosition == WatermarkPosition.MiddleRight))
                            {
                                wmY = 1;
                            }
                            else
                            {
                                wmY = 2;
                            }

                            wmAngle = tag.WatermarkRotationAngle;
                            wmSize = tag.WatermarkTextSize;
                            wmRequired = tag.IsWatermarkMandatory;
                        }
                        // With justCompareName, finding a tag of the same name is enough for
                        // equality, whatever its description, security or watermark.
                        if (justCompareName)
                        {
                            equal = true;
                        }
                        else if (descrip == attDescrip && secure == attSecure && wmText == attWMText)
                        {
                            // When the existing tag has no watermark text, position, angle, size
                            // and the mandatory flag are not compared at all; only name,
                            // description, secure flag and watermark text decide equality.
                            if (wmText.Length == 0 || (wmX == attWMX && wmY == attWMY && wmAngle == attWMAngle &&
                                wmSize == attWMSize && wmRequired == attWMRequired))
                            {
                                equal = true;
                            }
                        }
                    } catch (Exception) 
                    {
                        //not checking to see if exception is tag not existent since it might be some other exception
                        //and we should just attempt to add the tag
                    }
                    // Worked example: in NotExistCreate mode with an equal existing tag, both
                    // clauses are false, so the element is skipped and its id maps to the existing
                    // tag. An unequal existing tag instead leads to a new tag with the same name.
                    // In Update mode with no tag found, the element is skipped and nothing is
                    // recorded.
                    bool newTag = false;
                    // && binds tighter than ||, so a new tag is created when AlwaysCreate is chosen
                    // (always), when NotExistCreate is chosen and no equal tag exists, or when UpdateCreate
                    // is chosen and no tag with this name was found.
                    if ((equal == false) && ((conflict == ConflictReolution.AlwaysCreate) || (conflict == ConflictReolution.NotExistCreate)) ||
                        ((conflict == ConflictReolution.AlwaysCreate) || (conflict == ConflictReolution.UpdateCreate &&  tag == null)))
                    {
                        tag = new TagInfo();
                        newTag = true;
                    }
                    else
                    {
                        // UpdateCreate or Update with an existing tag updates that tag in place with the
                        // imported attributes instead of adding one.
                        if (((conflict == ConflictReolution.UpdateCreate) || (conflict == ConflictReolution.Update)) && tag != null)
                        {
                            // do not add the new tag, update the existing one
                            newTag = false;
                        }
                        else
                        {
                            //skip the current tag
                            if ((att = node.GetAttributeNode("id")) != null)
                            {
                                // In the skip path, an existing tag found by name is recorded so
                                // references to the imported id resolve to that tag.
                                if (tag != null && conflict != ConflictReolution.Update)
                                {
                                    inputedTags[att.Value] = tag; //save the id so that we can just change the reference in reference
                                }
                            }
                            continue;
                        }
                    }
                    // Attributes are applied only when present on the element, so an update keeps
                    // stored values for absent ones. A present but empty tag_descrip leaves
                    // attDescrip at "", which clears the description.
                    if ((att = node.GetAttributeNode("tag_descrip")) != null)
                    {
                        tag.Description = attDescrip;
                    }
                    if ((att = node.GetAttributeNode("is_secure")) != null)
                    {
                        tag.IsSecure = attSecure;
                    }
                    if (server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_WATERMARK))
                    {
                        if ((att = node.GetAttributeNode("wm_text")) != null)
                        {
                            tag.WatermarkText = attWMText;
                        }
                        // The position is changed only when both wm_x and wm_y are present. X
                        // values other than 0 or 1 count as the right column and Y values other
                        // than 0 or 1 as the bottom row. For example, wm_x="5" with wm_y="-1"
                        // gives BottomRight.
                        if ((att = node.GetAttributeNode("wm_x")) != null)
                        {
                            if ((att = node.GetAttributeNode("wm_y")) != null)
                            {
                                if (attWMX == 0)
                                {
                                    if (attWMY == 0)
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.TopLeft;
                                    }
                                    else if (attWMY == 1)
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.MiddleLeft;
                                    }
                                    else
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.BottomLeft;
                                    }
                                }
                                else if (attWMX == 1)
                                {
                                    if (attWMY == 0)
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.TopMiddle;
                                    }
                                    else if (attWMY == 1)
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.MiddleCenter;
                                    }
                                    else
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.BottomMiddle;
                                    }
                                }
                                else
                                {
                                    if (attWMY == 0)
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.TopRight;
                                    }
                                    else if (attWMY == 1)
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.MiddleRight;
                                    }
                                    else
                                    {
                                        tag.WatermarkPosition = WatermarkPosition.BottomRight;
                                    }
                                }
                            }
                        }
                        if ((att = node.GetAttributeNode("wm_angle")) != null)
                        {
                            tag.WatermarkRotationAngle = attWMAngle;
                        }
                        if ((att = node.GetAttributeNode("wm_size")) != null)
                        {
                            tag.WatermarkTextSize = attWMSize;
                        }
                        if ((att = node.GetAttributeNode("wm_required")) != null)
                        {
                            tag.IsWatermarkMandatory = attWMRequired;
                        }
                    }
                    // A new tag gets its name only now and is created through this session. The
                    // returned TagInfo replaces tag, so inputedTags holds the created instance. An
                    // existing tag keeps its name and is saved in place.
                    if (newTag)
                    {
                        tag.Name = node.GetAttribute("tag_name");
                        tag = Tag.Create(tag, true, m_repConn.Session);
                    }
                    else
                    {
                        tag.Save();
                    }
                    // Records the created or updated tag under the element's id so later
                    // references can be pointed at it.
                    if ((att = node.GetAttributeNode("id")) != null)
                    {
                        if (tag != null)
                        {
                            inputedTags[att.Value] = tag; //save the id so that we can just change the reference in reference
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Put a list of tags into xml format.
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string BuildTagXMLString(string[] ids)
        {
            // Builds an export document with a "repository" root, a "tags" child carrying the same
            // namespace, version and app attributes, and one "tag" element per id, in the order of
            // ids.
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(node);
            XmlElement rootNode = doc.CreateElement("repository");
            rootNode.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            rootNode.SetAttribute("version", "1.1");
            rootNode.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            doc.AppendChild(rootNode);
            XmlElement tagsNode = doc.CreateElement("tags");
            tagsNode.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            tagsNode.SetAttribute("version", "1.1");
            tagsNode.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            rootNode.AppendChild(tagsNode);
            int tempId = 1;
            TagInfo tag;
            XmlElement tagNode;
            foreach (string id in ids)
            {
                tag = Tag.GetInfo(int.Parse(id), m_repConn.Session);
                tagNode = doc.CreateElement("tag");
                // tag_id is a running number starting at 1, not the repository id. For example,
                // ids {"17","4"} are written as tag_id "1" and "2".
                tagNode.SetAttribute("tag_id", tempId++.ToString());
                tagNode.SetAttribute("tag_name", tag.Name);
                tagNode.SetAttribute("tag_descrip", tag.Description);
                tagNode.SetAttribute("is_secure", (tag.IsSecure ? "1" : "0"));
                tagNode.SetAttribute("wm_text", tag.WatermarkText);
                // Same grid mapping as in AddXMLItems, so an exported position is restored on
                // import.
                if ((tag.WatermarkPosition == WatermarkPosition.TopLeft) || (tag.WatermarkPosition == WatermarkPosition.MiddleLeft)
                    || (tag.WatermarkPosition == WatermarkPosition.BottomLeft))
                {
                    tagNode.SetAttribute("wm_x", "0");
                }
                else if ((tag.WatermarkPosition == WatermarkPosition.TopMiddle) || (tag.WatermarkPosition == WatermarkPosition.MiddleCenter)
                     || tag.WatermarkPosition == WatermarkPosition.BottomMiddle)
                {
                    tagNode.SetAttribute("wm_x", "1");
                }
                else
                {
                    tagNode.SetAttribute("wm_x", "2");
                }

                if ((tag.WatermarkPosition == WatermarkPosition.TopLeft) || (tag.WatermarkPosition == WatermarkPosition.TopMiddle)
                    || (tag.WatermarkPosition == WatermarkPosition.TopRight))
                {
                    tagNode.SetAttribute("wm_y", "0");
                }
                else if ((tag.WatermarkPosition == WatermarkPosition.MiddleCenter) || (tag.WatermarkPosition == WatermarkPosition.MiddleLeft)
                    || (tag.WatermarkPosition == WatermarkPosition.MiddleRight))
                {
                    tagNode.SetAttribute("wm_y", "1");
                }
                else
                {
                    tagNode.SetAttribute("wm_y", "2");
                }
                // Angle and size are written as stored even when there is no watermark text,
                // unlike GetTag, which reports 0 and 50 in that case.
                tagNode.SetAttribute("wm_angle", tag.WatermarkRotationAngle.ToString());
                tagNode.SetAttribute("wm_size", tag.WatermarkTextSize.ToString());
                tagNode.SetAttribute("wm_required", (tag.IsWatermarkMandatory ? "1" : "0"));
                tagsNode.AppendChild(tagNode);
            }
            return doc.OuterXml;
        }


        /// <summary>
        /// Check to see if the user can view the tag watermarks.
        /// </summary>
        /// <returns></returns>
        public bool CanViewTagWatermark()
        {
            // The result depends only on whether the server lists FEATURE_ADVANCEDAUDITTRAIL.
            // HasManagePrivilege tests FEATURE_WATERMARK instead.
            Obnevio.RepositoryAccess.Server server = WebAdminUtil.WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            return server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_ADVANCEDAUDITTRAIL);
        }


        /// <summary>
        /// Determine a trustee's type.
        /// </summary>
        /// <param name="account"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        private WebTrusteeType GetTrusteeType(AccountReference account, string sid)
        {
            // The SID strings are tested before the account type, so "S-1-1-0" maps to Everyone
            // and "S-1-3-0" maps to Creator whatever AccountReference reports. LDAP and Windows
            // accounts are split into user and group by IsUser. Any other type yields Unknown.
            if (sid == "S-1-1-0")
            {
                return WebTrusteeType.Everyone;
            }
            else if (sid == "S-1-3-0")
            {
                return WebTrusteeType.Creator;
            }
            else if (account.TrusteeType == TrusteeType.DatabaseAccount)
            {
                return WebTrusteeType.ObnevioUser;
            }
            else if (account.TrusteeType == TrusteeType.DatabaseGroup)
            {
                return WebTrusteeType.ObnevioGroup;
            }
            else if (account.TrusteeType == TrusteeType.LdapEntry)
            {
                if (account.IsUser)
                {
                    return WebTrusteeType.LdapUser;
                }

                return WebTrusteeType.LdapGroup;
            }
            else if (account.TrusteeType == TrusteeType.WindowsUserOrGroup)
            {
                if (account.IsUser)
                {
                    return WebTrusteeType.WindowsUser;
                }

                return WebTrusteeType.WindowsGroup;
            }

            return WebTrusteeType.Unknown;
        }


    }
}
