/*
 * Builds the group views a web admin page shows for a repository trustee, and applies membership
 * and Windows-link changes to a group. GetGroupList resolves an account's direct groups and walks
 * outward through TravelInheritGroup to collect groups reached only indirectly. It also lists
 * every group the account does not belong to directly as available. GetGroupMembers lists a
 * group's members, its linked Windows accounts and the accounts that could still be added.
 * SetGroupMembers and SetGroupLinkAccounts change a group, save it once and return the refreshed
 * view from GetGroupMembers. Each call works only through the Session it is given and keeps no
 * state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using System.DirectoryServices;
using WebAdminUtil;
using WebAdminResources;

namespace RepAccessWrapper
{
    public class WebAdminTrusteeGroupMembers
    {
        /// <summary>
        /// Holds one group while lists are built and compared; List.Contains on this struct uses
        /// the default field-by-field value equality, so two entries match only when SID, name,
        /// user flag and type all agree.
        /// </summary>
        public struct TempGroupInfo
        {
            public System.Security.Principal.SecurityIdentifier _sid;
            public string _Name;
            public bool _IsUser;
            public WebTrusteeType _type;

            public TempGroupInfo(System.Security.Principal.SecurityIdentifier sid, string Name, bool IsUser, WebTrusteeType type)
            {
                _sid = sid;
                _Name = Name;
                _IsUser = IsUser;
                _type = type;
            }
        }

        /// <summary>
        /// Depth-first walk that adds tgi and then, recursively, every entry in its Groups list.
        /// fGroups serves as both the visited set and the result, so a group reached twice, or a
        /// cycle such as A in B and B in A, stops at the Contains check instead of recursing
        /// forever. tgi must name a group, since the GetInfo result is cast to GroupInfo and any
        /// other kind throws InvalidCastException.
        /// </summary>
        private static void TravelInheritGroup(TempGroupInfo tgi, ref List<TempGroupInfo> fGroups, Session session)
        {
            if (fGroups.Contains(tgi))
                return;
            else
                fGroups.Add(tgi);

            GroupInfo groupinfo = (GroupInfo)Account.GetInfo(tgi._sid, session);
            List<AccountReference> AccountMemberList = groupinfo.Groups.Select(g => new AccountReference(g, session)).ToList();

            foreach (AccountReference member in AccountMemberList)
            {
                // Windows groups are shown by their LDAP friendly name and all other trustees by
                // account name; every TempGroupInfo built from an AccountReference here follows
                // the same naming rule.
                TempGroupInfo g = new TempGroupInfo(member.ToSecurityIdentifier(), (member.TrusteeType == TrusteeType.WindowsGroup ? member.LdapFriendlyName : member.AccountName), member.IsUser, WebTrusteeTypeFormatter.FormattWebTrusteeType(member.ToSecurityIdentifier().Value, member.TrusteeType, member.IsUser));
                TravelInheritGroup(g, ref fGroups, session);
            }
        }

        /// <summary>
        /// Takes a SID string and returns the account's direct groups (BelongList), groups reached
        /// only through those (InheritList) and groups it has not joined directly
        /// (AvailableGroups). For trustee types other than a repository user, Windows group or
        /// Windows user, all three lists come back empty.
        /// </summary>
        public static GroupInheritList GetGroupList(string id, Session session)
        {
            System.Security.Principal.SecurityIdentifier _id = new System.Security.Principal.SecurityIdentifier(id);
            AccountReference m_AccountReference = new AccountReference(_id, session);
            List<TempGroupInfo> Groups = new List<TempGroupInfo>();
            List<TempGroupInfo> fGroupList = new List<TempGroupInfo>();
            List<TempGroupInfo> OtherGruops = new List<TempGroupInfo>();

            if (m_AccountReference.TrusteeType == TrusteeType.User)
            {
                // The cast assumes GetInfo yields a UserInfo for a TrusteeType.User account.
                UserInfo userinfo = (UserInfo)Account.GetInfo(_id, session);
                List<AccountReference> AccountMemberList = userinfo.Groups.Select(group => new AccountReference(group, session)).ToList();
                foreach (AccountReference member in AccountMemberList)
                {
                    Groups.Add(new TempGroupInfo(member.ToSecurityIdentifier(), (member.TrusteeType == TrusteeType.WindowsGroup ? member.LdapFriendlyName : member.AccountName), member.IsUser, WebTrusteeTypeFormatter.FormattWebTrusteeType(member.ToSecurityIdentifier().Value, member.TrusteeType, member.IsUser)));
                }

                // fGroupList is shared across all seeds, so a group reachable from two direct
                // groups is walked only once.
                foreach (TempGroupInfo g in Groups)
                {
                    TravelInheritGroup(g, ref fGroupList, session);
                }

                // The traversal also adds each seed group, so the direct groups are removed to
                // leave only indirect ones. Example: user in A, A in B, B in A gives fGroupList
                // [A, B], and InheritList becomes [B].
                fGroupList = fGroupList.FindAll(g => !Groups.Contains(g)).ToList();

                // Only direct groups are excluded here, so a group inherited indirectly still
                // appears in AvailableGroups.
                foreach (GroupInfo g in Account.EnumGroups(session))
                {
                    TempGroupInfo group = new TempGroupInfo(g.Sid, g.Name, false, WebTrusteeTypeFormatter.FormattWebTrusteeType(g.Sid.Value, g.TrusteeType, false));
                    if (!Groups.Contains(group))
                        OtherGruops.Add(group);
                }
            }
            else if (m_AccountReference.TrusteeType == TrusteeType.WindowsGroup || m_AccountReference.TrusteeType == TrusteeType.WindowsUser)
            {
                // For a Windows account, the repository accounts linked to it take the place of
                // direct groups; linked entries whose IsUser is true are dropped.
                List<AccountReference> AccessAccountList = Trustee.GetLinkedAccounts(_id, session).ToList().FindAll(m => m.IsUser == false).ToList();
                foreach (AccountReference member in AccessAccountList)
                {
                    Groups.Add(new TempGroupInfo(member.ToSecurityIdentifier(), (member.TrusteeType == TrusteeType.WindowsGroup ? member.LdapFriendlyName : member.AccountName), member.IsUser, WebTrusteeTypeFormatter.FormattWebTrusteeType(member.ToSecurityIdentifier().Value, member.TrusteeType, member.IsUser)));
                }

                foreach (TempGroupInfo g in Groups)
                {
                    TravelInheritGroup(g, ref fGroupList, session);
                }

                fGroupList = fGroupList.FindAll(g => !Groups.Contains(g)).ToList();

                foreach (GroupInfo g in Account.EnumGroups(session))
                {
                    TempGroupInfo group = new TempGroupInfo(g.Sid, g.Name, false, WebTrusteeTypeFormatter.FormattWebTrusteeType(g.Sid.Value, g.TrusteeType, false));
                    if (!Groups.Contains(group))
                        OtherGruops.Add(group);
                }
            }
            // IsLfUser is true only for TrusteeType.User, and HasPrivilege_Trustee reports whether
            // the session holds ManageTrustees.
            return new GroupInheritList
            {
                HasPrivilege_Trustee = session.HasAnyPrivileges(Privileges.ManageTrustees),
                IsLfUser = (m_AccountReference.TrusteeType == TrusteeType.User ? true : false),
                Name = (m_AccountReference.TrusteeType == TrusteeType.WindowsGroup ? m_AccountReference.LdapFriendlyName : m_AccountReference.AccountName),
                BelongList = Groups.Select(g => new WebTypeTrustee
                {
                    Name = g._Name,
                    Sid = g._sid.Value,
                    Type = g._type
                }).ToArray(),
                InheritList = fGroupList.Select(g => new WebTypeTrustee
                {
                    Name = g._Name,
                    Sid = g._sid.Value,
                    Type = g._type
                }).ToArray(),
                AvailableGroups = OtherGruops.Select(g => new WebTypeTrustee
                {
                    Name = g._Name,
                    Sid = g._sid.Value,
                    Type = g._type
                }).ToArray()
            };
        }

        /// <summary>
        /// Builds the list of every repository user and group. For a non-empty SID string it then
        /// splits that list into the group's current members and the accounts still available to
        /// add, and returns the group's linked Windows accounts as well.
        /// </summary>
        public static GroupMembers GetGroupMembers(string id, Session session)
        {
            List<WebTypeTrustee> AliaList = new List<WebTypeTrustee>();
            // A fresh AccountReference per account is needed only to compute the display type.
            foreach (AccountInfo info in Account.EnumUsers(session).Union(Account.EnumGroups(session)))
            {
                AccountReference Ref = new AccountReference(info.Sid, session);
                AliaList.Add(new WebTypeTrustee
                {
                    Name = info.Name,
                    Sid = info.Sid.Value,
                    Type = WebTrusteeTypeFormatter.FormattWebTrusteeType(Ref.ToSecurityIdentifier().Value, Ref.TrusteeType, Ref.IsUser)
                });
            }

            // An empty id means no group is selected: every account is available, belongList is
            // null and LinkedAccounts is left unset.
            if (id == "")
                    return new GroupMembers { AvailableList = AliaList.ToArray(), belongList = null };

            System.Security.Principal.SecurityIdentifier _id = new System.Security.Principal.SecurityIdentifier(id);
            GroupInfo _info = (GroupInfo)Account.GetInfo(_id, session);
            // The group is dropped from its own candidate list; matching is by name, not by SID.
            AliaList = AliaList.FindAll(l => l.Name != _info.Name).ToList();
            List<WebTypeTrustee> BelongList = _info.Members.Select(m => new WebTypeTrustee { Name = m.AccountName, Sid = m.ToSecurityIdentifier().Value, Type = WebTrusteeTypeFormatter.FormattWebTrusteeType(m.ToSecurityIdentifier().Value, m.TrusteeType, m.IsUser) }).ToList();

            List<string> temp = BelongList.Select(m => m.Name).ToList();

            // Members are subtracted by name too. Example: all accounts [Ann, Bob, Sales] and
            // group Sales with member Ann give AvailableList [Bob]. Linked accounts take their
            // display names from WebAdminTrusteeWindowsLDAPUtil rather than from the account name.
            return new GroupMembers
            {
                AvailableList = AliaList.FindAll(m => !temp.Contains(m.Name)).ToArray(),
                belongList = BelongList.ToArray(),
                LinkedAccounts = _info.LinkedAccounts.Select(s => new AccountReference(s, session)).Select(m => new WebTypeTrustee { Name = WebAdminTrusteeWindowsLDAPUtil.GetWindowsLDAPDisplayName(m.ToSecurityIdentifier(), session), Sid = m.ToSecurityIdentifier().Value, Type = WebTrusteeTypeFormatter.FormattWebTrusteeType(m.ToSecurityIdentifier().Value, m.TrusteeType, m.IsUser) }).ToArray(),
                HasPrivilege_Trustee = session.HasAnyPrivileges(Privileges.ManageTrustees)
            };
        }

        /// <summary>
        /// Entries in AddMemberList and RemoveMemberList are SID strings. Additions pass an
        /// AccountReference, while removals pass the resolved account name. All adds run before any
        /// removal, and a single Save follows all changes. The group is then re-read through
        /// GetGroupMembers, so the result shows the saved state.
        /// </summary>
        public static GroupMembers SetGroupMembers(string id, WebLFGroup info, Session session)
        {
            System.Security.Principal.SecurityIdentifier _id = new System.Security.Principal.SecurityIdentifier(id);
            GroupInfo _info = (GroupInfo)Account.GetInfo(_id, session);
            foreach (string str in info.AddMemberList)
            {
                String name = new AccountReference(new System.Security.Principal.SecurityIdentifier(str), session).AccountName;
                _info.AddMember(new AccountReference(new System.Security.Principal.SecurityIdentifier(str), session));
            }
            foreach (string str in info.RemoveMemberList)
            {
                String name = new AccountReference(new System.Security.Principal.SecurityIdentifier(str), session).AccountName;
                _info.RemoveMember(new AccountReference(new System.Security.Principal.SecurityIdentifier(str), session).AccountName);
            }
            _info.Save();
            return GetGroupMembers(id, session);
        }

        /// <summary>
        /// Follows the same flow as SetGroupMembers but for Windows links. Each list entry goes
        /// through AccountReference's string constructor and is converted to a SecurityIdentifier
        /// before linking or unlinking.
        /// </summary>
        public static GroupMembers SetGroupLinkAccounts(string id, WebLFGroup info, Session session)
        {
            System.Security.Principal.SecurityIdentifier _id = new System.Security.Principal.SecurityIdentifier(id);
            GroupInfo _info = (GroupInfo)Account.GetInfo(_id, session);

            foreach (string str in info.AddMemberList)
            {
                _info.LinkWindowsAccount(new AccountReference(str, session).ToSecurityIdentifier());
            }
            foreach (string str in info.RemoveMemberList)
            {
                _info.UnlinkWindowsAccount(new AccountReference(str, session).ToSecurityIdentifier());
            }
            _info.Save();
            return GetGroupMembers(id, session);
        }
    }
}
