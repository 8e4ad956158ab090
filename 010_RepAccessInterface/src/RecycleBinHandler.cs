using System;
using System.Linq;
using System.Collections.Generic;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdminResources.Properties;

namespace RepAccessInterface
{
    /// <summary>
    /// This class contains the function to communicate with RepositoryAccess to manage Recycle Bin.
    /// </summary>
    public class RecycleBinHandler : IRecycleBin
    {
        /// <summary>
        /// Connection whose session every call in this handler uses; it is set once by the
        /// constructor and never replaced here.
        /// </summary>
        RepositoryConnection m_repConn;

        internal RecycleBinHandler(RepositoryConnection repConn) { m_repConn = repConn; }

        #region IRecycleBin Members

        /// <summary>
        /// To populate Recycle Bin contents.
        /// </summary>
        /// <param name="reqData">Data used to retrieve Recycle Bin contents.</param>
        /// <returns>An array of RecycleBinEntrys. Each entry encapsulates the basic infomation of a recycle bin entry.</returns>
        public RecycleBinEntry[] GetContents(JqRequestData reqData)
        {
            List<RecycleBinEntry> RecyleBinList = new List<RecycleBinEntry>();

            // Unknown or empty sort columns fall back to Name, and any order other than exactly
            // "asc" sorts descending.
            RecycleBinParam param = GetParams(reqData.sidx, reqData.sord);

            // Create the record set.
            RecycleBinListing RecycleBinParam = RecycleBin.GetListing(param.RecycleBinColumn, param.SortDirection, m_repConn.Session);

            // Page numbers below 1 are raised to 1 so the start index never goes below the first
            // row.
            reqData.page = Math.Max(1, reqData.page);
            // Listing rows are 1-based: page 3 with 20 rows per page starts at row 41.
            int startIndex = (reqData.page - 1) * reqData.rows + 1;

            // Total is set on the request even when the listing is empty, so the grid can still
            // show a count of zero.
            reqData.Total = RecycleBinParam.Count();
            if (reqData.Total > 0)
            {
                // The locale is fetched once per call rather than once per row, and only when
                // there are rows to format.
                SessionLocale locale = m_repConn.Session.GetSessionLocale();

                foreach (RecycleBinListingRow item in RecycleBinParam.GetRowsData(startIndex, reqData.rows))
                {
                    RecycleBinEntry row = new RecycleBinEntry();
                    row.Name = item.Name;
                    row.Path = item.ParentPath;
                    row.EntryType = ConvertType(item.EntryType, item.ObjectType);
                    row.DeletingUser = item.DeleterName;
                    // Both a locale-formatted string and the raw ticks are kept, so the client can
                    // show the text and still sort or compare on the number.
                    row.DeletionDate = new WebDateTime() { LocaleFormatedTicks = locale.Format(item.DeletedTime, LocaleFormat.MonthDayYearTimeServer), Ticks = item.DeletedTime.Ticks };
                    row.Extension = item.Extension;
                    // PageCount is filled from PageNumber, while the ID below uses the PageCount
                    // member; the two are not the same value.
                    row.PageCount = item.PageNumber.ToString();
                    // Composite ID made from entry ID, page count and file ID, joined by
                    // underscores, for example "15_3_7".
                    row.ID = String.Format("{0}_{1}_{2}", item.EntryId, item.PageCount, item.FileId);

                    row.FileId = item.FileId;
                    row.ObjectType = (WebRecycleBinObjectType)item.ObjectType;
                    RecyleBinList.Add(row);
                }
            }

            return RecyleBinList.ToArray();
        }

