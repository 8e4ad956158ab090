/*
 * Groups repository statistics: folder size and counts, logical and physical volume counts,
 * session counts and privilege flags, plus repository context flags and last login info.
 */
using System;

namespace WebAdminShared.DataObjects
{
    public class RepositoryStats
    {
        public FolderStats FoldersInfo;
        public WebVolumeStatus VolumesInfo;
        public SessionCounts SessionInfo;
        public bool AdminLockout;
        public bool PriConnection;
        public bool PriSearch;
        public bool HasManageRMPrivilege;
    }

    public class RepositoryContext
    {
        public bool IsSM;
        public bool HasPriConfigureSettings;
        public bool CanViewWatermark;
    }

    public class SessionCounts
    {
        public bool HasManageSessionPrivilege;
        public int FullFeatured;
        public int Retrieval;
    }

    public class WebVolumeStatus
    {
        public int LogicCount;
        public int PhysicalCount;
    }

    public class FolderStats
    {
        /// <summary>
        /// CurrentSize and ImageCount are 64-bit, while DocumentCount is a 32-bit Int32.
        /// </summary>
        public long CurrentSize;
        public Int32 DocumentCount;
        public Int64 ImageCount;
    }

    public class LastSessionLoginInfo
    {
        /// <summary>
        /// Login and logout times are strings, not DateTime values.
        /// </summary>
        public string LastLogIn;
        public string LastLogOut;
        public bool FirstLogin;
    }
}
