namespace WebAdmin
{
    /// <summary>
    /// Controls of the Obnevio account page
    /// </summary>
    public partial class AccountLF
    {
        /// <summary>
        /// Obnevio account settings control
        /// </summary>
        protected Accounts_obnevio Obnevio;
    }
}
