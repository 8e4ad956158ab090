/*
 * Static helpers that read, name and update Windows or LDAP trustees through a repository Session
 * passed on each call. The authentication state comes from checking a SID against the granted and
 * denied account lists. Updates change log-on access and then save the read-only flag.
 */
using System;
using System.DirectoryServices;
using System.Linq;
using System.Security.Principal;
using System.Web;
using Obnevio.RepositoryAccess;
using WebAdminResources;
using WebAdminUtil;
using WebAdminShared.DataObjects;

namespace RepAccessWrapper
{
    public class WebAdminTrusteeWindowsLDAPUtil
    {
        /// <summary>
        /// Granted lists are checked before denied lists, so a SID present in both reports Trust.
        /// Each check enumerates the whole list again through the session.
        /// </summary>
        public static WebAuthenticationType GetWindowsAuthentication(SecurityIdentifier sid, bool isWin, Obnevio.RepositoryAccess.Session session)
        {
            if (isWin)
            {
                if (Trustee.EnumGrantedWindowsAccounts(session).Select<TrusteeInfo, SecurityIdentifier>((Func<TrusteeInfo, SecurityIdentifier>)(w => w.Sid)).Contains<SecurityIdentifier>(sid))
                    return WebAuthenticationType.Trust;
                if (Trustee.EnumDeniedWindowsAccounts(session).Select<TrusteeInfo, SecurityIdentifier>((Func<TrusteeInfo, SecurityIdentifier>)(w => w.Sid)).Contains<SecurityIdentifier>(sid))
                    return WebAuthenticationType.Deny;
                // On the Windows path, any SID other than the literal S-1-1-0 that is in neither
                // list gives NoSet. That one SID falls through to Unknown, which the LDAP path
                // never returns.
                if (!string.Equals(sid.Value, "S-1-1-0"))
                    return WebAuthenticationType.NoSet;
            }
            else
            {
                if (Trustee.EnumGrantedLdapAccounts(session).Select<TrusteeInfo, SecurityIdentifier>((Func<TrusteeInfo, SecurityIdentifier>)(w => w.Sid)).Contains<SecurityIdentifier>(sid))
                    return WebAuthenticationType.Trust;
                if (Trustee.EnumDeniedLdapAccounts(session).Select<TrusteeInfo, SecurityIdentifier>((Func<TrusteeInfo, SecurityIdentifier>)(w => w.Sid)).Contains<SecurityIdentifier>(sid))
                    return WebAuthenticationType.Deny;
                return WebAuthenticationType.NoSet;
            }
            return WebAuthenticationType.Unknown;
        }

        public static string GetWindowsLDAPDisplayName(SecurityIdentifier sid, Obnevio.RepositoryAccess.Session session)
        {
            try
            {
                // AccountReference is built before the type check, so a failure in either lookup
                // returns the raw SID string, even for LDAP users.
                TrusteeInfo info = Trustee.GetInfo(sid, session);
                AccountReference accountReference = new AccountReference(sid, session);
                if (info.TrusteeType == TrusteeType.LdapUser)
                    return info.LdapFriendlyName;
                return accountReference.AccountName;
            }
            catch (Exception)
            {
                return sid.Value;
            }
        }

        /// <summary>
        /// id must parse as a SID string, or the SecurityIdentifier constructor throws before
        /// anything changes. Trust grants access, Deny denies it, and every other value, including
        /// NoSet and Unknown, revokes log-on access.
        /// </summary>
        public static void SetWindowsAuthentication(Obnevio.RepositoryAccess.Session session, string id, WebAuthenticationType info, bool readOnlyAccess)
        {
            SecurityIdentifier logInAccount = new SecurityIdentifier(id);
            if (info == WebAuthenticationType.Trust)
                Repository.GrantLogOnAccess((IdentityReference)logInAccount, session);
            else if (info == WebAuthenticationType.Deny)
                Repository.DenyLogOnAccess((IdentityReference)logInAccount, session);
            else
                Repository.RevokeLogOnAccess((IdentityReference)logInAccount, session);
            // The read-only flag is written and saved after the access change in every branch,
            // including a revoke.
            TrusteeInfo trusteeInfo = Trustee.GetInfo(logInAccount, session);
            trusteeInfo.ReadOnlyAccess = readOnlyAccess;
            trusteeInfo.Save();
        }
    }
}
