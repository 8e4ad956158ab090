/*
 * Shapes one page of grid data: the current page, total pages, total records, optional user data
 * and the rows of that page.
 */
using System;
using System.Collections.Generic;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class JqGrid<RowType>
    {
        public int page;                        // Current page
        public int total;                       // Total pages
        public int records;                     // Total records
        public Dictionary<string, object> userdata;
        /// <summary>
        /// Initialised to an empty list, so rows can be added without a null check.
        /// </summary>
        public List<JqGridRow<RowType>> rows = new List<JqGridRow<RowType>>();
    }
}