        /// <summary>
        /// Convert RepositoryAccess.EntryType enum to WebAdminShared.DataObjects.WebEntryType enum.
        /// </summary>
        /// <param name="entryType">EntryType value which will be converted from.</param>
        /// <param name="recycleBinObjectType">RecycleBinObjectType value which will be used to determine whether the entry is an Electronic Document.</param>
        /// <returns>The corresponding WebEntryType value of the EntryType value.</returns>
        private static WebEntryType ConvertType(EntryType entryType, RecycleBinObjectType recycleBinObjectType)
        {
            // Departments and sections come back with entry type Document, so only the object type
            // tells them apart from documents.
            switch (entryType)
            {
                case EntryType.Document:
                    if (recycleBinObjectType == RecycleBinObjectType.Department)
                    {
                        return WebEntryType.Department;
                    }
                    else if (recycleBinObjectType == RecycleBinObjectType.Section)
                    {
                        return WebEntryType.Section;
                    }
                    else
                    {
                        return WebEntryType.Document;
                    }
                case EntryType.Folder:
                    return WebEntryType.Folder;
                case EntryType.Shortcut:
                    return WebEntryType.Shortcut;
                case EntryType.Tone:
                    return WebEntryType.Tone;
                // Entry types with no web counterpart map to Unknown instead of throwing an
                // exception.
                default: return WebEntryType.Unknown;
            }
        }

