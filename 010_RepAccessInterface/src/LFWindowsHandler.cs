using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Data;
using System.Security.Principal;

using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Admin;
using WebAdminUtil;

using System.DirectoryServices;
using System.Web;
using WebAdminResources;
using RepAccessWrapper;

namespace RepAccessInterface
{
    /// <summary>
    /// This class handles the Windows account trustees of a repository for Web Admin
    /// </summary>
    [Serializable()]
    class LFWindowsHandler : TrusteeHandlerWindowsLDAPBase
    {
        #region binary search keys

        /// <summary>
        /// Both selectors reduce a TrusteeInfo to its SID, so that the granted and denied lists can
        /// be compared with the full account list by SID value rather than by object.
        /// </summary>
        private static Func<TrusteeInfo, SecurityIdentifier> GrantKeySelector = new Func<TrusteeInfo, SecurityIdentifier>((TrusteeInfo w) =>
        {
            return w.Sid;
        });

        private static Func<TrusteeInfo, SecurityIdentifier> DenyKeySelector = new Func<TrusteeInfo, SecurityIdentifier>((TrusteeInfo w) =>
        {
            return w.Sid;
        });

        #endregion

        internal LFWindowsHandler(RepositoryConnection repConn)
            : base(repConn)
        {
        }

        /// <summary>
        /// return all of windows account
        /// </summary>
        /// <returns>WebTrustee[]</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public override WebTrustee[] GetList(WebAdminShared.DataObjects.JqRequestData reqData)
        {
            List<WebWindowsUser> allTrustees = new List<WebWindowsUser>();

            // The granted and denied SID arrays are built once before the loop; each account is
            // then tested against them with a linear Contains, so the cost grows with accounts
            // times granted plus denied entries.
            SecurityIdentifier[] grantedSIDs = Trustee.EnumGrantedWindowsAccounts(m_repConn.Session).Select(GrantKeySelector).ToArray();
            SecurityIdentifier[] deniedSIDs = Trustee.EnumDeniedWindowsAccounts(m_repConn.Session).Select(DenyKeySelector).ToArray();
            AccountReference acctRef = null;
            DirectoryEntry adentry = null;
            string dirEntName = "";

            m_server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            foreach (TrusteeInfo trusteeInfo in Trustee.EnumAllWindowsAccounts(m_repConn.Session))
            {
                // The Everyone SID is never listed, because it is a well-known group with no
                // directory entry of its own.
                if (trusteeInfo.Sid.Value == "S-1-1-0")
                    continue;

                // Granted takes precedence over Denied; an account in neither list is reported as
                // NoSet.
                WebAuthenticationType authType = (grantedSIDs.Contains(trusteeInfo.Sid) ? WebAuthenticationType.Trust
                                                    : (deniedSIDs.Contains(trusteeInfo.Sid)) ? WebAuthenticationType.Deny : WebAuthenticationType.NoSet);

                acctRef = new AccountReference(trusteeInfo.Sid, m_repConn.Session);

                // The entry is bound lazily by SID, so no directory lookup happens until a
                // property is read.
                adentry = new DirectoryEntry(string.Format("LDAP://<SID={0}>", trusteeInfo.Sid.Value));
                // The directory name is read only when a data level is requested; otherwise
                // dirEntName keeps the value from the previous account, or "" for the first.
                if (reqData.n_DataLevel != (int)WebDataLevelType.WA_UNDEF)
                {
                    try
                    {
                        //Store DirectoryEntryName into Name property
                        dirEntName = adentry.Properties["name"].Value.ToString();
                    }
                    catch (Exception)
                    {
                        // Any failure to read the directory name, including a missing entry or a
                        // null value, leaves the name empty instead of failing the whole list.
                        dirEntName = "";
                    }
                }
                WebTrusteeType trusteeType = WebTrusteeTypeFormatter.FormattWebTrusteeType(trusteeInfo.Sid.Value, acctRef.TrusteeType, acctRef.IsUser);
                WebWindowsUser wtrustee = new WebWindowsUser()
                {
                    Name = acctRef.AccountName,
                    ID = trusteeInfo.Sid.Value,
                    Type = trusteeType,
                    AuthenticationType = authType,
                    LastLogin = new WebDateTime()
                    {
                        LocaleFormatedTicks = m_repConn.Session.GetSessionLocale().Format(trusteeInfo.LastLogOn, LocaleFormat.DateTime),
                        Ticks = trusteeInfo.LastLogOn.Ticks
                    },
                    ReadOnlyAccess = trusteeInfo.ReadOnlyAccess,
                    NamedUserStatus = WebNamedUserStatus.None,
                    LastLogout = new WebDateTime()
                    {
                        LocaleFormatedTicks = m_repConn.Session.GetSessionLocale().Format(trusteeInfo.LastLogOut, LocaleFormat.DateTime),
                        Ticks = trusteeInfo.LastLogOut.Ticks
                    },
                    DirectoryEntryName = dirEntName
                };
                // The status is first set to not-applicable and then replaced, so it is always the
                // value returned from the server query.
                wtrustee.NamedUserStatus = GetNamedUserStatusFromServer(wtrustee);
                allTrustees.Add(wtrustee);
            }
            return allTrustees.ToArray();
        }

