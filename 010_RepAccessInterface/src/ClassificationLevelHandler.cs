using System;
using System.Collections.Generic;
using WebAdminShared.DataObjects;
using Obnevio.RepositoryAccess;
using WebAdminShared.Interfaces;

namespace RepAccessInterface
{
    /// <summary>
    /// Maps classification levels between the repository and web objects for one connection.
    /// </summary>
    public class ClassificationLevelHandler : IClassificationLevel
    {
        /// <summary>
        /// Interface which differentiates webclient and web administration code by 
        /// abstracting what is essentially the similar functionality.
        /// </summary>
        private RepositoryConnection m_repConn;

        /// <summary>
        /// Internal constructor to create Classification Level Handler class which
        /// manages classification level related function calls.
        /// </summary>
        /// <param name="repConn">The repository connection</param>
        internal ClassificationLevelHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Gets information about a classification level
        /// </summary>
        /// <param name="level">The classification level</param>
        /// <returns>The information</returns>
        public WebClassificationLevel GetClassificationLevel(int level)
        {
            WebClassificationLevel webLevel = new WebClassificationLevel();
            // Throws from the library call if the level does not exist; nothing is caught here.
            ClassificationLevelInfo clevel = ClassificationLevel.GetInfo(level, m_repConn.Session);
            webLevel.Name = clevel.Name;
            webLevel.LevelNumber = clevel.LevelNumber;
            webLevel.Description = clevel.Description;

            return webLevel;
        }

        /// <summary>
        /// Gets information all classification
        /// </summary>
        /// <returns>an array of classification level info</returns>
        public WebClassificationLevel[] GetAllClassificationLevels()
        {
            List<WebClassificationLevel> webLevelList = new List<WebClassificationLevel>();

            ClassificationLevelInfoReader levelReader = ClassificationLevel.Enum(m_repConn.Session);

            foreach (ClassificationLevelInfo level in levelReader)
            {
                WebClassificationLevel webLevel = new WebClassificationLevel();
                webLevel.Name = level.Name;
                // The level number doubles as the ID, so IDs are unique only as long as level
                // numbers are.
                webLevel.ID = level.LevelNumber;
                webLevel.LevelNumber = level.LevelNumber;
                webLevel.Description = level.Description;
                webLevelList.Add(webLevel);
            }

            return webLevelList.ToArray();
        }

        /// <summary>
        /// Edits a classification level
        /// </summary>
        /// <param name="webLevel"></param>
        public void EditClassificationLevel(WebClassificationLevel webLevel)
        {
            // The level is looked up by its number, so only name and description change; the
            // number itself cannot be edited here.
            ClassificationLevelInfo level = ClassificationLevel.GetInfo(webLevel.LevelNumber, m_repConn.Session);
            level.Name = webLevel.Name;
            level.Description = webLevel.Description;
            level.Save();
        }

        /// <summary>
        /// Creates a classification level
        /// </summary>
        /// <param name="webLevel"></param>
        public void CreateClassificationLevel(WebClassificationLevel webLevel)
        {
            ClassificationLevelInfo level = new ClassificationLevelInfo();
            // The session must be set before Save so the new level is stored in this repository.
            level.Session = m_repConn.Session;
            level.Name = webLevel.Name;
            level.Description = webLevel.Description;
            level.LevelNumber = webLevel.LevelNumber;
            level.Save();
        }

        /// <summary>
        /// Deletes a classification level
        /// </summary>
        /// <param name="levels"></param>
        public void DeleteClassificationLevels(int[] levels)
        {
            // Deletes one by one; a failure leaves earlier levels already deleted.
            foreach (int level in levels)
            {
                ClassificationLevel.Delete(level, m_repConn.Session);
            }
        }

        /// <summary>
        /// Checkes whether the user has classification levels privilege
        /// </summary>
        /// <returns>Whether user has classification levels privilege</returns>
        public bool HasClassificationLevelsPrivilege()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.ClassificationLevels);
        }
    }
}
