using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Repository status, lock state and server file system browsing.
    /// </summary>
    public interface IRepositoryInfo
    {
        /// <summary>
        ///     Retrieves the repository stats for displaying on the home page
        /// </summary>
        /// <returns>web repository stats object</returns>
        RepositoryStats GetRepositoryInfo();

        /// <summary>
        ///     Retrieves the repository context (if it is Detachable, Detached, or Principle) on the home page
        /// </summary>
        /// <returns>Repository Context</returns>
        RepositoryContext GetWebAdminRepositoryContext();

        /// <summary>
        ///     Determines if the repository is locked or not
        /// </summary>
        /// <returns>True if locked, False if unlocked</returns>
        bool GetReposLock();

        /// <summary>
        ///     Determines if the current user has the privilege to manage the current connections
        /// </summary>
        /// <returns>True if the user has privilege, false if user does not</returns>
        bool GetPriConnections();

        /// <summary>
        ///     Determines if the repository is locked or not
        /// </summary>
        /// <returns>True if locked, False if unlocked</returns>
        bool SetReposLock();

        /// <summary>
        ///     Retrieves a list of all drives on the server machine
        /// </summary>
        string[] GetDrives();

        /// <summary>
        ///     Retrieves a list of subdirectories on a given path parameter
        /// </summary>
        /// <param name="path">the directory to search in</param>
        string[] GetDirectories(string path);

        /// <summary>
        ///     Retrieves a list of repositories in a given path parameter
        /// </summary>
        /// <param name="path">the directory to search in</param>
        string[] GetReposListDirectories(string path);

        /// <summary>
        /// Detaches the current repository.
        /// </summary>
        void DetachRepository();

        /// <summary>
        /// Deletes the current repository.
        /// </summary>
        void DeleteRepository();
    }
}
