/*
 * Builds lists of candidate trustees for access-control screens by matching search text against
 * several account sources and dropping any whose SID string is already in the caller's sids list.
 * SearchRepositoryTrustee walks repository users and groups, all Windows accounts and secured LDAP
 * accounts through the session. It picks sources by the requested trustee types and matches names
 * as case-insensitive substrings. SearchLDAPAccount instead queries one configured LDAP server
 * profile with a prefix filter built from the search text, which EscapeLdapFilterValue escapes
 * first. Both return a new array of AccessControlTrusee whose ID is the SID string.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Principal;
using System.Text;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using WebAdminResources.Properties;
using System.DirectoryServices;

namespace RepAccessWrapper
{
    public class WebAdminTrusteeSearch
    {
        const int IPAD_LIMIT_NUMBER = 50;

        /// <summary>
        /// Each source runs only when one of its trustee types is in types, and an empty name
        /// matches every account. Example: name "ad" becomes "AD" and matches both "Admins" and
        /// "Readers-ad", because Contains is a substring test on the upper-cased names.
        /// </summary>
        public static AccessControlTrusee[] SearchRepositoryTrustee(string name, WebTrusteeType[] types, string[] sids, bool isDefault, bool isIpad, Session session)
        {
            // Upper-casing the search text once here, and each candidate name at its test, makes
            // every comparison below case-insensitive.
            name = name.ToUpper();
            List<AccessControlTrusee> ListAddTrustees = new List<AccessControlTrusee>();
            bool findEveryone = false;
            // The same field set is requested for users and for groups, covering the name and SID
            // that both loops read.
            AccountInfo.AccountFields accountfield = AccountInfo.AccountFields.Name | AccountInfo.AccountFields.AutoDefault | AccountInfo.AccountFields.Sid | AccountInfo.AccountFields.UserType;

            if (types.Contains(WebTrusteeType.ObnevioUser))
            {
                AccountInfoReader accountreader = Account.EnumUsers(accountfield, session);
                foreach (UserInfo user in accountreader)
                {
                    if (user.Name.ToUpper().Contains(name) || name == "")
                    {
                        AccessControlTrusee objUser = new AccessControlTrusee();
                        objUser.ID = user.Sid.Value;
                        objUser.DistingushedName = "";
                        // The SID string is the key checked against sids, and Name and Type are
                        // filled in only for trustees that will be returned.
                        if (!sids.Contains(objUser.ID))
                        {
                            objUser.Name = user.Name;
                            objUser.Type = WebTrusteeType.ObnevioUser;
                            ListAddTrustees.Add(objUser);
                        }
                    }
                }
            }
            if (types.Contains(WebTrusteeType.ObnevioGroup) && !findEveryone)
            {
                AccountInfoReader accountreader = Account.EnumGroups(accountfield, session);
                foreach (GroupInfo group in accountreader)
                {
                    if (group.Name.ToUpper().Contains(name) || name == "")
                    {
                        AccessControlTrusee objGroup = new AccessControlTrusee();
                        objGroup.ID = group.Sid.Value;
                        objGroup.DistingushedName = "";
                        if (!sids.Contains(objGroup.ID))
                        {
                            objGroup.Name = group.Name;
                            objGroup.Type = WebTrusteeType.ObnevioGroup;
                            ListAddTrustees.Add(objGroup);
                        }
                    }
                }
            }
            #region All Windows accounts
            if (types.Contains(WebTrusteeType.WindowsUser) || types.Contains(WebTrusteeType.WindowsGroup))
            {
                if (!findEveryone)
                {
                    WindowsAccountReader winReader = Trustee.EnumAllWindowsAccounts(TrusteeInfo.TrusteeFields.Sid | TrusteeInfo.TrusteeFields.LdapFriendlyAccountName | TrusteeInfo.TrusteeFields.LdapDistinguishedName, session);
                    // Composite format for binding a directory entry by SID; {0} receives the SID
                    // string.
                    string template = "LDAP://<SID={0}>";
                    string ldapname = "";
                    foreach (TrusteeInfo info in winReader)
                    {
                        // The account with SID S-1-1-0 is not looked up in the directory; later
                        // steps admit it under the WindowsGroup type and give it the Everyone
                        // type.
                        if (!info.Sid.Value.Equals("S-1-1-0"))
                        {
                            // WindowsUserGroup entries are bound by their distinguished name, and
                            // every other account is bound through the SID path built from the
                            // template.
                            DirectoryEntry user = info.TrusteeType == TrusteeType.WindowsUserGroup ? new DirectoryEntry("LDAP://" + info.LdapDistinguishedName) : new DirectoryEntry(string.Format(template, info.Sid.Value));
                            try
                            {
                                // The directory name attribute gives a second searchable name
                                // beside the account name. Any exception while binding or reading
                                // it skips this account entirely.
                                ldapname = user.Properties["name"].Value.ToString();
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                        AccountReference account = new AccountReference(info.Sid, session);
                        // Users pass when WindowsUser is requested; non-users, and S-1-1-0 even if
                        // it reports as a user, pass when WindowsGroup is requested.
                        if ((types.Contains(WebTrusteeType.WindowsUser) && account.IsUser) ||
                            (types.Contains(WebTrusteeType.WindowsGroup) && (!account.IsUser || info.Sid.Value.Equals("S-1-1-0"))))
                        {
                            // A match on either the account name or the directory name is enough
                            // to include the account.
                            if (account.AccountName.ToUpper().Contains(name) || ldapname.ToUpper().Contains(name) || name == "")
                            {
                                AccessControlTrusee objTrustee = new AccessControlTrusee();
                                objTrustee.ID = account.ToSecurityIdentifier().Value;
                                objTrustee.DistingushedName = "";
                                if (!sids.Contains(objTrustee.ID))
                                {
                                    objTrustee.Name = account.AccountName;
                                    // S-1-1-0 is tested first, so it is typed Everyone whatever
                                    // IsUser says.
                                    if (info.Sid.Value.Equals("S-1-1-0"))
                                    {
                                        objTrustee.Type = WebTrusteeType.Everyone;
                                    }
                                    else if (account.IsUser)
                                        objTrustee.Type = WebTrusteeType.WindowsUser;
                                    else
                                        objTrustee.Type = WebTrusteeType.WindowsGroup;
                                    ListAddTrustees.Add(objTrustee);
                                }
                            }
                        }
                    }
                    // With isDefault and WindowsUser requested, the well-known SID S-1-3-0 is
                    // offered as a LocalUser trustee. It is named by translating it to an NT
                    // account name, and that name is matched like the others; an empty search text
                    // matches it as well.
                    if (isDefault)
                    {
                        if (!findEveryone && types.Contains(WebTrusteeType.WindowsUser))
                        {
                            SecurityIdentifier local_sid = new SecurityIdentifier("S-1-3-0");
                            string name_local = local_sid.Translate(typeof(System.Security.Principal.NTAccount)).ToString();
                            if (name_local.ToUpper().Contains(name))
                            {
                                AccessControlTrusee objTrustee = new AccessControlTrusee();
                                objTrustee.ID = local_sid.Value;
                                objTrustee.DistingushedName = "";
                                if (!sids.Contains(objTrustee.ID))
                                {
                                    objTrustee.Name = name_local;
                                    objTrustee.Type = WebTrusteeType.LocalUser;
                                    ListAddTrustees.Add(objTrustee);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            if (types.Contains(WebTrusteeType.NovellUser) || types.Contains(WebTrusteeType.NovellGroup))
            {
                if (!findEveryone)
                {
                    // ToArray reads all secured LDAP accounts into memory before the loop starts.
                    TrusteeInfo[] trusteeInfos = Trustee.EnumSecuredLdapAccounts(TrusteeInfo.TrusteeFields.Sid | TrusteeInfo.TrusteeFields.LdapFriendlyAccountName | TrusteeInfo.TrusteeFields.LdapDistinguishedName, session).ToArray();
                    foreach (TrusteeInfo trusteeInfo in trusteeInfos)
                    {
                        // IsLdapUser drives both the type filter and the returned type: users
                        // become NovellUser and everything else becomes NovellGroup.
                        bool isNovellUser = trusteeInfo.IsLdapUser;
                        if ((types.Contains(WebTrusteeType.NovellUser) && isNovellUser) ||
                            (types.Contains(WebTrusteeType.NovellGroup) && !isNovellUser))
                        {
                            if (trusteeInfo.LdapFriendlyName.ToUpper().Contains(name) || name == "")
                            {
                                AccessControlTrusee objTrustee = new AccessControlTrusee();
                                objTrustee.ID = trusteeInfo.Sid.Value;
                                objTrustee.DistingushedName = "";
                                if (!sids.Contains(objTrustee.ID))
                                {
                                    objTrustee.Name = trusteeInfo.LdapFriendlyName;
                                    // Unlike the other sources, these trustees keep their LDAP
                                    // distinguished name.
                                    objTrustee.DistingushedName = trusteeInfo.LdapDistinguishedName;
                                    objTrustee.Type = (isNovellUser ? WebTrusteeType.NovellUser : WebTrusteeType.NovellGroup);
                                    ListAddTrustees.Add(objTrustee);
                                }
                            }
                        }
                    }
                }
            }
            return ListAddTrustees.ToArray();
        }

        //Find using LDAP directory
        public static AccessControlTrusee[] SearchLDAPAccount(String ldapServer, string name, WebTrusteeType[] types, string[] sids, bool isIpad, Session session)
        {
            // The result is an empty array when no profile's ServerName equals ldapServer
            // (case-insensitive) or when types is empty.
            List<AccessControlTrusee> ListAddTrustees = new List<AccessControlTrusee>();
            //get all directories configured.
            LdapServerProfileInfoReader reader = LdapServerProfile.EnumLdapServerProfiles(session);
            LdapServerProfileInfo desLdap = null;
            foreach (LdapServerProfileInfo info in reader)
            {
                //if found target server name in the list
                if (string.Compare(info.ServerName, ldapServer, true) == 0)
                {
                    desLdap = info;
                    break;
                }
            }
            if (desLdap != null)
            {
                // The searcher runs synchronously against the chosen profile, one subtree search
                // with pages of 1000 entries.
                LfDirectorySearcher ldapSearcher = new LfDirectorySearcher(session);
                //not in asynchronous mode
                ldapSearcher.Asynchronous = false;
                //specify the profile id
                ldapSearcher.LdapServerProfileId = desLdap.Id;
                //set page size, this is a must
                ldapSearcher.PageSize = 1000;
                //search scope
                ldapSearcher.SearchScope = SearchScope.Subtree;
                //Retrieve all property values for each property during the search.
                ldapSearcher.LoadProperties = true;

                //specify properties to retrieve.
                StringCollection destProperties = new StringCollection();
                // Only objectClass is loaded, because it alone decides below whether an entry is a
                // user or a group.
                destProperties.Add("objectClass");
                ldapSearcher.PropertiesToLoad = destProperties;
                
                #region process filter
                // An empty types array returns here, before any query is sent.
                if (types.Length == 0)
                {
                    return ListAddTrustees.ToArray();
                }
                string filterUser = string.Empty;
                if (types.Contains(WebTrusteeType.LdapUser))
                {
                    filterUser = "(&(objectCategory=person)(objectClass=user))";
                }
                if (types.Contains(WebTrusteeType.LdapGroup))
                {
                    // With both types requested, the class filter becomes an OR of the user clause
                    // and objectClass=group. Once wrapped below this gives
                    // (|(&(objectCategory=person)(objectClass=user))(objectClass=group)).
                    filterUser = string.IsNullOrEmpty(filterUser) ? "objectClass=group" : String.Format("|{0}(objectClass=group)", filterUser);
                }
                // CN, SAMAccountName, sn and givenName are each tested as a prefix. Example: name
                // "jo" wraps to (|(|(|(CN=jo*)(SAMAccountName=jo*))(sn=jo*))(givenName=jo*)); an
                // empty name gives CN=* and so on, matching any entry that has those attributes.
                string filterName = string.Format("|(|(|(CN={0}*)(SAMAccountName={0}*))(sn={0}*))(givenName={0}*)", EscapeLdapFilterValue(name));
                // The class filter and the name filter are ANDed, each inside its own parentheses.
                ldapSearcher.Filter = String.Format("(&({0})({1}))", filterUser, filterName);
                #endregion
                // The using block disposes the result collection once every entry has been read.
                using (LfSearchResultCollection resultCollection = ldapSearcher.FindAll())
                {
                    foreach (LfDirectoryEntry entry in resultCollection)
                    {
                        AccessControlTrusee trustee = new AccessControlTrusee();
                        trustee.DistingushedName = "";
                        try
                        {
                            // Resolving the entry's distinguished name to a repository account
                            // yields its SID. An entry that fails to resolve is skipped by the
                            // catch below, and the search goes on.
                            AccountReference account = new AccountReference(entry.DistinguishedName, session);
                            trustee.ID = account.ToSecurityIdentifier().Value;
                            if (sids.Contains(trustee.ID))
                            {
                                // SIDs already in sids are dropped.
                                continue;
                            }
                            trustee.Name = account.LdapFriendlyName;
                            trustee.DistingushedName = entry.DistinguishedName;
                            // LdapGroup is the default, and it changes to LdapUser only when an
                            // objectClass value contains USER, ignoring case. Example: top,
                            // person, organizationalPerson, user gives LdapUser, while top, group
                            // stays LdapGroup.
                            trustee.Type = WebTrusteeType.LdapGroup;
                            
                            for (int i = 0; i != entry.Properties["objectClass"].Count; i++)
                            {
                                if (entry.Properties["objectClass"][i].ToString().ToUpper().Contains("USER"))
                                {
                                    trustee.Type = WebTrusteeType.LdapUser;
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        ListAddTrustees.Add(trustee);
                    }
                }
            }
            return ListAddTrustees.ToArray();
        }

        /// <summary>
        /// Escapes the characters that have meaning in an LDAP filter value as a backslash plus two
        /// hex digits. A star in the search text is then matched literally instead of acting as a
        /// wildcard, and parentheses cannot close the clause. Example: "a*(b)" becomes
        /// "a\2a\28b\29". Null or empty input returns an empty string.
        /// </summary>
        static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    // Each input character goes through the switch once, so backslashes produced
                    // by earlier cases are never escaped again.
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }
    }
}
