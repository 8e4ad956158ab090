/*
 * Reads and writes the repository's password policy through the repository options of the session
 * given at construction. Each getter reloads the options, so values are never cached between
 * calls. The setter copies six policy fields onto freshly loaded options, saves them and returns a
 * re-read copy.
 */
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;

namespace RepAccessWrapper
{
    public class WebAdminTrusteePasswordPolicy
    {
        Session m_Session;

        public WebAdminTrusteePasswordPolicy(Session session)
        {
            m_Session = session;
        }
        /// <summary>
        /// Fills only the length and character-set rules, leaving every other WebLfUser property at
        /// its default.
        /// </summary>
        public WebLfUser GetPasswordPolicy()
        {
            WebLfUser webUser = new WebLfUser();
            RepositoryOptions option = Repository.GetOptions(m_Session);
            webUser.MinimumPasswordLength = option.MinimumPasswordLength;
            webUser.PasswordMinimumCharacterSets = option.PasswordMinimumCharacterSets;
            return webUser;
        }

        public PasswordPolicyInfo GetPasswordPolicyInfo()
        {
            RepositoryOptions option = Repository.GetOptions(m_Session);
            PasswordPolicyInfo info = new PasswordPolicyInfo();                       
            info.MaximumPasswordAgeDays = option.MaximumPasswordAgeDays;
            info.CheckForNameInPassword = option.CheckForNameInPassword;
            info.MinimumPasswordLength = option.MinimumPasswordLength;            
            info.PasswordMinimumCharacterSets = option.PasswordMinimumCharacterSets;
            info.PasswordReuseCheckDays = option.PasswordReuseCheckDays;
            info.PasswordExpirationWarningDays = option.PasswordExpirationWarningDays;
            // Tells the caller whether the current session may change these settings.
            info.HasPrivilege_ConfigureSettings = m_Session.HasAnyPrivileges(Privileges.ConfigureSettings);
            return info;
        }

        public PasswordPolicyInfo SetPasswordPolicyInfo(PasswordPolicyInfo info)
        {
            RepositoryOptions option = Repository.GetOptions(m_Session);
            option.MaximumPasswordAgeDays = info.MaximumPasswordAgeDays;
            option.CheckForNameInPassword = info.CheckForNameInPassword;
            option.MinimumPasswordLength = info.MinimumPasswordLength;
            option.PasswordMinimumCharacterSets = info.PasswordMinimumCharacterSets;
            option.PasswordReuseCheckDays = info.PasswordReuseCheckDays;
            option.PasswordExpirationWarningDays = info.PasswordExpirationWarningDays;
            option.Save();
            // Re-reading after Save makes the result reflect what the repository stored, plus the
            // current privilege flag, rather than echoing the input.
            return GetPasswordPolicyInfo();
        }
    }
}