        /// <summary>
        /// Get general properties, named users information are not included
        /// </summary>
        /// <param name="id">Id of trustee</param>
        /// <returns>WebTrustee. Namedusers Information are not included.</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public override WebTrustee GetGeneralInfo(string id)
        {
            WebWindowsUser wtrustee = new WebWindowsUser();
            SecurityIdentifier sid = new SecurityIdentifier(id);
            AccountReference accountRef = new AccountReference(sid, m_repConn.Session);

            TrusteeInfo trusteeInfo = Trustee.GetInfo(sid, m_repConn.Session);
            wtrustee.Type = WebTrusteeTypeFormatter.FormattWebTrusteeType(accountRef.ToSecurityIdentifier().Value, accountRef.TrusteeType, accountRef.IsUser);
            wtrustee.AuthenticationType = WebAdminTrusteeWindowsLDAPUtil.GetWindowsAuthentication(sid, accountRef.TrusteeType == TrusteeType.Group, m_repConn.Session);
            wtrustee.LdapDistinguishedName = trusteeInfo.LdapDistinguishedName;
            wtrustee.ReadOnlyAccess = trusteeInfo.ReadOnlyAccess;
            m_server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);

            // Named-user data applies only under the Avante licence regime; under any other regime
            // IsNamedUser and IsNamedUsersGroup keep their defaults.
            wtrustee.IsLicAvante = m_server.LicenseRegime == LicenseRegime.Avante;

            // Search if it is named User
            if (m_server.LicenseRegime == LicenseRegime.Avante 
                && m_server.CheckHasAdministratorAccess() && id != WebTrusteeSid.EVERYONE_SID) // check have viewer access privilege first.
            {
                // The named-user database is consulted only with administrator access on the
                // server, and never for the Everyone SID.
                NamedUserDatabase databse = new NamedUserDatabase(m_server);
                NamedUser nameduser = new NamedUser();
                bool isNamedUser = databse.GetNamedUser(sid, out nameduser);
                wtrustee.IsNamedUser = isNamedUser;

                if (accountRef.TrusteeType == TrusteeType.Group)
                {
                    // For a group, the directory's schema class decides whether it can hold named
                    // users.
                    DirectoryEntry entry = new DirectoryEntry(string.Format("LDAP://<SID={0}>", sid.Value));
                    wtrustee.IsNamedUsersGroup = entry.SchemaClassName.Equals("group");
                }
                else
                {
                    // For a non-group account, only an entry that is not a user counts as a
                    // named-users group here.
                    wtrustee.IsNamedUsersGroup = !accountRef.IsUser;
                }
            }

