/*
 * Builds the tree of named-user accounts for one trustee in the web admin, and does so only when
 * the repository server runs under the named-user licence regime. GetNamedUserInfo is the entry
 * point. For one trustee it lists that directory group's members. For the everyone SID it lists
 * every Windows account plus the repository's own named users. GetDirectoryEntryMember turns a
 * group's member list into WebNamedUser nodes and recurses into nested groups. ContainKeyWord sets
 * each node's assigned flag by matching against names already in the named-user database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using Obnevio.RepositoryAccess.Admin;
using System.DirectoryServices;
using System.Security.Principal;

namespace RepAccessWrapper
{
    public class WebAdminTrusteeNamedUser : IWebaAdminTabBase<WebTrustee, string>
    {
        #region IWebaAdminTabBase<WebTrustee,string> Members

        public WebTrustee GetInfo(string id)
        {
            throw new NotSupportedException();
        }

        #endregion
        /// <summary>
        /// This is a case-insensitive substring test in the current culture, not an equality test:
        /// key "abc" matches "DOM\ABC" and also "ABCD". An empty list gives false, and an empty key
        /// matches any entry.
        /// </summary>
        protected static bool ContainKeyWord(List<string> list, string key)
        {
            bool bRet = false;
            foreach (string namedusername in list)
            {
                if (namedusername.IndexOf(key, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }


        /// <summary>
        /// Returns one node per direct member, or an empty array when the group has none. The
        /// named-user names are loaded once per call and reused for every member, and each nested
        /// group makes a new call that loads them again.
        /// </summary>
        public static WebNamedUser[] GetDirectoryEntryMember(DirectoryEntry entry, bool isLdapAccount, string domain, Obnevio.RepositoryAccess.Session session)
        {
            List<WebNamedUser> webuserlist = new List<WebNamedUser>();
            Obnevio.RepositoryAccess.Server server = WebAdminUtil.WebNetUtil.GetServer(session.Repository.ServerName,session.Repository.Port);
            NamedUserDatabase db = new NamedUserDatabase(server);
            DirectorySearcher search = new DirectorySearcher("objectCategory=domain");
            search.FindOne();
            List<string> namedUserNameList = null;
            namedUserNameList = db.GetNamedUserCollection().Select(n => n.Name).ToList();
            foreach (string dn in entry.Properties["member"])
            {
                DirectoryEntry deMember = new DirectoryEntry("LDAP://" + dn);
                // Directory (LDAP) accounts show their distinguished name, take their field name
                // from the trustee's LDAP friendly name and are matched by DN. Windows accounts
                // show the name attribute, use DOMAIN\SAMACCOUNTNAME in upper case and are matched
                // by sAMAccountName. Groups are rebound by DN and expanded recursively, while
                // anything else gets null Children.
                WebNamedUser webuser = new WebNamedUser
                {
                    DisplayName = isLdapAccount ? deMember.Properties["distinguishedName"].Value.ToString() : deMember.Properties["name"][0].ToString(),
                    FieldName = (isLdapAccount ? Trustee.GetInfo(deMember.Properties["distinguishedName"].Value.ToString(), session).LdapFriendlyName : domain + "\\" + deMember.Properties["samaccountname"].Value.ToString().ToUpper()),
                    IsAssigned = ContainKeyWord(namedUserNameList, isLdapAccount ? deMember.Properties["distinguishedName"].Value.ToString() : deMember.Properties["samaccountname"].Value.ToString()),
                    Children = deMember.SchemaClassName.Equals("group") ? GetDirectoryEntryMember(new DirectoryEntry("LDAP://" + deMember.Properties["distinguishedName"].Value.ToString()), isLdapAccount, domain, session) : null,
                };
                webuserlist.Add(webuser);
            }

            return webuserlist.ToArray();
        }

        /// <summary>
        /// Returns without touching the trustee unless the licence regime is NamedUser; sid S-1-1-0
        /// is the well-known everyone SID and takes the second branch.
        /// </summary>
        public static void GetNamedUserInfo(WebTrustee trustee, SecurityIdentifier sid, Obnevio.RepositoryAccess.Server server, TrusteeInfo trusteeinfo, Obnevio.RepositoryAccess.Session session)
        {
            Obnevio.RepositoryAccess.Server sess = WebAdminUtil.WebNetUtil.GetServer(session.Repository.ServerName, session.Repository.Port);
            if (sess.LicenseRegime != LicenseRegime.NamedUser)
                return; // nothing to display
            DirectoryEntry entry = null;
            string Groupquery = "LDAP://<SID={0}>";
            DirectorySearcher search = new DirectorySearcher("(objectCategory=domain)");
            string domain = search.FindOne().Properties["name"][0].ToString().ToUpper();
            trustee.IsNamedUsersGroup = false;
            if (!sid.Value.Equals("S-1-1-0"))
            {
                // LDAP groups are bound by their stored distinguished name, and any other trustee
                // by SID through the <SID=...> binding form.
                entry = trusteeinfo.TrusteeType != Obnevio.RepositoryAccess.TrusteeType.LdapGroup ? new DirectoryEntry(string.Format(Groupquery, sid.Value)) : new DirectoryEntry("LDAP://" + trusteeinfo.LdapDistinguishedName);
                if (entry.SchemaClassName.Equals("group"))
                {
                    trustee.NamedUserList = GetDirectoryEntryMember(entry, trusteeinfo.TrusteeType == Obnevio.RepositoryAccess.TrusteeType.LdapGroup, domain, session);
                    // The group counts as a named-users group only with at least one direct
                    // member. It is fully assigned only if every direct member is assigned; nested
                    // Children are not checked. A non-group entry leaves NamedUserList unset.
                    if (trustee.NamedUserList.Length > 0)
                    {
                        trustee.IsNamedUsersGroup = true;
                        trustee.IsNamedUserAssigned = true;
                        foreach (var w in trustee.NamedUserList)
                        {
                            if (!w.IsAssigned)
                            {
                                trustee.IsNamedUserAssigned = false;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Each Windows account except everyone becomes a node. It is assigned only when
                // the SID binds to a directory user and the named-user database finds a record for
                // it, so groups are never assigned but carry their expanded members.
                var WinAccList = Trustee.EnumAllWindowsAccounts(session);
                var usersList = new List<WebNamedUser>();
                var strangerList = new List<WebNamedUser>();
                var WinAccounts = WinAccList;
                foreach (TrusteeInfo windows in WinAccounts)
                {
                    if (windows.Sid.Value.Equals(WebTrusteeSid.EVERYONE_SID))
                        continue;
                    entry = new DirectoryEntry(string.Format(Groupquery, windows.Sid.Value));
                    NamedUserDatabase db = new NamedUserDatabase(server);
                    NamedUser u = new NamedUser();
                    var res = db.GetNamedUser(windows.Sid, out u);
                    WebNamedUser webuser = new WebNamedUser
                    {
                        DisplayName = ((NTAccount)windows.Sid.Translate(typeof(NTAccount))).ToString(),
                        FieldName = ((NTAccount)windows.Sid.Translate(typeof(NTAccount))).ToString(),
                        Children = entry.SchemaClassName.Equals("group") ? (GetDirectoryEntryMember(entry, windows.IsLdapUser, domain, session)).ToArray() : null,
                        IsAssigned = entry.SchemaClassName.Equals("user") && res ? true : false
                    };
                    strangerList.Add(webuser);
                    
                }
                // Grouping nodes are added only when they have children and are never marked
                // assigned themselves.
                if (strangerList.Count > 0)
                {
                    usersList.Add(new WebNamedUser
                    {
                        DisplayName = "STR_INDEPENDENT_NAMED_USERS",
                        FieldName = "STR_INDEPENDENT_NAMED_USERS",
                        Children = strangerList.ToArray(),
                        IsAssigned = false
                    });
                }
                ObnevioNamedUserDatabase lfndb = new ObnevioNamedUserDatabase(server);
                ObnevioNamedUserCollection lfnus = lfndb.GetObnevioNamedUserCollection();
                // The list is reused for the repository's own named users, which are all shown as
                // assigned because they come from the named-user collection itself.
                strangerList = new List<WebNamedUser>();
                if (lfnus.Count > 0)
                {
                    foreach (var lf in lfnus)
                    {

                        strangerList.Add(new WebNamedUser
                        {
                            DisplayName = lf.Name,
                            FieldName = lf.Name,
                            IsAssigned = true
                        });
                    }
                    usersList.Add(new WebNamedUser
                    {
                        DisplayName = "STR_LF_NAMED_USER",
                        FieldName = "STR_LF_NAMED_USER",
                        Children = strangerList.ToArray(),
                        IsAssigned = false
                    });
                }
                trustee.NamedUserList = usersList.ToArray();
            }
        }
    }
}
