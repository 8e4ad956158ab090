namespace WebAdmin
{
    /// <summary>
    /// Contract implemented by the master pages
    /// </summary>
    public interface IMaster
    {
        /// <summary>
        /// Read and written by pages; PageTitleID, PageLanguage and JsSuffix are read-only to
        /// callers.
        /// </summary>
        string PageTitle { get; set; }

        string PageTitleID { get; }

        bool CachePage { get; set; }

        string PageLanguage { get; }

        string JsSuffix { get; }
    }
}
