using System;
using System.Data;
using System.Timers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdminResources.Properties;
using Admin = Obnevio.RepositoryAccess.Admin;

namespace RepAccessInterface
{
    /// <summary>
    /// Reads repository statistics and options and performs detach and delete through the server
    /// administration API.
    /// </summary>
    class RepositoryInfoHandler : IRepositoryInfo
    {
        RepositoryConnection m_repConn;

        internal RepositoryInfoHandler(RepositoryConnection repConn) { m_repConn = repConn; }

        #region IRepositoryInfo Members

        /// <summary>
        /// Get context information for the repository
        /// </summary>
        /// <returns>RepositoryContext structure</returns>
        public RepositoryContext GetWebAdminRepositoryContext()
        {
            return new RepositoryContext()
            {
                HasPriConfigureSettings = m_repConn.Session.HasAnyPrivileges(Privileges.ConfigureRepository),
                CanViewWatermark = new AuditingHandler(m_repConn).CanViewWatermark()
            };
        }

        /// <summary>
        /// Retrieves statistical information and server options information about the repository.
        /// </summary>
        public RepositoryStats GetRepositoryInfo()
        {
            RepositoryStats repositoryInfo = new RepositoryStats();
            // Statistics are taken from the root folder, so they cover the whole repository.
            FolderStatistics folderStats = Folder.GetStatistics(@"\", m_repConn.Session);
            repositoryInfo.FoldersInfo = new FolderStats();
            repositoryInfo.FoldersInfo.ImageCount = folderStats.PageCount;
            repositoryInfo.FoldersInfo.DocumentCount = folderStats.DocumentCount;
            repositoryInfo.FoldersInfo.CurrentSize = folderStats.TotalFileSize;

            repositoryInfo.AdminLockout = Repository.GetOptions(m_repConn.Session).AdminLockout;
            repositoryInfo.PriConnection = m_repConn.Session.HasAnyPrivileges(Privileges.ModifyPolicies);
            repositoryInfo.PriSearch = m_repConn.Session.HasAnyPrivileges(Privileges.SearchRepository);

            return repositoryInfo;
        }

        public bool GetReposLock()
        {
            return Repository.GetOptions(m_repConn.Session).AdminLockout;
        }

        public bool GetPriConnections()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.ModifyPolicies);
        }

        /// <summary>
        /// Toggle the lockout mode of the current repository.
        /// </summary>
        public bool SetReposLock()
        {
            RepositoryOptions repOption = Repository.GetOptions(m_repConn.Session);
            // This flips the stored value rather than setting it, so two calls in a row restore
            // the original state; it returns the new state.
            repOption.AdminLockout = !repOption.AdminLockout;
            repOption.Save();
            return repOption.AdminLockout;
        }

        /// <summary>
        /// Retrive a string[] containing all of the volume names of a repository
        /// </summary>
        /// <returns>a string[] of all volume names in a repository</returns>
        public string[] GetDrives()
        {
            List<string> dirs = new List<string>();

            ReadOnlyCollection<KeyValuePair<string, DriveType>> driveCollection = Repository.GetDriveLetters(DriveType.All, m_repConn.Session);

            // Only the drive letters (the keys) are returned; the drive types are dropped.
            for (int i = 0; i != driveCollection.Count; i++)
            {
                dirs.Add(driveCollection[i].Key);
            }

            return dirs.ToArray();
        }


        /// <summary>
        /// Retrieve a string[] containing all of the sub-directories contained in a specific directory path
        /// </summary>
        /// <param name="path">full directory path</param>
        /// <returns>a string[] of sub-directory</returns>
        public string[] GetDirectories(string path)
        {
            try
            {
                return Repository.GetDirectoryNames(path, m_repConn.Session).ToArray();
            }
            catch (Exception)
            {
                // Any failure, whatever its cause, is replaced by one exception carrying a
                // resource key as its message.
                throw new ObnevioRepositoryException("STR_COULDNOT_RETRIEVE_DIRCTORY_LISTING");
            }
        }
        /// <summary>
        /// Retrieve the top level directory of a directory path
        /// </summary>
        /// <param name="path">full directory path</param>
        /// <returns>first element or the top level directory of the path</returns>
        public string[] GetReposListDirectories(string path)
        {

            try
            {
                // The cast throws if the path is not a folder; that exception and all others make
                // the method return null.
                FolderInfo folder = (FolderInfo)Entry.GetEntryInfo(path, m_repConn.Session);

                SystemColumn folderPath = SystemColumn.FolderPath;
                EntryListingSettings param = new EntryListingSettings();
                param.EntryFilter = EntryTypeFilter.Folder;
                param.SortColumn = new ColumnSpecifier(folderPath);
                param.SortDirection = SortDirection.Ascending;

                FolderListing lisitng = folder.OpenFolderListing(param);

                // Entries are filtered to folders and sorted ascending by their folder path.
                return lisitng.Select(f => f.GetDatumAsString(SystemColumn.FolderPath)).ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Detach a repository from the server without deleting
        /// </summary>
        public void DetachRepository()
        {
            // The server name is taken from the live session, so the repository the session is
            // logged in to is detached.
            Admin.ServerManagement detachedServer = new Admin.ServerManagement(m_repConn.Session.Repository.ServerName);
            detachedServer.DetachRepository(m_repConn.Session.Repository.Name, Admin.DetachRepositoryOptions.Detach);
        }

        /// <summary>
        /// Delete a repository 
        /// </summary>
        public void DeleteRepository()
        {
            Admin.ServerManagement deletedServer = new Admin.ServerManagement(m_repConn.Session.Repository.ServerName);
            // Calls DeleteRepository with the Detach option of DeleteRepositoryOptions.
            deletedServer.DeleteRepository(m_repConn.Session.Repository.Name, Admin.DeleteRepositoryOptions.Detach);
        }

        #endregion
    }
}
