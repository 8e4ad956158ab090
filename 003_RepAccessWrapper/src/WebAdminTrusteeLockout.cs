/*
 * Reads and writes the repository's account lockout settings through the session given at
 * construction. The getter returns the lockout threshold and unused-account lockout days, plus
 * whether the session may configure the repository. The setter writes both values onto freshly
 * fetched options, saves them, and reads them back.
 */
using System.DirectoryServices;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;

namespace RepAccessWrapper
{
    public class WebAdminTrusteeLockout
    {
        private Session m_Session;

        public WebAdminTrusteeLockout(Session session)
        {
            m_Session = session;
        }

        public AccountLockoutInfo GetAccountLockoutInfo()
        {
            RepositoryOptions options = Repository.GetOptions(m_Session);
            return new AccountLockoutInfo
            {
                AccountLockoutThreshold = options.AccountLockoutThreshold,
                UnusedAccountLockoutDays = options.UnusedAccountLockoutDays,
                HasPrivilege_ConfigureSettings = m_Session.HasAnyPrivileges(Privileges.ConfigureRepository)
            };
        }

        /// <summary>
        /// Returns a fresh read after Save, so the caller sees the stored values rather than its
        /// own input echoed back.
        /// </summary>
        public AccountLockoutInfo SetAccountLockoutInfo(AccountLockoutInfo info)
        {
            RepositoryOptions options = Repository.GetOptions(m_Session);
            options.AccountLockoutThreshold = info.AccountLockoutThreshold;
            options.UnusedAccountLockoutDays = info.UnusedAccountLockoutDays;
            options.Save();
            return GetAccountLockoutInfo();
        }
    }
}
