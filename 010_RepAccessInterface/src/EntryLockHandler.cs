/*
 * Serves a paged, sortable grid of the repository's persistent entry locks, and releases locks
 * chosen from it. GetEntryLocks turns the grid's sort field and order into listing settings
 * through GetParams, fetches a listing and reads just the requested page. It converts each row by
 * resolving the locker's account name, taking the parent folder path and formatting the lock time.
 * It writes the corrected page number and the total back through the ref parameter. ReleaseLocks
 * takes rows of the same shape back and unlocks each entry with its id and lock token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WebAdminShared.DataObjects;
using Obnevio.RepositoryAccess;
using WebAdminShared.Interfaces;

namespace RepAccessInterface
{
    public class EntryLockHandler : IEntryLock
    {
        /// <summary>
        /// Every call in this class uses this connection's Session.
        /// </summary>
        private RepositoryConnection m_repConn;

        /// <summary>
        /// Initialize datasource manager
        /// </summary>
        /// <param name="repConn">RepositoryConnection</param>
        internal EntryLockHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Get all the entry locks on this repository
        /// </summary>
        /// <returns>array of entry lock</returns>
        public WebEntryLock[] GetEntryLocks(ref JqRequestData reqData)
        {
            List<WebEntryLock> entries = new List<WebEntryLock>();
            EntryLockParam param = GetParams(reqData.sidx, reqData.sord);

            //set arguments
            EntryLockListingSettings EntryLockListSetting = new EntryLockListingSettings();
            // Only persistent locks are listed, so paging and the total match the rows copied out below.
            EntryLockListSetting.PersistentLocksOnly = true;
            EntryLockListSetting.SortColumn = param.SortColumn;
            EntryLockListSetting.SortDirection = param.SortDirection;

            EntryLockListing entryList = EntryLockListing.GetListing(1000, EntryLockListSetting, m_repConn.Session);

            // The page is clamped to at least 1, and startRow is 1-based. For example, page 3 with
            // 20 rows gives startRow 41, which reads rows 41 to 60; page 0 is treated as page 1,
            // starting at row 1.
            reqData.page = Math.Max(1, reqData.page);
            int startRow = (reqData.page - 1) * reqData.rows + 1;
            // Caches SID-to-display-name lookups for this call, so each distinct account is
            // resolved once even when it holds many locks.
            Dictionary<System.Security.Principal.SecurityIdentifier, string> AccountNameResolver = new Dictionary<System.Security.Principal.SecurityIdentifier, string>();
            if(entryList.Count() > 0)
            {
                entryList.GetRows(startRow, reqData.rows);
                SessionLocale sessionLocale = m_repConn.Session.GetSessionLocale();
                foreach(EntryLockListingRow entryLockRow in entryList.GetRows(startRow, reqData.rows))
                {
                    if (entryLockRow.LockLifeTime == LockLifeTime.lfPersistentLock)
                    {
                        WebEntryLock data = new WebEntryLock();

                        // if cached, get it
                        string lockedByName;
                        if (AccountNameResolver.Keys.Contains(entryLockRow.Sid))
                        {
                            data.LockedBy = AccountNameResolver[entryLockRow.Sid];
                        }
                        else
                        {
                            AccountReference account = new AccountReference(entryLockRow.Sid, m_repConn.Session);

                            // LDAP users are shown by their friendly name, and every other trustee
                            // type by its account name.
                            if (account.TrusteeType == TrusteeType.LdapUser)
                                lockedByName = account.LdapFriendlyName;
                            else
                                lockedByName = account.AccountName;
                            AccountNameResolver.Add(entryLockRow.Sid, lockedByName);
                            data.LockedBy = lockedByName;
                        }

                        
                        data.Name = entryLockRow.EntryName;
                        // Path ends with the entry's own name, so cutting at the last backslash
                        // leaves the parent folder. For example, "\Docs\Report" becomes "\Docs",
                        // and "\Report" becomes "", which the next step turns into "\".
                        int lastSlashIndex = entryLockRow.Path.LastIndexOf(@"\");
                        data.Path = entryLockRow.Path.Substring(0, lastSlashIndex);


                        if (String.IsNullOrEmpty(data.Path))
                            data.Path = @"\";


                        // The lock time is formatted in the session's locale, and its raw ticks
                        // are kept next to the formatted text.
                        data.DateEntryLocked = new WebDateTime() { LocaleFormatedTicks = sessionLocale.Format(entryLockRow.CreationTime, LocaleFormat.DateTime), Ticks = entryLockRow.CreationTime.Ticks };
                        // The id is sent as text; ReleaseLocks parses it back with int.Parse, and
                        // Entry.Unlock needs the matching LockToken.
                        data.ID = entryLockRow.EntryId.ToString();
                        data.LockToken = entryLockRow.LockToken;
                
                        entries.Add(data);
                    }
                }
            }

            // Total counts all persistent locks in the repository, not only the current page.
            reqData.Total = entryList.Count();
            return entries.ToArray();
        }

        /// <summary>
        /// Release entry locks
        /// </summary>
        /// <param name="entrys">entry locks</param>
        public void ReleaseLocks(WebEntryLock[] entrys)
        {
            // Locks are released in array order; if one unlock throws, the loop stops and later
            // entries stay locked.
            foreach (WebEntryLock entry in entrys)
            {
                Entry.Unlock(int.Parse(entry.ID), entry.LockToken, m_repConn.Session);
            }
        }

        /// <summary>
        /// Maps grid column names to listing sort columns, and any unknown or null name falls back
        /// to entry name. "LockedBy" sorts by SID, not by the shown name. Any sord other than
        /// exactly "asc", including "ASC" or null, sorts descending.
        /// </summary>
        public EntryLockParam GetParams(string sidx, string sord)
        {
            EntryLockParam param = new EntryLockParam();

            //set sort column
            switch (sidx)
            {
                case "Name":
                    param.SortColumn = PersistentLockColumn.lfPersistentLockColumnEntryName;
                    break;
                case "Path":
                    param.SortColumn = PersistentLockColumn.lfPersistentLockColumnFullPath;
                    break;
                case "LockedBy":
                    param.SortColumn = PersistentLockColumn.lfPersistentLockColumnSid;
                    break;
                case "DateEntryLocked":
                    param.SortColumn = PersistentLockColumn.lfPersistentLockColumnCreationTime;
                    break;
                case "Comment":
                    param.SortColumn = PersistentLockColumn.lfPersistentLockColumnComment;
                    break;
                default:
                    param.SortColumn = PersistentLockColumn.lfPersistentLockColumnEntryName;
                    break;
            }

            //set sort order
            if (sord == "asc")
                param.SortDirection = SortDirection.lfSortDirectionAscending;
            else
                param.SortDirection = SortDirection.lfSortDirectionDescending;
            return param;
        }
    }

    /// <summary>
    /// Carries the sort column and direction from GetParams into the listing settings.
    /// </summary>
    public class EntryLockParam
    {
        public PersistentLockColumn SortColumn;
        public SortDirection SortDirection;
    }
}