        /// <summary>
        /// Permanently remove a Recycle Bin entry from the current repository.
        /// </summary>
        /// <param name="entryList">An array of entries to be deleted.</param>
        /// <returns>true if successful; false otherwise.</returns>
        public bool PurgeEntries(WebRecycleBin[] entryList)
        {
            // Entries are purged one by one and the loop stops at the first failure, so entries
            // earlier in the array stay purged when it returns false.
            foreach (WebRecycleBin id in entryList)
            {

                RecycleBinListingRow row;

                // A page needs its file ID and the Page object type to find the row; every other
                // object is found by its ID alone.
                if (id.ObjectType != WebRecycleBinObjectType.DeletedPage)
                {
                    row = RecycleBinListingRow.ConstructRow(id.ID, m_repConn.Session);
                }
                else
                {
                    row = RecycleBinListingRow.ConstructRow(id.ID, id.FileId, RecycleBinObjectType.Page, m_repConn.Session);
                }

                if (!row.Purge())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Restore Recycle Bin entry backto the current repository.
        /// </summary>
        /// <param name="entryList">An array of entries to be restored.</param>
        public void RestoreEntries(WebRecycleBin[] entryList)
        {
            // Restores are not stopped by a failure in this loop; any exception thrown by a
            // restore call ends the loop, and the entries handled before it stay restored.
            foreach (WebRecycleBin entryRow in entryList)
            {
                RecycleBinListingRow row;

                if (entryRow.ObjectType != WebRecycleBinObjectType.DeletedPage)
                {
                    row = RecycleBinListingRow.ConstructRow(entryRow.ID, m_repConn.Session);

                    row.Restore(entryRow.Path);
                }
                else
                {
                    row = RecycleBinListingRow.ConstructRow(entryRow.ID, entryRow.FileId, RecycleBinObjectType.Page, m_repConn.Session);

                    // Pages restored through this method are always restored as a new document;
                    // RestorePages lets the caller choose the option.
                    row.RestorePageAsync(entryRow.Path, PageRestoreOption.RestoreAsNewDoc);
                }
            }
        }

        /// <summary>
        /// Restore a Page within a document back to the current repository.
        /// </summary>
        /// <param name="pageList">An array of Pages to be restored.</param>
        public void RestorePages(WebRecycleBin[] pageList)
        {
            foreach (WebRecycleBin page in pageList)
            {
                // The web object type is passed straight to ConstructRow, which relies on its
                // values lining up with the library's object type.
                RecycleBinListingRow row = RecycleBinListingRow.ConstructRow(page.ID, page.FileId, (RecycleBinObjectType)page.ObjectType, m_repConn.Session);

                // Every option except RestoreAsNewLocation is cast straight to PageRestoreOption,
                // so the two enums must keep matching values; only the new-location option also
                // needs a target location.
                if (page.PageRestore != (int)WebPageRestoreOption.RestoreAsNewLocation)
                {
                    row.RestorePageAsync(page.Path, (PageRestoreOption)page.PageRestore);
                }
                else
                {
                    row.RestorePageAsync(page.Path, PageRestoreOption.RestoreAsNewLocation, page.Location);
                }
            }
        }

        /// <summary>
        /// Map the grid sort column and sort order to Recycle Bin listing parameters.
        /// </summary>
        /// <param name="sidx">Name of the column to sort by.</param>
        /// <param name="sord">Sort order, "asc" for ascending.</param>
        /// <returns>The listing parameters.</returns>
        public RecycleBinParam GetParams(string sidx, string sord)
        {
            RecycleBinParam param = new RecycleBinParam();

            // The keys here are grid column names and must match the names the client sends; the
            // comparison is case-sensitive.
            switch (sidx)
            {
                case "Name":
                    param.RecycleBinColumn = RecycleBinColumn.Name;
                    break;
                case "Path":
                    param.RecycleBinColumn = RecycleBinColumn.ParentPath;
                    break;
                case "EntryType":
                    param.RecycleBinColumn = RecycleBinColumn.EntryType;
                    break;
                case "DeletingUser":
                    param.RecycleBinColumn = RecycleBinColumn.DeleterName;
                    break;
                case "DeletionDate":
                    param.RecycleBinColumn = RecycleBinColumn.DeletedTime;
                    break;
                case "PageCount":
                    param.RecycleBinColumn = RecycleBinColumn.PageCount;
                    break;
                case "Extension":
                    param.RecycleBinColumn = RecycleBinColumn.Extension;
                    break;
                default:
                    param.RecycleBinColumn = RecycleBinColumn.Name;
                    break;
            }

            // Only the exact lowercase string "asc" sorts ascending; null, "ASC" or any other
            // value sorts descending.
            param.SortDirection = sord == "asc" ? SortDirection.Ascending : SortDirection.Descending;
            return param;
        }

        /// <summary>
        /// Get recycle bin option such as enable, limit days and user has configure privilege.
        /// </summary>
        /// <returns>Web recycle bin option.</returns>
        public WebRecycleBinOptions GetRecycleBinConfigInfo()
        {
            // The configure privilege is read from the session at call time, so the client can
            // disable editing for users who lack it.
            RepositoryOptions repOption = Repository.GetOptions(m_repConn.Session);
            return new WebRecycleBinOptions()
            {
                EnableRecycleBin = repOption.UseRecycleBin,
                LimitDays = repOption.RecycleBinRetentionDays,
                HasReposConfig = m_repConn.Session.HasAnyPrivileges(Privileges.ConfigureRepository)
            };
        }

        /// <summary>
        /// Set recycle bin information.
        /// </summary>
        /// <param name="option">Web recycle bin option.</param>
        public void SetRecycleBinConfigInfo(WebRecycleBinOptions option)
        {
            // The current options are loaded first so that Save writes back every other option
            // unchanged and only the two recycle-bin settings differ.
            RepositoryOptions repOption = Repository.GetOptions(m_repConn.Session);
            repOption.UseRecycleBin = option.EnableRecycleBin;
            repOption.RecycleBinRetentionDays = option.LimitDays;
            repOption.Save();
        }

        /// <summary>
        /// Get recycle bin privileges information.
        /// </summary>
        /// <returns>Web recycle bin privileges.</returns>
        public WebRecycleBinPrivilege GetPriInfo()
        {
            // Each flag is true if the session holds the named privilege.
            return new WebRecycleBinPrivilege()
            {
                HasEntryAccess = m_repConn.Session.HasAnyPrivileges(Privileges.EntryAccess),
                HasReposConfig = m_repConn.Session.HasAnyPrivileges(Privileges.ConfigureRepository),
                HasPurgeEntry = m_repConn.Session.HasAnyPrivileges(Privileges.PurgeDeletedEntries),
            };
        }

        #endregion

    }
    /// <summary>
    /// Sort column and direction for a recycle-bin listing, as built by GetParams.
    /// </summary>
    public class RecycleBinParam
    {
        public RecycleBinColumn RecycleBinColumn;
        public SortDirection SortDirection;
    }
}
