namespace WebAdmin
{
    /// <summary>
    /// Controls of the LDAP account page
    /// </summary>
    public partial class AccountLDAP
    {
        /// <summary>
        /// LDAP settings control
        /// </summary>
        protected Accounts_ldap Ldap;
    }
}
