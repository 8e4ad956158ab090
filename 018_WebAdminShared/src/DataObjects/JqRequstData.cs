using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class JqRequestRow
    {
        public String ID;
    }

    [Serializable]
    public class JqRequestData
    {
        // Web originated
        public DataSetType q;                   // Data set queried
        /// <summary>
        /// jqGrid posts this flag as text, which is why it is a String rather than a bool.
        /// </summary>
        public String _search;                  // Search active?
        public String[] reservation;            // Search masks
        public String nd;                       // Time
        public int rows;                        // Records per page
        /// <summary>
        /// jqGrid pages start at 1. For example, with rows 20 and page 3, records 41 to 60 are
        /// requested.
        /// </summary>
        public int page;                        // Page number
        public String sidx;                     // Column to sort
        /// <summary>
        /// jqGrid sends "asc" or "desc" here.
        /// </summary>
        public String sord;                     // Sort order
        public int n_left;                      // Left position [Field, Template]
        public int n_right;                      // Right position [Field, Template]
        public int n_level;                      // Level [Folder]
        public int n_DataLevel;                  // Coding Counts
        public String nodeid;                   // Node id

        // Backend modification
        public String FieldName;                // Field search in Field
        public String SearchStr;                // Main search string
        public String Userdata;                 // Add userdata to request
        public int Total;
    }
}
