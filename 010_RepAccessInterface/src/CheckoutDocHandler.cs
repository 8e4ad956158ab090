using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.RepositoryAccess;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using WebAdminShared;
using System.IO;
using System.Security.Principal;

namespace RepAccessInterface
{
    /// <summary>
    /// Lists locked documents page by page for a jqGrid-style request and releases their locks.
    /// </summary>
    public class CheckoutDocHandler : ICheckoutDoc
    {
        /// <summary>
        /// Interface which differentiates webclient and web administration code by 
        /// abstracting what is essentially the similar functionality.
        /// </summary>
        private RepositoryConnection m_repConn;

        /// <summary>
        /// Internal constructor to create Checkout Document Handler class which
        /// manages checked out document related function calls.
        /// </summary>
        /// <param name="repConn">The repository connection</param>
        internal CheckoutDocHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        public CheckedOutDocument[] GetCheckedOutDocs(ref JqRequestData reqData)
        {
            List<CheckedOutDocument> webList = new List<CheckedOutDocument>();
            CheckoutDocParam param = GetParams(reqData.sidx, reqData.sord);

            // Get the listing of locked entries
            EntryLockListing entryLockListing = EntryLockListing.GetListing(1000, param.SortColumn, param.SortDirection, this.m_repConn.Session);
            //Calculate the start index, based on the pageIndex and pageSize
            reqData.page = Math.Max(1, reqData.page);
            // Rows are 1-based, e.g. page 3 with 20 rows starts at row 41.
            int startIndex = ((reqData.page - 1) * reqData.rows) + 1;
            //find out the total number of rows
            reqData.Total = entryLockListing.Count();

            // Trustee names already looked up, by SID
            Dictionary<SecurityIdentifier, string> trusteeNames = new Dictionary<SecurityIdentifier, string>();

            //Only the current page should be loaded, looping from start of the page to 
            //until the last row of the page or last row of the listing
            if (reqData.Total > 0)
            {
                // This call's result is unused; the loop fetches the same rows again.
                entryLockListing.GetRows(startIndex, reqData.rows);
                SessionLocale local = m_repConn.Session.GetSessionLocale();
                foreach (EntryLockListingRow row in entryLockListing.GetRows(startIndex, reqData.rows))
                {
                    CheckedOutDocument webItem = new CheckedOutDocument();

                    // SIDs are cached for this call only, so each trustee is looked up at most
                    // once per page.
                    if (trusteeNames.ContainsKey(row.Sid))
                    {
                        webItem.CheckedOutBy = trusteeNames[row.Sid];
                    }
                    else
                    {
                        AccountReference account = new AccountReference(row.Sid, m_repConn.Session);
                        string trusteeName;
                        if (account.TrusteeType == TrusteeType.Ldap)
                            trusteeName = account.LdapFriendlyName;
                        else
                            trusteeName = account.AccountName;
                        trusteeNames.Add(row.Sid, trusteeName);
                        webItem.CheckedOutBy = trusteeName;
                    }

                    webItem.Name = row.EntryName;
                    // Drops the last path segment, the entry name, e.g. "\A\B\doc" becomes "\A\B";
                    // an entry directly under the root gives an empty path.
                    int lIndex = row.Path.LastIndexOf("\\");
                    webItem.Path = row.Path.Substring(0, lIndex);

                    // Root path is empty currently
                    if (String.IsNullOrEmpty(webItem.Path))
                        webItem.Path = "\\";

                    webItem.DateCheckedOut = new WebDateTime()
                    {
                        LocaleFormatedTicks = local.Format(row.CreationTime, Obnevio.RepositoryAccess.LocaleFormat.DateTime),
                        Ticks = row.CreationTime.Ticks
                    };
                    webItem.Comment = row.Comment;
                    webItem.ID = row.EntryId.ToString();
                    webList.Add(webItem);
                }
            }
            return webList.ToArray();
        }

        // undoes the checkout of the documents
        public void UndoCheckout(int[] entryID)
        {
            // Unlocks and saves first, then undoes a version-control checkout and saves again;
            // both saves are needed for the two changes.
            foreach (int entry in entryID.ToArray())
            {
                DocumentInfo doc = Document.GetDocumentInfo(entry, m_repConn.Session);
                doc.Unlock();
                doc.Save();

                if (doc.IsUnderVersionControl && doc.IsCheckedOut)
                {
                    doc.UndoCheckOut(); // actual undo checkout
                }
                doc.Save();
            }
        }

        public CheckoutDocParam GetParams(string sidx, string sord)
        {
            CheckoutDocParam param = new CheckoutDocParam();

            // Determine how to sort our listing
            switch (sidx)
            {
                // Unknown or null column names fall back to sorting by entry name.
                case "Name":
                    param.SortColumn = PersistentLockColumn.EntryName;
                    break;
                case "Path":
                    param.SortColumn = PersistentLockColumn.Path;
                    break;
                case "DateCheckedOut":
                    param.SortColumn = PersistentLockColumn.CreationTime;
                    break;
                case "Comment":
                    param.SortColumn = PersistentLockColumn.Comment;
                    break;
                default:
                    param.SortColumn = PersistentLockColumn.EntryName;
                    break;
            }
            // Sort direction, ascending or descending
            param.SortDirection = (sord == "asc" ? SortDirection.Ascending : SortDirection.Descending);
            return param;
        }
    }

    public class CheckoutDocParam
    {
        public PersistentLockColumn SortColumn;
        public SortDirection SortDirection;
    }

}
