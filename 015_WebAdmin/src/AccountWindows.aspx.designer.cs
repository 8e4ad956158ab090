namespace WebAdmin
{
    /// <summary>
    /// Controls of the Windows account page
    /// </summary>
    public partial class AccountWindows
    {
        /// <summary>
        /// Windows account settings control
        /// </summary>
        protected Account_Windows Windows;
    }
}
