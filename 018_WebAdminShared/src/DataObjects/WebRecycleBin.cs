/*
 * Describes a recycle bin item with its path, file ID and object type, plus the bin's settings and
 * the caller's privilege flags. Unlike most classes here, none of these three is marked
 * Serializable.
 */
using System;

namespace WebAdminShared.DataObjects
{
    public class WebRecycleBin
    {
        public int ID;
        public string Path;
        public Int64 FileId;
        public WebRecycleBinObjectType ObjectType;
        public int PageRestore;
        public int Location;
    }

    public class WebRecycleBinOptions
    {
        public bool EnableRecycleBin;
        public int LimitDays;
        public bool HasReposConfig;
    }

    public class WebRecycleBinPrivilege
    {
        public bool HasEntryAccess;
        public bool HasReposConfig;
        public bool HasPurgeEntry;
    }
}
