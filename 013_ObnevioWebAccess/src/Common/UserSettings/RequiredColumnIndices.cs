namespace Obnevio.WebAccess.Common.UserSettings
{
    /// <summary>
    /// Where the columns a listing always needs (to draw icons, links and flags) are in its rows;
    /// -1 for a column the listing does not hold.
    /// </summary>
    public class RequiredColumnIndices
    {
        public int idIndex = -1;
        public int nameIndex = -1;
        public int typeIndex = -1;
        public int extIndex = -1;
        public int flagIndex = -1;
        public int volIndex = -1;
        public int templateIndex = -1;
        public int entryColorIndex = -1;
        public int linkToIndex = -1;
        public int lockOwnerIndex = -1;
        public int plockOwnerIndex = -1;
        public int dispDateIndex = -1;
        public int isDispIndex = -1;
        public int numPagesIndex = -1;
        public int elecSizeIndex = -1;
        public int hitCountIndex = -1;
    }
}
