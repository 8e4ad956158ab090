using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Classification level operations. Levels are addressed by integer ID.
    /// </summary>
    public interface IClassificationLevel
    {
        /// <summary>
        ///     Gets a Classification Level based off the unique identifier for retrieving metadata information
        /// </summary>
        /// <param name="level">Level ID</param>
        /// <returns>WebClassificationLevel instance or a subclass of it</returns>
        WebClassificationLevel GetClassificationLevel(int level);

        /// <summary>
        ///     Gets all classification levels in the repository
        /// </summary>
        /// <returns>An array of classification levels</returns>
        WebClassificationLevel[] GetAllClassificationLevels();

        /// <summary>
        ///     Edits a classification level's properties based off of a webClassificationLevel object
        /// </summary>
        /// <param name="webLevel">A WebClassificationLevel object to be cloned</param>
        void EditClassificationLevel(WebClassificationLevel webLevel);

        /// <summary>
        ///     Creates a classification level in the database
        /// </summary>
        /// <param name="webLevel">A web classification level object to be cloned</param>
        void CreateClassificationLevel(WebClassificationLevel webLevel);

        /// <summary>
        ///     Deletes multiple Classification Levels from a list of unique identifiers
        /// </summary>
        /// <param name="levels">List of unique identifiers</param>
        void DeleteClassificationLevels(int[] levels);

        /// <summary>
        ///     Determines if the current user has the given privilege
        /// </summary>
        /// <returns>boolean indicating if the user has the privilege or not</returns>
        bool HasClassificationLevelsPrivilege();
    }
}
