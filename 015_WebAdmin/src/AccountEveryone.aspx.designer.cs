namespace WebAdmin
{
    /// <summary>
    /// Controls of the Everyone account page
    /// </summary>
    public partial class AccountEveryone
    {
        /// <summary>
        /// Everyone settings control
        /// </summary>
        protected EveryoneInfo Everyone;
    }
}
