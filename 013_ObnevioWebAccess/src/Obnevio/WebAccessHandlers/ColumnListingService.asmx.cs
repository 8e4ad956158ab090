using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
	/// <summary>
	/// This class handles the column display for the folder, repository and user.
	/// </summary>
	public class ColumnListingService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// These three methods only throw; layouts are now applied through column profiles.
        /// </summary>
        [WAWebMethod]
        public void UpdateFolderDisplay(string repoName, Obnevio.WebAccess.Common.UserSettings.Column[] columns)
        {
            throw new Exception("Depreciated");
        }
        [WAWebMethod]
        public void UpdateSearchDisplay(string repoName, Obnevio.WebAccess.Common.UserSettings.Column[] columns)
        {
            throw new Exception("Depreciated");
        }
        [WAWebMethod]
        public void UpdateRecycleBinDisplay(string repoName, Obnevio.WebAccess.Common.UserSettings.Column[] columns)
        {
            throw new Exception("Depreciated");
        }


        [WAWebMethodAttribute]
        public string SetColumnProfile(string repoName, int folderID, string columnProfileName)
        {
            try
            {
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = sessionObject.ConnectionManager.GetRepositoryByName(repoName);
                Obnevio.WebAccess.Common.UserSettings.UserSettings userSetting = sessionObject.ConnectionManager.GetUserSettings(db);

                // Check whether we have one layout for all folders, or one layout per folder, by default we do one layout for all folders
                bool useUniqueFolderLayout = StringUtil.IsYesTrueOrOne(userSetting["[SETTINGS]UniqueFolderColumns"]);

                IXmlColumnDisplayCollection columnDisplay = sessionObject.ColumnDisplay;

                // First try to find this profile in the current user's scope
                // If the profile does not exist there, GetProfileByName returns null and everyone's scope is tried
                XmlProfileDefinition profile = sessionObject.ColumnProfiles.GetProfileByName(columnProfileName);
                // A name found in neither scope leaves profile null, and the next use of it
                // throws, which is reported as an error.
                if (profile == null)
                {
                    profile = sessionObject.ColumnProfilesEveryone.GetProfileByName(columnProfileName);
                }

                if (!useUniqueFolderLayout)
                {
                    // one layout for all folders
                    columnDisplay.SetAllFolders(new XmlAllFoldersLayout(profile.Columns));
                }
                else
                {
                    // unique layout for each folder
                    columnDisplay.SetFolder(new XmlUniqueFolderLayout(folderID, profile.Columns));
                }
                // The layout change is only persisted by this call; skipping it leaves the session
                // change unsaved.
                sessionObject.UpdateColumnDisplay();
                // The client receives the profile's columns in the legacy priority-sorted string
                // form.
                return profile.ColumnsSortedByPriorityLegacyFormat;
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        [WAWebMethodAttribute]
        public string SetSearchColumnProfile(string repoName, string columnProfileName)
        {
            try
            {
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = sessionObject.ConnectionManager.GetRepositoryByName(repoName);
                Obnevio.WebAccess.Common.UserSettings.UserSettings userSetting = sessionObject.ConnectionManager.GetUserSettings(db);

                IXmlColumnDisplayCollection columnDisplay = sessionObject.ColumnDisplay;
                XmlAllColumnProfiles allProfiles = sessionObject.ColumnProfiles;

                // First try to find this profile in the current user's scope
                // If the profile does not exist there, GetProfileByName returns null and everyone's scope is tried
                XmlProfileDefinition profile = sessionObject.ColumnProfiles.GetProfileByName(columnProfileName);
                // A name found in neither scope leaves profile null and the next line throws.
                if (profile == null)
                {
                    profile = sessionObject.ColumnProfilesEveryone.GetProfileByName(columnProfileName);
                }

                List<XmlSingleColumnInfo> columns2 = profile.Columns;
                columnDisplay.SetSearch(new XmlSearchLayout(columns2));
                sessionObject.UpdateColumnDisplay();
                return profile.ColumnsSortedByPriorityLegacyFormat;
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Delete the column profile with the specified name
        /// </summary>
        /// <param name="repoName"> The repository name </param>
        /// <param name="columnProfileName"> column profile name to select</param>
        /// <returns> a Dictionary code, message, and a string[] of profile names </returns>
        [WAWebMethodAttribute]
        public Dictionary<string, object> DeleteColumnProfile(string repoName, string columnProfileName)
        {
            try
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();

                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = sessionObject.ConnectionManager.GetRepositoryByName(repoName);

                XmlAllColumnProfiles allProfiles = sessionObject.ColumnProfiles;

                // Only the current user's profiles are removed from, not everyone's scope.
                allProfiles.RemoveProfileByName(columnProfileName);

                // The removal is persisted before the name list is read, so the returned list no
                // longer contains the deleted name.
                sessionObject.UpdateColumnProfiles();

                List<string> profileNames = allProfiles.GetAvailableColumnProfileNames();

                ret["exitcode"] = 0;
                ret["message"] = "";
                ret["profileList"] = profileNames.ToArray();
                return ret;
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Save a folder's or search's columns to the specified profile name,
        /// or return an error code that asks for a confirmation to overwrite
        /// if a duplicate profile is found.
        /// On error throws an exception
        /// </summary>
        /// <param name="repoName">Repository name to save to</param>
        /// <param name="columnProfileName">Name of profile name to save or overwrite</param>
        /// <param name="isSearch">True if it is interested in the search columns; 
        /// false otherwise </param>
        /// <param name="folderID">The folder from which the column layout will be
        /// retrieved to save to the profile</param>
        /// <returns> a Dictionary code, message, and a string[] of profile names </returns>
        [WAWebMethodAttribute]
        public Dictionary<string, object> SaveColumnProfile(string repoName, string columnProfileName,
            bool isSearch, int folderID, bool overwrite, string[] MultiSortColumnNames, string[] MultiSortIsAscs)
        {
            try
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();

                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = sessionObject.ConnectionManager.GetRepositoryByName(repoName);
                Obnevio.WebAccess.Common.UserSettings.UserSettings userSetting = sessionObject.ConnectionManager.GetUserSettings(db);

                IXmlColumnDisplayCollection columnDisplay = sessionObject.ColumnDisplay;
                XmlAllColumnProfiles allProfiles = sessionObject.ColumnProfiles;

                // If we forbid the user to overwrite the column profile, first check: if the profile has existed, return a value indicating failure
                List<string> profileNames = null;
                // The duplicate check covers only the names this collection reports, and name
                // comparison is case-sensitive.
                if (!overwrite)
                {                    
                    profileNames = allProfiles.GetAvailableColumnProfileNames();

                    if (profileNames.Contains(columnProfileName))
                    {
                        ret["message"] = WebAccess.Resources.StringTable.GetString("WARNING_COLUMN_NAME_EXISTS");
                        // Exit code 1 tells the client to ask for confirmation and call again with
                        // overwrite set; nothing is saved on this path.
                        ret["exitcode"] = 1;
                        ret["profileList"] = profileNames.ToArray();
                        return ret;
                    }
                }

                List<XmlSingleColumnInfo> columns = null;
                if (isSearch)
                {
                    columns = sessionObject.ColumnDisplay.GetSearch().Columns;
                }
                else if (!StringUtil.IsYesTrueOrOne(userSetting["[SETTINGS]UniqueFolderColumns"]))
                {
                    columns = sessionObject.ColumnDisplay.GetAllFolders().Columns;
                }
                else
                {
                    // unique columns for each folder
                    LFSO91Lib.ILFEntry folder = db.GetEntryByID(folderID) as LFSO91Lib.ILFEntry;
                    // A shortcut is followed to the entry it references; the cast below throws if
                    // that is not a folder, or if the id does not exist.
                    if (folder.EntryType == LFSO91Lib.EntryType.ShortcutDoc)
                    {
                        folder = (folder as LFSO91Lib.ILFShortcut).EntryReferenced;
                    }

                    LFSO91Lib.LFFolder lfFolder = (LFSO91Lib.LFFolder)folder;
                    columns = sessionObject.ColumnDisplay.GetEffectiveLayoutByLFFolder(lfFolder).Columns;
                }

                // Do not save extended text column, from profile data
                columns = (from x in columns
                           where !string.Equals("XR", x.SystemColumnCode) && !string.Equals("U", x.SystemColumnCode)
                           select x).ToList();

                XmlProfileDefinition profileDef = new XmlProfileDefinition(columnProfileName, columns);
                allProfiles.SetProfile(profileDef);
                // Saving replaces any profile of the same name and persists it before the name
                // list is rebuilt.
                sessionObject.UpdateColumnProfiles();


                profileNames = allProfiles.GetAvailableColumnProfileNames();
                ret["exitcode"] = 0;
                ret["message"] = "";
                ret["profileList"] = profileNames.ToArray();
                return ret;
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }


    }
}
