using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common
{
    /// <summary>The icon of a listed entry (file in Assets/images/icons) and its overlays, with their tooltips.</summary>
    public class IconParams
    {
        public string Src { get; set; }
        public string Tooltip { get; set; }
        public string LeftOverlay { get; set; }
        public string LeftOverlayTooltip { get; set; }
        public string RightOverlay { get; set; }
        public string RightOverlayTooltip { get; set; }
    }

    /// <summary>Entries: reading them by ID or path, their icons, and the lists of recent and remembered entries.</summary>
    public static class EntryHelper
    {
        /// <summary>How many recent documents and folders the settings keep.</summary>
        public const int NUM_RECENT_ITEMS = 10;
        const string IconFolder = "Assets/images/icons/";

        /// <summary>The entries, opened through the session's open entries; those of another kind are left out.</summary>
        public static List<T> GetEntries<T>(WebAccessSession session, string repositoryName, int[] entryIds, OpenOption openOption) where T : ILFEntry
        {
            return entryIds.Select(id => session.OpenEntries.OpenEntry(repositoryName, id, openOption, ShortcutOption.Semantic)).OfType<T>().ToList();
        }

        /// <summary>A folder given by its path or ID.</summary>
        public static LFFolder GetLFFolderEntry(LFDatabase database, string pathOrId)
        {
            int id;
            return (LFFolder)(int.TryParse(pathOrId, out id) ? database.GetEntryByID(id) : database.GetEntryByPath(pathOrId));
        }

        /// <summary>An entry given by a handle: its path, or its ID; a folder handle must name a folder.</summary>
        public static ILFEntry getEntryHandle(string handle, LFDocHandleType type, LFDatabase database)
        {
            int id;
            ILFEntry entry = int.TryParse(handle, out id) ? database.GetEntryByID(id) : database.GetEntryByPath(handle);
            if (type == LFDocHandleType.LFDocHandleType_Folder && !(entry is ILFFolder))
            {
                throw ConnectionManager.Error(LfErrorEnum.LF_E_PATH_INVALID, "'" + handle + "' is not a folder.");
            }
            return entry;
        }

        /// <summary>Puts a path ("repository\path") first in the user's recent documents or folders.</summary>
        public static void RecordRecentEntry(LFDatabase database, UserSettings.UserSettings settings, string path, bool isFolder)
        {
            Push(settings, isFolder ? "[RECENTITEMS]RecentFolder" : "[RECENTITEMS]RecentDocument", path, NUM_RECENT_ITEMS);
        }

        public static void RecordRecentEntry(Repository repository, UserSettings.UserSettings settings, string path, bool isFolder)
        {
            RecordRecentEntry(repository.DB, settings, path, isFolder);
        }

        /// <summary>Adds a path to the entries the user chose to remember (as many as [WEBACCESSMEMORY]MemorySize).</summary>
        public static void RememberEntry(UserSettings.UserSettings settings, string path, bool isFolder)
        {
            int size;
            if (!int.TryParse(settings["[WEBACCESSMEMORY]MemorySize"], out size) || size < 1)
            {
                size = NUM_RECENT_ITEMS;
            }
            Push(settings, isFolder ? "[WEBACCESSMEMORY]MemFolder" : "[WEBACCESSMEMORY]MemDocument", path, size);
        }

        /// <summary>Keeps the list "key1..keyN" most recent first, each path once.</summary>
        static void Push(UserSettings.UserSettings settings, string key, string path, int size)
        {
            List<string> paths = new List<string> { path };
            for (int i = 1; i <= size; i++)
            {
                string value = settings[key + i];
                if (!string.IsNullOrEmpty(value) && !string.Equals(value, path, StringComparison.OrdinalIgnoreCase))
                {
                    paths.Add(value);
                }
            }
            bool waited = settings.WaitToUpdate;
            settings.WaitToUpdate = true;
            for (int i = 1; i <= size; i++)
            {
                settings[key + i] = i <= paths.Count ? paths[i - 1] : null;
            }
            if (!waited)
            {
                settings.Update();
            }
        }

        #region Icons

        static string IconName(Entry_Type type, string extension, bool isRecordFolder, bool imageIcon)
        {
            if (type == Entry_Type.ENTRY_TYPE_FOLDER)
            {
                return isRecordFolder ? "recordfolder.gif" : "folder.gif";
            }
            if (type == Entry_Type.ENTRY_TYPE_SHORTCUT)
            {
                return "shortcut.gif";
            }
            if (!imageIcon && !string.IsNullOrEmpty(extension))
            {
                return "edoc_" + extension.TrimStart('.').ToLowerInvariant() + ".gif";
            }
            return "document.gif";
        }

        static string IconTooltip(Entry_Type type)
        {
            return StringTable.GetString(type == Entry_Type.ENTRY_TYPE_FOLDER ? "FOLDER" : type == Entry_Type.ENTRY_TYPE_SHORTCUT ? "SHORTCUT" : "DOCUMENT");
        }

        /// <summary>The icon of an entry, relative to the site: a folder, shortcut, document, or the type of its electronic file.</summary>
        public static string GetIconPathFromEntry(int entryId, LFDatabase database, HttpServerUtility server)
        {
            return GetIconPathFromEntry(entryId, false, database, server);
        }

        public static string GetIconPathFromEntry(int entryId, LFDatabase database, HttpServerUtility server, bool imageIcon)
        {
            return GetIconPathFromEntry(entryId, imageIcon, database, server);
        }

        public static string GetIconPathFromEntry(int entryId, LFDatabase database, HttpServerUtility server, bool imageIcon, bool resolveShortcut)
        {
            ILFEntry entry = (ILFEntry)database.GetEntryByID(entryId);
            if (resolveShortcut && entry is ILFShortcut)
            {
                entry = (ILFEntry)((ILFShortcut)entry).EntryReferenced;
            }
            return IconFolder + IconName(entry, imageIcon);
        }

        /// <summary>With <paramref name="imageIcon"/>, a document shows the image icon even when it has an electronic file.</summary>
        public static string GetIconPathFromEntry(int entryId, bool imageIcon, LFDatabase database, HttpServerUtility server)
        {
            return IconFolder + IconName((ILFEntry)database.GetEntryByID(entryId), imageIcon);
        }

        /// <summary>The icon from a listing row of the entry when one is given (else from the entry).</summary>
        public static string GetIconPathFromEntry(int entryId, LFDatabase database, HttpServerUtility server, HttpSessionState session, bool imageIcon,
            bool resolveShortcut, bool large, LFSingleEntryListing listing)
        {
            if (listing == null)
            {
                return GetIconPathFromEntry(entryId, database, server, imageIcon, resolveShortcut);
            }
            Entry_Type type = (Entry_Type)Convert.ToInt32(listing.get_DatumByColType(1, Column_Type.COLTYPE_ENTRY_TYPE));
            string extension = Convert.ToString(listing.get_DatumByColType(1, Column_Type.COLTYPE_ENTRY_EXTENSION));
            return IconFolder + IconName(type, extension, false, imageIcon);
        }

        static string IconName(ILFEntry entry, bool imageIcon)
        {
            LFDocument document = entry as LFDocument;
            string extension = document == null || document.ElectFile.IsEmpty ? null : document.ElectFile.Extension;
            ILFFolder folder = entry as ILFFolder;
            return IconName(entry.EntryType, extension, folder != null && folder.IsRecordFolder, imageIcon);
        }

        /// <summary>
        /// The icon of a listing row from its columns: entry type and flags, electronic file
        /// extension, locks (overlay on the left) and shortcut target (overlay on the right).
        /// </summary>
        public static IconParams GetIconFromListingParams(HttpServerUtility server, string flags, string extension, string volume, string template, string type,
            bool imageIcon, bool disableEdocIcons, bool colorByVolume, string persistentLockOwner, string currentUser, string lockOwner, string linkTo,
            string entryColor, string dispositionDate, string isDisposition)
        {
            // the listing gives the entry type by its name (a number is taken too)
            int typeNumber;
            Entry_Type entryType = int.TryParse(type, out typeNumber) ? (Entry_Type)typeNumber
                : new[] { Entry_Type.ENTRY_TYPE_FOLDER, Entry_Type.ENTRY_TYPE_SHORTCUT, Entry_Type.ENTRY_TYPE_SERIES }
                    .Where(t => StringTable.ColumnToString(t, Column_Type.COLTYPE_ENTRY_TYPE) == type).DefaultIfEmpty(Entry_Type.ENTRY_TYPE_DOCUMENT).First();
            int flagNumber;
            int.TryParse(flags, out flagNumber);
            bool recordFolder = (flagNumber & (int)EntryAttribute.EntryAttribute_IsRecordFolder) != 0;
            IconParams icon = new IconParams
            {
                Src = IconName(entryType, disableEdocIcons ? null : extension, recordFolder, imageIcon),
                Tooltip = IconTooltip(entryType)
            };
            if (!string.IsNullOrEmpty(persistentLockOwner))
            {
                bool mine = string.Equals(persistentLockOwner, currentUser, StringComparison.OrdinalIgnoreCase);
                icon.LeftOverlay = "../" + IconFolder + (mine ? "checkedoutbyme.gif" : "checkedout.gif");
                icon.LeftOverlayTooltip = string.Format("{0}: {1}", StringTable.GetString("CHECKED_OUT_BY"), persistentLockOwner);
            }
            else if (!string.IsNullOrEmpty(lockOwner))
            {
                icon.LeftOverlay = "../" + IconFolder + "locked.gif";
                icon.LeftOverlayTooltip = string.Format("{0}: {1}", StringTable.GetString("LOCKED_BY"), lockOwner);
            }
            if (entryType == Entry_Type.ENTRY_TYPE_SHORTCUT && !string.IsNullOrEmpty(linkTo))
            {
                icon.RightOverlay = "../" + IconFolder + "shortcutoverlay.gif";
                icon.RightOverlayTooltip = string.Format("{0}: {1}", StringTable.GetString("SHORTCUT"), linkTo);
            }
            else if (StringUtil.IsYesTrueOrOne(isDisposition))
            {
                icon.RightOverlay = "../" + IconFolder + "disposition.gif";
                icon.RightOverlayTooltip = string.Format("{0}: {1}", StringTable.GetString("FINAL_DISPOSITION_ELIGIBILITY_DATE"), dispositionDate);
            }
            return icon;
        }

        #endregion
    }
}