            // Correct the provider name for user added from GUI
            wtrustee.Name = accountRef.TrusteeType == TrusteeType.Ldap ? accountRef.LdapFriendlyName : accountRef.AccountName;
            // The flag is read from the current session's privileges, not from the trustee being
            // shown.
            wtrustee.HasPrivilege_Trustee = m_repConn.Session.HasAnyPrivileges(Privileges.AnyTrusteeRight);

            return wtrustee;
        }

        /// <summary>
        /// Set general tabe information for a user, for named users information are not included
        /// </summary>
        /// <param name="id">Id of trustee</param>
        /// <param name="Info">general tab information</param>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public override WebTrustee SetGeneralInfo(string id, WebTrustee Info)
        {
            // Info must be a WebWindowsUser; any other type makes wtrustee null and the first
            // member access throws.
            WebWindowsUser wtrustee = Info as WebWindowsUser;
            SecurityIdentifier sid = new SecurityIdentifier(id);
            AccountReference accountRef = new AccountReference(sid, m_repConn.Session);

            m_server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);

            if (WebNetUtil.IsSM(m_serverName))
            {
                NamedUserDatabase databse = new NamedUserDatabase(m_server);
                // Registration changes only apply under Avante to a single account; a named-users
                // group is never registered itself.
                if (wtrustee.IsLicAvante && !wtrustee.IsNamedUsersGroup)
                {
                    NamedUserDatabase dbase = new NamedUserDatabase(m_server);
                    NamedUser nameduser = new NamedUser();
                    // The current server state is read first, so a call that changes nothing
                    // neither registers nor unregisters.
                    bool isNamedUser = dbase.GetNamedUser(sid, out nameduser);

                    // Unregister if the account becomes not named user
                    if (isNamedUser && !wtrustee.IsNamedUser)
                        // named user Id is sid.
                        databse.UnregisterNamedUser(sid);

                    // Register if the account becomes a named user
                    if (!isNamedUser && wtrustee.IsNamedUser)
                    {
                        databse.RegisterNamedUser(accountRef.AccountName, accountRef.ToSecurityIdentifier(),false);
                    }
                }
            }

            // Authentication and read-only access are written on every call, even when the
            // named-user branch did not run.
            SetWindowsAuthentication(id, wtrustee.AuthenticationType, wtrustee.ReadOnlyAccess);

            return null;
        }

        /// <summary>
        /// Paste a copied Windows account to another repository.
        /// </summary>
        /// <param name="clipFieldObject">copied object.</param>
        /// <param name="conn">the paste-to repository connection.</param>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public override void Paste(ClipboardObject clipFieldObject, IRepositoryConnection conn)
        {
            // An empty clipboard does nothing, so no empty XML is built or added.
            if (clipFieldObject.IDs.Length == 0)
            { return; }

            // The XML is built from the source repository's session, while adding uses this
            // handler's repository.
            string trusteesXml = _BuildWindowsAccXMLString(clipFieldObject.IDs, true,
                                                          ((RepositoryConnection)conn).Session);

            AddWindowsAccXMLItems(trusteesXml, true, ConflictReolution.UpdateCreate, true);
        }

        /// <summary>
        /// Build the XSD string.
        /// </summary>
        /// <param name="ids">ids for Windows account</param>
        /// <param name="isWin">windows & not used</param>
        /// <returns>string built</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public override string BuildXMLString(string[] ids, bool isWin)
        {
            // isWin is ignored; the XML is always built as Windows accounts.
            return _BuildWindowsAccXMLString(ids, true, m_repConn.Session);
        }

        /// <summary>
        /// Add the given Windows accounts. Does nothing for Windows accounts.
        /// </summary>
        /// <param name="strXml"></param>
        /// <param name="isWinAcc"></param>
        /// <param name="conflict"></param>
        /// <param name="needTag"></param>
        public override void AddXMLItems(string strXml, bool isWinAcc, ConflictReolution conflict, bool needTag)
        {
        }
    }
}
