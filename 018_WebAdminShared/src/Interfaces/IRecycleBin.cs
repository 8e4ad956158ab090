using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Recycle bin operations.
    /// </summary>
    public interface IRecycleBin
    {
        /// <summary>
        ///     Gets all of the recycled objects in the repository
        /// </summary>
        /// <returns>An array of all recycled objects</returns>
        RecycleBinEntry[] GetContents(JqRequestData reqData);

        /// <summary>
        ///     Purges recycled objects in the repository and returns if there are Lock conflicts or returns false if it was success
        /// </summary>
        /// <param name="entryList">Array of objects to be purged</param>
        /// <returns>True if Lock conflicts, false if success</returns>
        bool PurgeEntries(WebRecycleBin[] entryList);

        /// <summary>
        ///     Restores objects from the recycle bin
        /// </summary>
        /// <param name="idList">Array of objects to be restored</param>
        void RestoreEntries(WebRecycleBin[] idList);

        /// <summary>
        ///     Restores pages from the recycle bin
        /// </summary>
        /// <param name="idList">Array of pages to be restored</param>
        void RestorePages(WebRecycleBin[] idList);

        /// <summary>
        ///     Gets the recycle bin's configuration information
        /// </summary>
        /// <returns>web recycle bin options object</returns>
        WebRecycleBinOptions GetRecycleBinConfigInfo();

        /// <summary>
        ///     Sets the Recycle Bin Configuration information from a web version of recycle bin options
        /// </summary>
        /// <param name="option">Recycle bin options web object</param>
        void SetRecycleBinConfigInfo(WebRecycleBinOptions option);

        /// <summary>
        ///     Gets the Recycle Bin Privilege Info
        /// </summary>
        /// <returns>Web recycle bin privileges</returns>
        WebRecycleBinPrivilege GetPriInfo();
    }
}
