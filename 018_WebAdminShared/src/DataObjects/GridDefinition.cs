/*
 * Stores which grid columns are hidden, which are shown and which exist, plus a column names
 * string and a data level.
 */
namespace WebAdminShared.DataObjects
{
    [System.Serializable]
    public class GridDefinition
    {
        public string[] colsHide;
        public string[] colsShow;
        public string[] colsAll;
        public string colNames;
        public int dataLevel;
    }
}
