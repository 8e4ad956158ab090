using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Public stamp operations. Stamps are addressed by string ID.
    /// </summary>
    public interface IPublicStamp
    {
        /// <summary>
        ///     Retrieves all of the public stamps in the repository
        /// </summary>
        /// <returns>PublicStampInfo representing all public stamps</returns>
        PublicStampInfo GetAllStamps();

        /// <summary>
        ///     Determines if the user has the privilege to configure public stamps
        /// </summary>
        /// <returns>true if user has the privilege</returns>
        bool GetPriStamps();

        /// <summary>
        ///     Deletes multiple stamps based off of string ids
        /// </summary>
        /// <param name="id">Array of string ids</param>
        void DeleteStamp(string[] id);

        /// <summary>
        ///     Edits one stamp based off of the provided potential stamp
        /// </summary>
        /// <param name="stamp">Potential stamp to edit</param>
        void EditStamp(WebPublicStamp stamp);

        /// <summary>
        ///     Creates a stamp based off of the provided potential stamp
        /// </summary>
        /// <param name="stamp">Potential stamp to create</param>
        void CreateStamp(WebPublicStamp stamp);

        /// <summary>
        ///     Retrieves a stamps data based off the given stamps Id
        /// </summary>
        /// <param name="id">String Id of a stamp</param>
        /// <returns>Binary stream of data in the repository</returns>
        byte[] GetStampData(string id);

        /// <summary>
        ///     Pastes multiple stamps with the given clipboard object
        /// </summary>
        /// <param name="clipFieldObject">Clipboard Object wrapper for stamps</param>
        /// <param name="conn">Repository connection wrapper</param>
        void PasteStamps(ClipboardObject clipFieldObject, IRepositoryConnection conn);

        /// <summary>
        ///     Adds XML items to the repository as public stamps
        /// </summary>
        /// <param name="strXml">XML string to be parsed</param>
        void AddXMLItems(string strXml, ConflictReolution conflict);

        /// <summary>
        ///     Creates an XML string based off of the given ids
        /// </summary>
        /// <param name="ids">array of unique identifiers</param>
        /// <returns>XML string of the public stamps</returns>
        string BuildPublicStampsXMLString(string[] ids);
    }
}
