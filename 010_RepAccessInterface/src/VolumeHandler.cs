/*
 * Adapts repository volume operations for the web admin layer: each public method reads or changes
 * volumes through the session in the RepositoryConnection and maps the results into WebAdminShared
 * data objects. Listing methods build WebVolume rows, including nested-set left and right numbers
 * for a tree view. Security methods load an access rule list into a field, then compute
 * per-trustee or effective rights from it by walking group and linked-account graphs. Long-running
 * changes such as attach, export, compression, encryption and checksum work start a LongOperation
 * and return its id, which callers poll with GetProgress and stop with CancelProgress. Several
 * fields carry state from one call to the next, so a method that fills the rule collection must
 * run before the private helpers that read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;

using System.Security.Principal;
using System.Text;

using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;

using Obnevio.RepositoryAccess.Audit;
using WebAdminUtil;
using ResourcesData = WebAdminResources.Properties.Resources;
using RepAccessWrapper;
using System.Threading;
using System.Reflection;

namespace RepAccessInterface
{
    /// <summary>
    /// Every repository call goes through the one RepositoryConnection passed to the constructor.
    /// The instance fields act as caches and scratch state shared between methods, so calls on one
    /// instance see each other's leftovers.
    /// </summary>
    public class VolumeHandler : IVolume
    {
        #region Private members

        /// <summary>
        /// Source of the Session used by every repository call; set once by the constructor and
        /// never replaced.
        /// </summary>
        private RepositoryConnection m_repConn;
        /// <summary>
        /// Holds the statistics from the most recent GetVolumes() or GetVolumesInfoByID call; each
        /// of those overwrites it per volume before reading it.
        /// </summary>
        private VolumeStatistics m_statistics;
        /// <summary>
        /// Single-entry cache behind GetVolumeInfo: holds the last VolumeInfo fetched through it,
        /// keyed by its Id.
        /// </summary>
        private VolumeInfo m_volumeInfo;
        /// <summary>
        /// Rule list read by GetRightsinfo and EnumTrusteeGroups, and through them by Travel.
        /// GetVolumeSecurityInfo, GetDefaultRightsInfo, GetVolumeRightsInfo and
        /// GetVolumeEffectiveRights each replace it before use, so the helpers always see the rules
        /// of the volume (or defaults) last loaded.
        /// </summary>
        private System.Collections.ReadOnlyCollectionBase m_authorizationRuleCollection;
        private VolumeRights m_volDefaultRights;
        /// <summary>
        /// Well-known Windows SIDs for Everyone and Creator Owner, compared against trustee SID
        /// strings.
        /// </summary>
        private const string EVERYONE_SID = "S-1-1-0";
        private const string CREATOR_SID = "S-1-3-0";
        private string m_defaultTrusteeID = "";
        /// <summary>
        /// Visited set for the recursive walks in Travel and HasAnyPriviliege; it is replaced with
        /// a new set before each walk so a cycle of group memberships or linked accounts ends
        /// instead of recursing without limit.
        /// </summary>
        private HashSet<SecurityIdentifier> m_arrivedGroup;
        /// <summary>
        /// SIDs of the non-user group and LDAP trustees named in the current rule list, filled by
        /// GetVolumeEffectiveRights; the walks follow an inherited group only when it is in this
        /// list.
        /// </summary>
        private List<SecurityIdentifier> m_trusteeGroups;

        /// <summary>
        /// Bit flags that the client combines in reqData.n_DataLevel; GetVolumes(JqRequestData)
        /// turns each set bit into the matching VolumeStatistics flag. Basic (0) sets no bit and so
        /// requests no statistics.
        /// </summary>
        private enum VolumeDataLevel
        {
            Basic = 0,
            DocCount = 1,
            PageCount = 2,
            FixedSize = 4,
            RemovableSize = 8,
            SizeOnDisk = 16
        }


        #endregion

        #region Private properties

        /// <summary>
        /// Returns the cached VolumeInfo when it already belongs to volid, so repeated calls for
        /// one volume reuse the same object (and its unsaved edits) instead of re-reading the
        /// repository. Throws a WebAdminException when no info can be obtained.
        /// </summary>
        private VolumeInfo GetVolumeInfo(int volid)
        {
            if (m_volumeInfo == null || m_volumeInfo.Id != volid)
            {
                // A different id, or an empty cache, replaces the cached object; the previous one
                // is dropped.
                m_volumeInfo = Volume.GetInfo(volid, m_repConn.Session);
            }
            if (m_volumeInfo == null)
            {
                throw new WebAdminShared.DataObjects.WebAdminException(ResourcesData.STR_VOLUMEINFO_IS_NULL);
            }
            return m_volumeInfo;
        }
        /// <summary>
        /// Fixed list of the individual rights whose effective state is reported. The position of
        /// each right is the index used in the effectList and isAllow arrays and in Travel, so
        /// reordering it reorders those results; a new array is built on each access.
        /// </summary>
        private VolumeRights[] m_volRights
        {
            get
            {
                VolumeRights[] volRights =
                {
                    VolumeRights.Browse,
                    VolumeRights.ViewDocuments,
                    VolumeRights.CreateFolders,
                    VolumeRights.CreateDocuments,
                    VolumeRights.Manage,
                    VolumeRights.Delete,
                    VolumeRights.Append
                };
                return volRights;
            }
        }


        #endregion

        /// <summary>
        /// Initializes a new instance of the VolumeHandler class.
        /// </summary>
        internal VolumeHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Maps a repository account to a web trustee type. Group trustees are split by SID:
        /// Everyone and Creator get their own types, then IsUser selects LocalGroup and otherwise
        /// LdapGroup; Ldap trustees become LocalUser when IsUser, else LdapUser.
        /// </summary>
        private WebAdminShared.DataObjects.WebTrusteeType FormattWebTrusteeType(AccountReference account)
        {
            if (account.TrusteeType == TrusteeType.Group)
            {
                if (account.ToSecurityIdentifier().Value.Equals(EVERYONE_SID))
                {
                    return WebAdminShared.DataObjects.WebTrusteeType.Everyone;
                }
                else if (account.ToSecurityIdentifier().Value.Equals(CREATOR_SID))
                {
                    return WebAdminShared.DataObjects.WebTrusteeType.Creator;
                }
                else if (account.IsUser)
                {
                    return WebAdminShared.DataObjects.WebTrusteeType.LocalGroup;
                }
                else
                {
                    return WebAdminShared.DataObjects.WebTrusteeType.LdapGroup;
                }
            }
            else if (account.TrusteeType == TrusteeType.Ldap)
            {
                if (account.IsUser)
                {
                    return WebAdminShared.DataObjects.WebTrusteeType.LocalUser;
                }
                else
                {
                    return WebAdminShared.DataObjects.WebTrusteeType.LdapUser;
                }
            }
            // Any other TrusteeType is converted by numeric value, so the web enum must keep the
            // same numbers for those members.
            return (WebAdminShared.DataObjects.WebTrusteeType)account.TrusteeType;
        }

        #region IVolume Implementation

        /// <summary>
        /// Get a collection of volumes
        /// </summary>
        /// <returns>A collection of volumes</returns>
        public WebAdminShared.DataObjects.WebVolume[] GetVolumes()
        {
            // Builds a flat list of disk, exported and logical volumes with full statistics,
            // skipping any volume whose info has no fixed path.
            List<WebAdminShared.DataObjects.WebVolume> volumes = new List<WebAdminShared.DataObjects.WebVolume>();

            VolumeInfoReader volumeInfoReader = Volume.EnumAll(VolumeReaderOptions.Disks | VolumeReaderOptions.Exported | VolumeReaderOptions.Logical, m_repConn.Session);
            foreach (VolumeInfo volume in volumeInfoReader)
            {
                WebAdminShared.DataObjects.WebVolume tempWebVol = new WebAdminShared.DataObjects.WebVolume();
                // Info is fetched again per id rather than using the enumerated item, so the row
                // reflects the full VolumeInfo.
                VolumeInfo volInfo = Volume.GetInfo(volume.Id, m_repConn.Session);
                // A volume without a fixed path is left out entirely; without this check
                // GetDirectoryRoot below would be given an empty path.
                if (string.IsNullOrEmpty(volInfo.FixedPath))
                {
                    continue;
                }
                // Separate statistics call supplies the fixed-file size and disk capacity and free
                // space; the per-volume GetStatistics below supplies counts and totals.
                m_statistics = Volume.GetVolumeStatistics(volume.Id, m_repConn.Session);

                tempWebVol.ID = volInfo.Id.ToString();
                tempWebVol.Name = volInfo.Name;
                tempWebVol.ServerName = m_repConn.Session.Repository.ServerName;
                tempWebVol.Repository = m_repConn.Session.Repository.Name;
                tempWebVol.FixPath = volInfo.FixedPath;
                tempWebVol.FixedSize = m_statistics.LiveFixedFileSize;
                tempWebVol.RemoveablePath = volInfo.RemovablePath;

                // volume statistics
                VolumeStatistics stats = volInfo.GetStatistics();
                // Counts and sizes here come from volInfo.GetStatistics() with no flags, unlike
                // the flag-driven request in the tree-view overload.
                tempWebVol.DocumentCount = stats.DocumentCount;
                tempWebVol.ImageCount = stats.PageCount;
                // Active size is the sum of live removable and live fixed file sizes, e.g. 300 +
                // 700 gives 1000.
                tempWebVol.ActiveSize = stats.LiveRemovableFileSize + stats.LiveFixedFileSize;
                tempWebVol.MaxActiveSize = volInfo.MaximumSize;
                tempWebVol.TotalSize = stats.SizeOnDisk;
                tempWebVol.IsEncrypted = volInfo.IsEncrypted;
                tempWebVol.EncryptionAlgorithm = (WebVolumeEncryptionAlgorithm)volInfo.EncryptionAlgorithm;
                tempWebVol.IsLocked = volInfo.IsLocked;

                tempWebVol.IsCompressed = volInfo.IsCompressed;
                tempWebVol.IsDisabled = volInfo.IsOffline;
                tempWebVol.IsReadonly = volInfo.IsReadOnly;
                tempWebVol.IsPermanent = volInfo.IsWriteOnce;

                tempWebVol.IsLogical = volInfo.VolumeType == VolumeType.Logical;
                // A logical volume with a positive maximum size is shown as rolling over; a
                // logical volume with size 0 and every physical volume are not.
                if (volInfo.VolumeType == VolumeType.Logical && volInfo.MaximumSize > 0L)
                {
                    tempWebVol.IsRollover = true;
                }
                else
                {
                    tempWebVol.IsRollover = false;
                }

                tempWebVol.FixPath = volInfo.FixedPath;
                tempWebVol.RemoveablePath = volInfo.RemovablePath;

                tempWebVol.Disk_Capacity = m_statistics.TotalDiskSpace;
                tempWebVol.Disk_Free_Space = m_statistics.FreeDiskSpace;
                // Reduces the fixed path to its drive root in lower case, e.g. "D:\Vols\V1"
                // becomes "d:\", so rows on the same disk share one key.
                tempWebVol.Disk_Path = Directory.GetDirectoryRoot(volInfo.FixedPath).ToLower();

                volumes.Add(tempWebVol);
            }
            return volumes.ToArray();
        }

        /// <summary>
        /// Get volume name list
        /// </summary>
        /// <returns>string array</returns>
        public string[] GetVolumeNames()
        {
            // Returns the names of the volumes chosen by VolumeReaderOptions.Requested, in
            // enumeration order.
            List<string> volumeNames = new List<string>();
            VolumeInfoReader volumeInfoReader = Volume.EnumAll(VolumeReaderOptions.Requested, m_repConn.Session);
            foreach (VolumeInfo volume in volumeInfoReader)
            {
                volumeNames.Add(volume.Name);
            }
            return volumeNames.ToArray();
        }

        /// <summary>
        /// Builds one level of a nested-set tree. With no nodeid it lists top-level disk, exported
        /// and logical volumes starting at n_left; with nodeid it lists the physical children of
        /// that logical volume, numbered from n_left + 1, and n_DataLevel selects which statistics
        /// are fetched.
        /// </summary>
        public WebAdminShared.DataObjects.WebVolume[] GetVolumes(JqRequestData reqData)
        {
            List<WebAdminShared.DataObjects.WebVolume> volumes = new List<WebAdminShared.DataObjects.WebVolume>();
            // nodeid must parse as an int when present; int.Parse throws a FormatException
            // otherwise.
            List<VolumeInfo> volumeInfoReader = !string.IsNullOrEmpty(reqData.nodeid) ?
                Volume.GetInfo(int.Parse(reqData.nodeid), m_repConn.Session).GetPhysicalVolumes().ToList() :
                Volume.EnumAll(VolumeReaderOptions.Disks | VolumeReaderOptions.Exported | VolumeReaderOptions.Logical, m_repConn.Session).ToList();
            // Children of an expanded node start one past the parent's left number; a top-level
            // list starts at the given left number itself.
            int currentNode = !string.IsNullOrEmpty(reqData.nodeid) ? reqData.n_left + 1 : reqData.n_left;
            if (!string.IsNullOrEmpty(reqData.nodeid))
            {
                // In this numbering k children of a node occupy parent.left + 1 through
                // parent.left + k + 1, so the parent's right number is left + k + 2. Example: a
                // logical volume at left 1 with 2 children must have right 5. A mismatch means the
                // client's tree is out of step with the repository, and the call fails with
                // WebVolumeException.
                int boundary = reqData.n_right - reqData.n_left;
                int factBoundary = volumeInfoReader.Count;
                if (boundary != factBoundary + 2)
                {
                    throw new WebAdminShared.DataObjects.WebVolumeException("");
                }
            }
            foreach (VolumeInfo volume in volumeInfoReader)
            {
                WebAdminShared.DataObjects.WebVolume tempWebVol = new WebAdminShared.DataObjects.WebVolume();

                tempWebVol.ID = volume.Id.ToString();
                tempWebVol.Name = volume.Name;
                tempWebVol.ServerName = m_repConn.Session.Repository.ServerName;
                tempWebVol.Repository = m_repConn.Session.Repository.Name;

                // Translates the requested level bits into statistics flags. Example: n_DataLevel
                // 18 (16 + 2) requests SizeOnDisk and PageCount only, so document counts and file
                // sizes stay 0.
                VolumeStatistics.Flags flag = 0;
                if (HasDataLevel(reqData.n_DataLevel, (int)VolumeDataLevel.SizeOnDisk)) flag |= VolumeStatistics.Flags.SizeOnDisk;
                if (HasDataLevel(reqData.n_DataLevel, (int)VolumeDataLevel.FixedSize)) flag |= VolumeStatistics.Flags.FixedFileSize;
                if (HasDataLevel(reqData.n_DataLevel, (int)VolumeDataLevel.RemovableSize)) flag |= VolumeStatistics.Flags.RemovableFileSize;
                if (HasDataLevel(reqData.n_DataLevel, (int)VolumeDataLevel.PageCount)) flag |= VolumeStatistics.Flags.PageCount;
                if (HasDataLevel(reqData.n_DataLevel, (int)VolumeDataLevel.DocCount)) flag |= VolumeStatistics.Flags.DocumentCount;

                // With no flag requested the statistics call is skipped and the count and size
                // fields keep their defaults.
                if (flag != 0)
                {
                    VolumeStatistics VolInfo = volume.GetStatistics(flag);
                    tempWebVol.DocumentCount = VolInfo.LiveDocumentCount;
                    tempWebVol.ImageCount = VolInfo.LivePageCount;
                    tempWebVol.ActiveSize = VolInfo.LiveFixedFileSize + VolInfo.LiveRemovableFileSize;
                    // MaxActiveSize is filled from the same live fixed plus removable sum as
                    // ActiveSize.
                    tempWebVol.MaxActiveSize = VolInfo.LiveFixedFileSize + VolInfo.LiveRemovableFileSize;
                    tempWebVol.TotalSize = VolInfo.SizeOnDisk;
                }

                tempWebVol.IsEncrypted = volume.IsEncrypted;
                tempWebVol.EncryptionAlgorithm = (WebVolumeEncryptionAlgorithm)volume.EncryptionAlgorithm;
                tempWebVol.IsLocked = volume.IsLocked;

                tempWebVol.IsCompressed = volume.IsCompressed;
                tempWebVol.IsDisabled = volume.IsOffline;
                tempWebVol.IsReadonly = volume.IsReadOnly;
                tempWebVol.IsDataChecksummed = volume.IsDataChecksummed;
                tempWebVol.IsPermanent = volume.IsWriteOnce;

                // A session holding every volume privilege is reported as FullControl without
                // asking for per-volume rights; otherwise the repository's effective rights are
                // cast by numeric value to WebVolumeRight.
                tempWebVol.EffectiveRights = m_repConn.Session.HasAllPrivileges(Privileges.Volumes) ?
                    WebAdminShared.DataObjects.WebVolumeRight.FullControl : 
                    (WebVolumeRight)Volume.GetEffectiveRights(volume.Id, m_repConn.Session);

                tempWebVol.IsLogical = volume.VolumeType == VolumeType.Logical;
                if (volume.VolumeType == VolumeType.Logical && volume.MaximumSize > 0L)
                {
                    tempWebVol.IsRollover = true;
                }
                else
                {
                    tempWebVol.IsRollover = false;
                }

                tempWebVol.FixPath = volume.FixedPath;
                tempWebVol.RemoveablePath = volume.RemovablePath;

                // Children sit one level below the expanded node; top-level rows keep the
                // requested level.
                tempWebVol.Level = !string.IsNullOrEmpty(reqData.nodeid) ? reqData.n_level + 1 : reqData.n_level;
                tempWebVol.LeftNode = currentNode;

                // A logical volume reserves one number per physical child plus one, so its
                // children can be expanded later inside its range. Example: currentNode 1 and 2
                // children gives left 1, currentNode 4, then right 5, and the next row starts at
                // 5.
                if (((object)volume.VolumeType).Equals(VolumeType.Logical))
                {
                    currentNode += volume.GetPhysicalVolumes().Count() + 1;
                }
                // Pre-increment: a physical row gets right = left + 1, and the next row's left
                // equals this row's right.
                tempWebVol.RightNode = ++currentNode;

                // Only logical volumes can be expanded; every other row is a leaf.
                tempWebVol.IsLeaf = !tempWebVol.IsLogical ? true : false;
                tempWebVol.IsExpand = false;

                // Checkbox key is "ID:level" using the request's n_level, e.g. "7:0", not the
                // row's Level value.
                tempWebVol.CheckBox =
                    string.Format("{0}:{1}", tempWebVol.ID, reqData.n_level);

                volumes.Add(tempWebVol);
            }
            return volumes.ToArray();
        }

        /// <summary>
        /// Returns the repository's effective-reason list for the session's own user identity,
        /// passing 20 as the second argument.
        /// </summary>
        public EffectiveInfo[] GetVolumeEffectiveReasons()
        {
            RepAccessWrapper.WebAdminTrusteeAudit webAdminTrusteeAudit = new RepAccessWrapper.WebAdminTrusteeAudit(m_repConn.Session);
            return webAdminTrusteeAudit.GetEffectiveReasons(m_repConn.Session.UserIdentity.Value, 20);
        }

        /// <summary>
        /// Get Logical and Physical Volume Counts
        /// </summary>
        /// <returns>WebVolume count</returns>
        public WebAdminShared.DataObjects.WebVolumeStatus GetVolCounts()
        {

            // Counts logical and physical volumes among disks, exported and logical ones; a volume
            // of any other type adds to neither count.
            VolumeInfoReader volumeInfoReader = Volume.EnumAll(VolumeReaderOptions.Disks | VolumeReaderOptions.Exported | VolumeReaderOptions.Logical, m_repConn.Session);
            int logicCount = 0, physicalCount = 0;
            foreach (VolumeInfo volume in volumeInfoReader)
            {
                // Both lookups go through GetVolumeInfo, so the second call for the same id hits
                // the cache.
                logicCount = GetVolumeInfo(volume.Id).VolumeType == VolumeType.Logical ? logicCount + 1 : logicCount;
                physicalCount = GetVolumeInfo(volume.Id).VolumeType == VolumeType.Physical ? physicalCount + 1 : physicalCount;
            }
            WebAdminShared.DataObjects.WebVolumeStatus result = new WebAdminShared.DataObjects.WebVolumeStatus();
            result.LogicCount = logicCount;
            result.PhysicalCount = physicalCount;
            return result;
        }

        /// <summary>
        /// True when the session holds at least one of the volume privileges.
        /// </summary>
        public bool GetVolumePrivilege()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.Volumes);
        }

        /// <summary>
        /// Reports what the session may do on the volume screens. For volID 0 no volume is read:
        /// EffectRights is 0 and IsLogical is false.
        /// </summary>
        public WebAdminShared.DataObjects.WebVolumeContext GetViewSecurityPri(int volID)
        {
            WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName);
            WebAdminShared.DataObjects.WebVolumeContext result = new WebAdminShared.DataObjects.WebVolumeContext();
            result.Volume = m_repConn.Session.HasAnyPrivileges(Privileges.Volumes);
            result.ConfigureSearch = m_repConn.Session.HasAnyPrivileges(Privileges.ConfigureSearch);
            // Effective rights are returned as the raw int from the repository.
            result.EffectRights = volID != 0 ? (int)Volume.GetEffectiveRights(volID, m_repConn.Session) : 0;
            result.IsLogical = (volID != 0) ? ((object)GetVolumeInfo(volID).VolumeType).Equals(VolumeType.Logical) : false;
            return result;
        }

        /// <summary>
        /// Builds the detail view of one volume: identity, locale-formatted dates, counts,
        /// encryption and storage flags, paths, sizes, rollover settings and the caller's rights.
        /// Statistics are stored in m_statistics first and read from there.
        /// </summary>
        public WebAdminShared.DataObjects.WebVolume GetVolumesInfoByID(int volID)
        {
            WebAdminShared.DataObjects.WebVolume result = new WebAdminShared.DataObjects.WebVolume();
            VolumeInfo volInfo = Volume.GetInfo(volID, m_repConn.Session);
            m_statistics = Volume.GetVolumeStatistics(volID, m_repConn.Session);
            result.Name = volInfo.Name;
            result.ID = volID.ToString();
            result.IsLogical = ((object)volInfo.VolumeType).Equals(VolumeType.Logical);

            SessionLocale locale = m_repConn.Session.GetSessionLocale();
            // Each date carries both a display string formatted in the session locale and the raw
            // DateTime ticks.
            result.NewestDocumentCreation = new WebAdminShared.DataObjects.WebDateTime() { LocaleFormatedTicks = locale.Format(m_statistics.NewestDocumentCreation, LocaleFormat.ShortDateLongTime), Ticks = m_statistics.NewestDocumentCreation.Ticks };
            result.OldestLiveDocument = new WebAdminShared.DataObjects.WebDateTime() { LocaleFormatedTicks = locale.Format(m_statistics.OldestDocumentCreation, LocaleFormat.ShortDateLongTime), Ticks = m_statistics.OldestDocumentCreation.Ticks };
            result.LiveLastModified = new WebAdminShared.DataObjects.WebDateTime() { LocaleFormatedTicks = locale.Format(m_statistics.MostRecentModification, LocaleFormat.ShortDateLongTime), Ticks = m_statistics.MostRecentModification.Ticks };
            result.DocumentCount = m_statistics.LiveDocumentCount;
            result.UniqueTemplateCount = m_statistics.LiveUniqueTemplateCount;
            result.PageCount = m_statistics.LivePageCount;

            result.IsEncrypted = volInfo.IsEncrypted;
            result.EncryptionAlgorithm = (WebVolumeEncryptionAlgorithm)volInfo.EncryptionAlgorithm;
            result.IsLocked = volInfo.IsLocked;
            result.IsCompressed = volInfo.IsCompressed;
            result.IsDataChecksummed = volInfo.IsDataChecksummed;

            result.MaximumSize = volInfo.MaximumSize;

            result.EffectRights = (int)Volume.GetEffectiveRights(volInfo.Id, m_repConn.Session);
            if (((object)volInfo.VolumeType).Equals(VolumeType.Logical))
            {
                // Rollover fields are filled only for logical volumes; physical volumes leave them
                // at their defaults.
                result.IsRollover = volInfo.MaximumSize > 0L ? true : false;
                // Rollover base date ticks are sent relative to 1970-01-01, still in 100 ns units:
                // 1970-01-02 becomes 864000000000. SetVolumeInfo adds the same offset back, so the
                // two must change together.
                result.RolloverBaseDate =
                    new WebAdminShared.DataObjects.WebDateTime()
                        {
                            LocaleFormatedTicks = locale.Format(volInfo.RolloverBaseDate, LocaleFormat.ShortDateLongTime),
                            Ticks = volInfo.RolloverBaseDate.Ticks - new DateTime(1970, 01, 01).Ticks
                        };
                result.RolloverPeriod = volInfo.RolloverPeriod;
                result.RolloverUnit = (WebVolumeRolloverUnit)volInfo.RolloverUnit;
            }

            result.IsDisabled = volInfo.IsOffline;
            result.IsReadonly = volInfo.IsReadOnly;
            result.IsPermanent = volInfo.IsWriteOnce;

            result.FixPath = volInfo.FixedPath;
            result.RemoveablePath = volInfo.RemovablePath;

            result.IsImageFixed = volInfo.IsImageFixed;
            result.IsTextFixed = volInfo.IsTextFixed;
            result.IsEDocFixed = volInfo.IsEDocFixed;

            result.FixedFileCount = m_statistics.FixedFileCount;
            result.FixedSize = m_statistics.LiveFixedFileSize;

            result.RemovableFileCount = m_statistics.RemovableFileCount;
            result.RemovableSize = m_statistics.LiveRemovableFileSize;

            // Max active size is the live fixed plus live removable file size, not
            // volInfo.MaximumSize, which is returned separately above.
            result.MaxActiveSize = m_statistics.LiveFixedFileSize + m_statistics.LiveRemovableFileSize;
            result.HasPriVolume = m_repConn.Session.HasAnyPrivileges(Privileges.Volumes);
            return result;
        }

        /// <summary>
        /// Returns the physical children of a logical volume as rows of [name, id string, live
        /// fixed + removable size]; for a physical volume ChildVolumes stays an empty ArrayList.
        /// </summary>
        public WebAdminShared.DataObjects.WebVolume GetLogicVolumeChildrenInfo(int volID)
        {
            WebAdminShared.DataObjects.WebVolume result = new WebAdminShared.DataObjects.WebVolume();
            VolumeInfo volInfo = Volume.GetInfo(volID, m_repConn.Session);
            result.ChildVolumes = new ArrayList();
            if (((object)volInfo.VolumeType).Equals(VolumeType.Logical))
            {
                VolumeInfoReader volumeInfoReader = volInfo.GetPhysicalVolumes();
                VolumeStatistics volumeStatistics = null;
                foreach (VolumeInfo physicalVolume in volumeInfoReader)
                {
                    // Statistics are looked up by volume name here, not by id.
                    volumeStatistics = Volume.GetVolumeStatistics(physicalVolume.Name, m_repConn.Session);
                    result.ChildVolumes.Add(new ArrayList() { physicalVolume.Name, physicalVolume.Id.ToString(), volumeStatistics.LiveFixedFileSize + volumeStatistics.LiveRemovableFileSize });
                }
            }
            return result;
        }

        /// <summary>
        /// Lists every trustee on a volume's access rules (or on the defaults for new volumes) with
        /// its allow and deny rights, one row per SID, plus the caller's own rights on that volume.
        /// </summary>
        public WebAdminShared.DataObjects.WebVolumeSecurityInfo GetVolumeSecurityInfo(int id)
        {
            WebAdminShared.DataObjects.WebVolumeRight rights;
            // Id 0 means the default access control applied to new volumes. The caller is then
            // reported as having FullControl rights over it.
            if (id == 0)
            {
                // The loaded rules stay in m_authorizationRuleCollection after the call.
                m_authorizationRuleCollection = Volume.GetDefaultAccessControl(m_repConn.Session).GetAccessRules();
                rights = WebAdminShared.DataObjects.WebVolumeRight.FullControl;
            }
            else
            {
                m_authorizationRuleCollection = Volume.GetInfo(id, m_repConn.Session).GetAccessControl().GetAccessRules();
                rights = (WebVolumeRight)Volume.GetEffectiveRights(id, m_repConn.Session);
            }

            List<WebAdminShared.DataObjects.WebVolumeSecurity> trusteeList = new List<WebAdminShared.DataObjects.WebVolumeSecurity>();
            // SID strings already turned into rows; later rules for the same SID update that row
            // instead of adding another.
            ArrayList arrivedTrustees = new ArrayList();
            foreach (AuthorizationRule aclEntry in m_authorizationRuleCollection)
            {
                // Every entry is cast to VolumeAccessRule; the identity is translated to a SID so
                // both account names and SIDs compare as SID strings.
                SecurityIdentifier sid = (SecurityIdentifier)((VolumeAccessRule)aclEntry).IdentityReference.Translate(typeof(SecurityIdentifier));
                WebAdminShared.DataObjects.VolumeAssignRight assignRght = new WebAdminShared.DataObjects.VolumeAssignRight();
                VolumeAccessRule volumeAsl = (VolumeAccessRule)aclEntry;
                // A rule carries either allow or deny rights, so only the matching half of the new
                // VolumeAssignRight is set.
                if (volumeAsl.AccessControlType == AccessControlType.Allow)
                {
                    assignRght.Allow = (WebVolumeRight)volumeAsl.VolumeRights;
                }
                else
                {
                    assignRght.Deny = (WebVolumeRight)volumeAsl.VolumeRights;
                }
                if (!arrivedTrustees.Contains(sid.Value))
                {
                    arrivedTrustees.Add(sid.Value);
                    AccountReference account = new AccountReference(sid, m_repConn.Session);
                    // The group named "Everyone" keeps its account name; every other trustee goes
                    // to the else branch, where LDAP trustees show their friendly name.
                    if (((object)account.TrusteeType).Equals(TrusteeType.Group) && account.AccountName.Equals("Everyone"))
                    {
                        trusteeList.Add(new WebAdminShared.DataObjects.WebVolumeSecurity()
                        {
                            Sid = sid.Value,
                            AccountName = account.AccountName,
                            Type = FormattWebTrusteeType(account),
                            rights = assignRght
                        });
                    }
                    else
                    {
                        trusteeList.Add(new WebAdminShared.DataObjects.WebVolumeSecurity()
                        {
                            Sid = sid.Value,
                            AccountName = ((object)account.TrusteeType).Equals(TrusteeType.Ldap) ? account.LdapFriendlyName : account.AccountName,
                            Type = FormattWebTrusteeType(account),
                            rights = assignRght
                        });
                    }
                }
                else
                {
                    // The row was created by an earlier rule for this SID. The matching Allow or
                    // Deny value is replaced, not combined, so with two allow rules for one SID
                    // the later one wins.
                    WebAdminShared.DataObjects.WebVolumeSecurity updreght = trusteeList.Find(v => v.Sid == sid.Value);
                    if (volumeAsl.AccessControlType == AccessControlType.Allow)
                    {
                        updreght.rights.Allow = (WebVolumeRight)volumeAsl.VolumeRights;
                    }
                    else
                    {
                        updreght.rights.Deny = (WebVolumeRight)volumeAsl.VolumeRights;
                    }
                }
            }

            // The default access control (id 0) has no volume, so its name is empty.
            return
                new WebAdminShared.DataObjects.WebVolumeSecurityInfo()
                {
                    ID = id,
                    Name = id == 0 ? "" : Volume.GetInfo(id, m_repConn.Session).Name,
                    List = trusteeList.ToArray(),
                    Rights = rights
                };
        }

        /// <summary>
        /// Get volume trustees' rights by TID
        /// </summary>
        /// <param name="trusteeID">Trustee ID</param>
        /// <returns>VolFullPrivilege instance</returns>
        private WebAdminShared.DataObjects.VolumeAssignRight GetRightsinfo(string trusteeID)
        {
            // Collects the rights of one trustee from whatever rules are currently in
            // m_authorizationRuleCollection; the caller must load that field first.
            WebAdminShared.DataObjects.VolumeAssignRight assignRght = new WebAdminShared.DataObjects.VolumeAssignRight();
            foreach (AuthorizationRule aclEntry in m_authorizationRuleCollection)
            {
                SecurityIdentifier sid = (SecurityIdentifier)((VolumeAccessRule)aclEntry).IdentityReference.Translate(typeof(SecurityIdentifier));
                // SID strings are compared exactly; rules for other trustees are ignored.
                if (trusteeID == sid.Value) // TID is valid
                {
                    VolumeAccessRule volumeAsl = (VolumeAccessRule)aclEntry;
                    // When several rules match, the last allow rule sets Allow and the last deny
                    // rule sets Deny.
                    if (volumeAsl.AccessControlType == AccessControlType.Allow)
                    {
                        assignRght.Allow = (WebVolumeRight)volumeAsl.VolumeRights;
                    }
                    else
                    {
                        assignRght.Deny = (WebVolumeRight)volumeAsl.VolumeRights;
                    }
                }
            }
            // With no matching rule both Allow and Deny keep their initial values.
            return assignRght;// a new instance on initialize status
        }

        /// <summary>
        /// Get volume default trustees' rights by TID
        /// </summary>
        /// <param name="trusteeID">Volume default trustee ID</param>
        /// <returns>WebVolumeRights instance</returns>
        public WebAdminShared.DataObjects.VolumeAssignRight GetDefaultRightsInfo(string trusteeID)
        {
            // Loads the default rules for new volumes into the shared field, then reads one
            // trustee from them.
            m_authorizationRuleCollection = Volume.GetDefaultAccessControl(m_repConn.Session).GetAccessRules();
            return GetRightsinfo(trusteeID);
        }

        /// <summary>
        /// Get volume trustees' rights by TID
        /// </summary>
        /// <param name="trusteeID">Volume trustee ID</param>
        /// <param name="id">Volume ID</param>
        /// <returns>WebVolumeRights instance</returns>
        public WebAdminShared.DataObjects.VolumeAssignRight GetVolumeRightsInfo(string trusteeID, int id)
        {
            // Loads the rules of volume id into the shared field, then reads one trustee from
            // them.
            m_authorizationRuleCollection = Volume.GetInfo(id, m_repConn.Session).GetAccessControl().GetAccessRules();
            return GetRightsinfo(trusteeID);
        }

        public string[] GetVolumeLongOperations()
        {
            // Returns ids of export, import, legacy export and document verification operations
            // that belong to this session; other sessions' operations and other types are left
            // out.
            List<string> result = new List<string>();
            LongOperationReader longOpReader = Repository.EnumLongOperations(m_repConn.Session);
            foreach (LongOperation longOp in longOpReader)
            {
                if (longOp.Type == OperationType.ExportVolume ||
                    longOp.Type == OperationType.ImportVolume ||
                    longOp.Type == OperationType.LegacyExportVolume ||
                    longOp.Type == OperationType.DocumentVerification)
                {
                    // Ownership is matched by session id, so operations started by other sessions
                    // are not returned.
                    if (longOp.Session.SessionId == m_repConn.Session.Id)
                        result.Add(longOp.Id.ToString());
                }
            }
            return result.ToArray();
        }


        /// <summary>
        /// Replaces the whole rule list of a volume (or of the defaults when id is 0) with the
        /// given trustee rights, saves it, then returns the fresh security view.
        /// </summary>
        public WebAdminShared.DataObjects.WebVolumeSecurityInfo SetVolumeRightsInfo(int id, WebAdminShared.DataObjects.WebVolumeTrusteeRights[] rights)
        {
            VolumeSecurity volSecurity = null;
            VolumeInfo volInfo = null;
            if (id == 0)
            {
                volSecurity = Volume.GetDefaultAccessControl(m_repConn.Session);
            }
            else
            {
                volInfo = Volume.GetInfo(id, m_repConn.Session);
                volSecurity = volInfo.GetAccessControl();
            }
            // Remove all access rules.
            foreach (VolumeAccessRule tempRule in volSecurity.GetAccessRules())
            {
                volSecurity.RemoveAccessRule(tempRule);
            }
            // Assign the given access rules.
            foreach (WebAdminShared.DataObjects.WebVolumeTrusteeRights entity in rights)
            {
                // Each trustee may produce up to two rules, one allow and one deny; a trustee with
                // both set to None gets no rule and so loses all access entries.
                if (entity.Rights.Allow != WebAdminShared.DataObjects.WebVolumeRight.None)
                {
                    // entity.Sid must be a valid SID string; the SecurityIdentifier constructor
                    // throws otherwise.
                    volSecurity.SetAccessRule(
                        new VolumeAccessRule(
                            new SecurityIdentifier(entity.Sid), (VolumeRights)entity.Rights.Allow, AccessControlType.Allow));
                }

                if (entity.Rights.Deny != WebAdminShared.DataObjects.WebVolumeRight.None)
                {
                    volSecurity.SetAccessRule(
                        new VolumeAccessRule(
                            new SecurityIdentifier(entity.Sid), (VolumeRights)entity.Rights.Deny, AccessControlType.Deny));
                }
            }

            // Defaults are written through the repository's default setter; a volume needs
            // SetAccessControl followed by Save for the change to persist.
            if (id == 0)
            {
                Volume.SetDefaultAccessControl(volSecurity, m_repConn.Session);
            }
            else
            {
                volInfo.SetAccessControl(volSecurity);
                volInfo.Save();
            }

            // Re-reading through GetVolumeSecurityInfo returns what the repository now holds and
            // also reloads m_authorizationRuleCollection.
            return GetVolumeSecurityInfo(id);
        }

        /// <summary>
        /// Get effective info of trustees to reflect the effective rights of a volume
        /// </summary>
        /// <param name="trusteeID">The Sid which is get from a Volume Trustee</param>
        /// <param name="isDefaultSecurity">True : volume default secruity , False : volume security</param>
        /// <returns>VolumeSecurityEffectInfo class instance</returns>
        private WebAdminShared.DataObjects.VolumeEffectRights GetWebadminVolumeEffectiveRights(string trusteeID, bool isDefaultSecurity)
        {
            // Computes which of the seven rights a trustee effectively gets on the rules already
            // loaded in m_authorizationRuleCollection, listing for each right every account that
            // grants or denies it, and whether the trustee holds the volume privilege through
            // itself or its groups.
            SecurityIdentifier sid = new SecurityIdentifier(trusteeID);
            AccountReference account = new AccountReference(sid, m_repConn.Session);
            AccountReference everyone = new AccountReference(new SecurityIdentifier(EVERYONE_SID), m_repConn.Session);
            AccountReference creator = new AccountReference(new SecurityIdentifier(CREATOR_SID), m_repConn.Session);

            WebAdminShared.DataObjects.WebVolumeRight allow = 0;
            WebAdminShared.DataObjects.WebVolumeRight deny = 0;

            // New visited set so this walk does not stop at accounts reached by an earlier call.
            m_arrivedGroup = new HashSet<SecurityIdentifier>();
            EffectiveTrusteeList[] effectList = new EffectiveTrusteeList[m_volRights.Length];
            // Tri-state per right: -1 no rule seen, 1 allowed, 0 denied. Travel fills it in one
            // pass over all reached accounts.
            int[] isAllow = new int[m_volRights.Length];
            for (int i = 0; i < m_volRights.Length; i++)
            {
                effectList[i] = new EffectiveTrusteeList();
                isAllow[i] = -1; // may be no right for a group or a user
            }

            // Everyone's rules apply to every trustee, so they are walked first unless the trustee
            // is Everyone itself, which is walked once below.
            if (!string.Equals(trusteeID, EVERYONE_SID))
                Travel(everyone, ref effectList, ref isAllow);
            // Creator rules are added only when the trustee is the session's own user and the
            // default rules (for new volumes) are being evaluated.
            if (string.Equals(trusteeID, m_repConn.Session.UserIdentity.ToString()))
            {
                if (isDefaultSecurity) Travel(creator, ref effectList, ref isAllow);
            }
            Travel(account, ref effectList, ref isAllow);
            // Turns the tri-state into flag sets. Example: Everyone allows Browse and a group
            // denies Browse while nothing mentions Delete: slot 0 is 0, so Browse goes to deny,
            // and slot 5 stays -1, so Delete appears in neither.
            for (int i = 0; i < m_volRights.Length; i++)
            {
                if (isAllow[i] == 0)
                {
                    deny |= (WebVolumeRight)m_volRights[i];
                }
                else if (isAllow[i] == 1)
                {
                    allow |= (WebVolumeRight)m_volRights[i];
                }
            }

            string actName = (account.TrusteeType == TrusteeType.Ldap) ? account.LdapFriendlyName : account.AccountName;

            // The privilege walk needs its own visited set; accounts reached in the rights walk
            // must be checked again.
            m_arrivedGroup = new HashSet<SecurityIdentifier>();
            // Starts true when Everyone itself holds the volume privilege; HasAnyPriviliege only
            // ever sets the flag to true, so it cannot clear this.
            bool hasManageTrusteePri = Trustee.GetInfo(everyone.ToSecurityIdentifier(), m_repConn.Session).Privileges.HasFlag(Privileges.Volumes);
            HasAnyPriviliege(sid, Privileges.Volumes, ref hasManageTrusteePri);

            return new WebAdminShared.DataObjects.VolumeEffectRights()
            {
                Name = actName,
                TrusteesList = effectList,
                Allow = allow,
                Deny = deny,
                HasPriVolume = hasManageTrusteePri
            };
        }

        /// <summary>
        /// Get effective rights of a trustee from a volume
        /// </summary>
        /// <param name="trusteeID">Select a volume default trustee ID</param>
        /// <param name="id">Volume ID to be selected</param>
        /// <returns>The effection of volume rights related to the selected trustee</returns>
        public WebAdminShared.DataObjects.VolumeEffectRights GetVolumeEffectiveRights(string trusteeID, int id)
        {
            // Loads the rules to evaluate (defaults when id is 0, otherwise volume id), the set of
            // group trustees they name, and then computes effective rights for trusteeID. For id 0
            // the trustee id and its default display rights are also kept in fields.
            if (id == 0)
            {
                m_defaultTrusteeID = trusteeID;
                m_volDefaultRights = Volume.GetDefaultAclDisplayRights(new SecurityIdentifier(trusteeID), m_repConn.Session);
                m_authorizationRuleCollection = Volume.GetDefaultAccessControl(m_repConn.Session).GetAccessRules();
            }
            else
            {
                m_authorizationRuleCollection = Volume.GetInfo(id, m_repConn.Session).GetAccessControl().GetAccessRules();
            }
            // Must follow the rule load above, because EnumTrusteeGroups reads
            // m_authorizationRuleCollection and throws when it is null.
            m_trusteeGroups = EnumTrusteeGroups(new SecurityIdentifier(trusteeID));
            WebAdminShared.DataObjects.VolumeEffectRights result = GetWebadminVolumeEffectiveRights(trusteeID, id == 0);
            return result;
        }

        /// <summary>
        /// Depth-first walk from one account through its groups or linked accounts. Every reached
        /// account adds its own allow and deny entries to the per-right lists after its children
        /// are walked, so parents' entries follow their groups' entries.
        /// </summary>
        private void Travel(AccountReference account, ref EffectiveTrusteeList[] trustees, ref int[] isAllow)
        {
            // Marked before recursing so a group that links back to this account is not walked
            // again.
            m_arrivedGroup.Add(account.ToSecurityIdentifier());
            // The account's own rights come from the currently loaded rule list.
            WebAdminShared.DataObjects.VolumeAssignRight right = GetRightsinfo(account.ToSecurityIdentifier().Value);
            // Local accounts expose their group SIDs directly; everything else goes through the
            // trustee links below.
            if (AccountReference.IsAccountSid(account.ToSecurityIdentifier()))
            {
                AccountInfo info = Account.GetInfo(account.ToSecurityIdentifier(), m_repConn.Session);
                foreach (String groupSID in info.Groups)
                {
                    // Groups already visited in this walk are skipped, which ends membership
                    // cycles.
                    if (!m_arrivedGroup.Contains(new AccountReference(groupSID, m_repConn.Session).ToSecurityIdentifier()))
                        Travel(new AccountReference(groupSID, m_repConn.Session), ref trustees, ref isAllow);
                }
            }
            else
            {
                /* this is the case whereby current trustee is already a user */
                if (account.ToSecurityIdentifier().Value != "S-1-1-0")
                {
                    // Everyone is not expanded here, since it has no linked accounts or groups to
                    // follow.
                    AccountReference user = null;
                    AccountReferenceCollection accList = Trustee.GetLinkedAccounts(account.ToSecurityIdentifier(), m_repConn.Session);

                    foreach (AccountReference anAccount in accList)
                    {
                        // A user linked to another user is followed through the first such user
                        // only. A group follows every unvisited linked group and keeps scanning.
                        if (account.IsUser && anAccount.IsUser)
                        {
                            user = anAccount;
                            break;
                        }
                        else if (!account.IsUser && !anAccount.IsUser && !m_arrivedGroup.Contains(anAccount.ToSecurityIdentifier()))
                        {
                            Travel(anAccount, ref trustees, ref isAllow);
                        }
                    }

                    // When a linked user is found the walk continues from that user and returns at
                    // once, so this account's own rule entries are not added to the lists.
                    if (user != null)
                    {
                        Travel(user, ref trustees, ref isAllow); // go to the left branch
                        return;
                    }
                    else
                    {
                        /* this is the case where we can not find a user account for the above linked account. */
                        AccountInfoReader ai = Account.EnumGroups(m_repConn.Session);
                        // With no linked user, local groups whose linked accounts include this SID
                        // are walked as groups this account belongs to.
                        List<AccountReference> res = ai.Where(g => g.LinkedAccounts.Contains(account.ToSecurityIdentifier())).
                            Select(g => new AccountReference(g)).ToList<AccountReference>();
                        foreach (AccountReference aGroup in res)
                        {
                            if (!m_arrivedGroup.Contains(aGroup.ToSecurityIdentifier())) Travel(aGroup, ref trustees, ref isAllow);
                        }

                        // Inherited groups are walked only when they appear as trustees in the
                        // loaded rules; groups absent from m_trusteeGroups cannot contribute
                        // entries.
                        AccountReferenceCollection inheritedGroupCol = Trustee.EnumInheritedGroups(account.ToSecurityIdentifier(), m_repConn.Session);
                        foreach (AccountReference aInheritedGroup in inheritedGroupCol)
                        {
                            if (!(m_arrivedGroup.Contains(aInheritedGroup.ToSecurityIdentifier()))
                                && (m_trusteeGroups != null) && (m_trusteeGroups.Contains(aInheritedGroup.ToSecurityIdentifier())))
                            {
                                Travel(aInheritedGroup, ref trustees, ref isAllow);
                            }
                        }
                    }
                }
            }

            // Records this account against every right it grants or denies. Example: Allow =
            // Browse | ViewDocuments adds it to slots 0 and 1.
            for (int i = 0; i < m_volRights.Length; i++)
            {
                if ((right.Allow & (WebVolumeRight)m_volRights[i]) != 0)
                {
                    trustees[i].AccountRightList.Add(
                        new WebAdminShared.DataObjects.VolumeTrustee()
                        {
                            Name = account.TrusteeType == TrusteeType.Ldap ? account.LdapFriendlyName : account.AccountName,
                            IsAllow = true
                        });
                    // Allow never overrides a deny already seen; together with the unconditional
                    // deny below, the outcome does not depend on walk order: any deny yields 0,
                    // otherwise any allow yields 1.
                    if (isAllow[i] != 0) isAllow[i] = 1;
                }
                if ((right.Deny & (WebVolumeRight)m_volRights[i]) != 0)
                {
                    trustees[i].AccountRightList.Add(
                        new WebAdminShared.DataObjects.VolumeTrustee()
                        {
                            Name = account.TrusteeType == TrusteeType.Ldap ? account.LdapFriendlyName : account.AccountName,
                            IsAllow = false
                        }
                    );
                    // Deny wins over any allow for the same right, whether it was seen earlier or
                    // later in the walk.
                    isAllow[i] = 0;
                }
            }
        }




        /// <summary>
        /// Looks the volume up by name and starts indexing, either of all content or only of
        /// unindexed content.
        /// </summary>
        public void Reindex(string volName, bool isIndexAll)
        {
            int volID = Volume.GetInfo(volName, m_repConn.Session).Id;
            if (isIndexAll)
            {
                Volume.Index(volID, IndexOption.All, m_repConn.Session);
            }
            else
            {
                Volume.Index(volID, IndexOption.Unindexed, m_repConn.Session);
            }
        }

        public void CreateVolume(WebAdminShared.DataObjects.WebVolume vol)
        {
            // A volume needs a name and at least one of the fixed or removable paths; otherwise a
            // WebAdminException is thrown and nothing is created.
            if (string.IsNullOrEmpty(vol.Name))
            {
                throw new WebAdminShared.DataObjects.WebAdminException(ResourcesData.STR_VOLUME_NAME_IS_EMPTY);
            }
            if (string.IsNullOrEmpty(vol.FixPath) && string.IsNullOrEmpty(vol.RemoveablePath))
            {
                throw new WebAdminShared.DataObjects.WebAdminException(ResourcesData.STR_FIX_REMOVEABLE_PATH_ARE_EMPTY);
            }

            VolumeInfo volInfo = new VolumeInfo();
            volInfo.Session = m_repConn.Session;
            volInfo.Name = vol.Name;
            volInfo.FixedPath = vol.FixPath;
            volInfo.RemovablePath = vol.RemoveablePath;
            volInfo.IsImageFixed = vol.IsImageFixed;
            volInfo.IsTextFixed = vol.IsTextFixed;
            volInfo.IsEDocFixed = vol.IsEDocFixed;
            volInfo.MaximumSize = vol.MaximumSize;
            volInfo.IsWriteOnce = vol.IsPermanent;
            volInfo.VolumeType = vol.IsLogical ? VolumeType.Logical : VolumeType.Physical;
            volInfo.RolloverUnit = (VolumeRolloverUnit)vol.RolloverUnit;
            // Rollover period and base date are set only for a logical volume with a rollover
            // unit; the base date starts at today's date. The unit itself is copied in every case.
            if (vol.IsLogical && vol.RolloverUnit != WebAdminShared.DataObjects.WebVolumeRolloverUnit.None)
            {
                volInfo.RolloverPeriod = vol.RolloverPeriod;
                volInfo.RolloverBaseDate = DateTime.Today;
            }
            volInfo.IsDataChecksummed = vol.IsDataChecksummed;
            volInfo.Save();
            volInfo.Save();
        }

        /// <summary>
        /// Attach a physical volume
        /// </summary>
        /// <param name="vol">An instance of WebVolume indicating all of the information needed to attach a physical volume</param>
        public WebAdminShared.DataObjects.VolumeLongOperate AttachVolume(WebAdminShared.DataObjects.WebVolume vol)
        {
            VolumeAttachSettings attachSettings = new VolumeAttachSettings();
            attachSettings.ExternalPath = vol.Path;
            // The client sends the text "null" for an unset path; it is turned into an empty
            // string before being passed on.
            attachSettings.FixedPath = vol.FixPath == "null" ? "" : vol.FixPath;
            attachSettings.RemovablePath = vol.RemoveablePath == "null" ? "" : vol.RemoveablePath;
            attachSettings.ImportPath = vol.Location;
            // Folder conflict code "1" stops the attach; any other value keeps the original
            // folder.
            attachSettings.OnFolderConflict = vol.FolderConflict.Equals("1") ? FolderConflictStrategy.StopOperation : FolderConflictStrategy.UseOriginalFolder;

            // For an encrypted export the password is checked before the attach starts, so a wrong
            // password fails at once with volIncorrectVolumePassword instead of inside the long
            // operation.
            if (vol.IsEncrypted)
            {
                if (!Volume.ValidateExportedVolumePassword(vol.Path, vol.Password, m_repConn.Session))
                {
                    throw new ObnevioRepositoryException((int)VolumeErrorCodes.volIncorrectVolumePassword);
                }
                attachSettings.Password = vol.Password;
            }

            // Document conflict codes "1" to "4" map to KeepBoth, UseOriginal, StopOperation and
            // OverwriteWithNew; any other value keeps the KeepBoth default.
            DocumentConflictStrategy docConflictOption = DocumentConflictStrategy.KeepBoth;
            switch (vol.DocumentConflict)
            {
                case "1": 
                    docConflictOption = DocumentConflictStrategy.KeepBoth; 
                    break;
                case "2":
                    docConflictOption = DocumentConflictStrategy.UseOriginal;
                    break;
                case "3":
                    docConflictOption = DocumentConflictStrategy.StopOperation;
                    break;
                case "4":
                    docConflictOption = DocumentConflictStrategy.OverwriteWithNew;
                    break;
            }
            attachSettings.OnDocumentConflict = docConflictOption;

            // Index codes "1" to "3" map to IndexNewFilesOnly, Unindexed and All; any other value
            // keeps IndexNewFilesOnly.
            IndexOption indexOption = IndexOption.IndexNewFilesOnly;
            switch (vol.IndexOption)
            {
                case "1":
                    indexOption = IndexOption.IndexNewFilesOnly;
                    break;
                 case "2":
                    indexOption = IndexOption.Unindexed;
                    break;
                 case "3":
                    indexOption = IndexOption.All;
                    break;
            }
            attachSettings.IndexOption = indexOption;

            attachSettings.TemplateNamesMustMatch = vol.MustMatch;
            attachSettings.IncludeAllMetaData = vol.IncludeAllMetadata;
            attachSettings.IsImageFixed = vol.IsImageFixed;
            attachSettings.IsTextFixed = vol.IsTextFixed;
            attachSettings.IsEDocFixed = vol.IsEDocFixed;
            attachSettings.IsReadOnly = vol.IsReadonly;
            attachSettings.IsWriteOnce = vol.IsPermanent;
            LongOperation attachLo = Volume.Attach(vol.Name, attachSettings, m_repConn.Session);

            // Waits 300 ms and refreshes so an error raised soon after start is reported to the
            // caller here; the operation is closed before throwing its error code.
            Thread.Sleep(300);
            attachLo.Refresh();
            if (attachLo.ErrorCode != 0)
            {
                attachLo.Close();
                throw new ObnevioRepositoryException(attachLo.ErrorCode);
            }

            // The returned guid is what GetProgress and CancelProgress take to follow this attach.
            return new WebAdminShared.DataObjects.VolumeLongOperate()
            {
                Guid = attachLo.Id.ToString(),
                PercentComplete = attachLo.PercentComplete
            };
        }


        public void RemoveVolume(int id, bool leaveFiles, int reasonID, string reasonComment)
        {
            // The delete audit event is reported while the volume info can still be read, before
            // the delete removes it.
            ReportDeleteReason(reasonID,id,reasonComment, Volume.GetInfo(id, m_repConn.Session));
            // leaveFiles chooses between leaving the volume's files on disk and removing them.
            Volume.Delete(id, leaveFiles ? VolumeDeleteOptions.LeaveFilesOnDisk : VolumeDeleteOptions.RemoveFilesFromDisk, m_repConn.Session);
        }

        private void ReportDeleteReason(int rId, int eId, string comment, VolumeInfo info)
        {
            // A reason id or volume id of -1 skips the audit event.
            if (rId == -1 || eId == -1) return;
            AuditEvent e = new AuditEvent(AuditEventType.DeleteVolume, m_repConn.Session);
            e.EntryId = eId;
            e.AuditReasonId = rId;
            e.Comment = comment;
            e.ReportAuditEvent(info);
        }

        public WebAdminShared.DataObjects.VolumeLongOperate ExportVolume(WebAdminShared.DataObjects.DetachOptions opt)
        {
            // Starts a volume export as a long operation and returns its id for progress polling.
            VolumeExportSettings settings = new VolumeExportSettings();
            settings.EncryptFiles = opt.EncryptionOptions.Encrypt;
            VolumeInfo volInfo = Volume.GetInfo(opt.ID, m_repConn.Session);
            // A password is passed only when encryption is on and a new password was supplied.
            if (settings.EncryptFiles && opt.EncryptionOptions.NewPassword != null)
            {
                settings.Password = opt.EncryptionOptions.NewPassword;
            }

            if (!string.IsNullOrEmpty(opt.Path))
            {
                settings.Path = opt.Path;
            }
            else
            {
                // Without an explicit path the export goes to the volume's fixed or removable
                // path, chosen by opt.Destination.
                settings.Path = opt.Destination == WebAdminShared.DataObjects.VolPathType.Fixed ? volInfo.FixedPath : volInfo.RemovablePath;
            }

            // The format version is set only when it differs from Original; otherwise the settings
            // keep their own default.
            if (opt.VolumeFormatVersion != (int)WebAdminShared.DataObjects.WebVolumeFormatVersion.Original)
            {
                settings.VolumeFormatVersion = (VolumeFormatVersion)opt.VolumeFormatVersion;
            }

            LongOperation longOp = null;
            longOp = Volume.Export(opt.ID, settings, m_repConn.Session);

            // Same 300 ms wait and refresh as AttachVolume, so early failures surface as an
            // exception from this call.
            Thread.Sleep(300);
            longOp.Refresh();

            if (longOp.ErrorCode != 0)
            {
                longOp.Close();
                throw new ObnevioRepositoryException(longOp.ErrorCode);
            }

            return new WebAdminShared.DataObjects.VolumeLongOperate()
            {
                Guid = longOp.Id.ToString(),
                PercentComplete = longOp.PercentComplete
            };
        }

        /// <summary>
        /// Toggles compression on a volume and saves it asynchronously, returning the started
        /// operation or a finished marker.
        /// </summary>
        public WebAdminShared.DataObjects.VolumeLongOperate CompressVolume(int id)
        {
            try
            {
                VolumeInfo vol = Volume.GetInfo(id, m_repConn.Session);
                vol.IsCompressed = !vol.IsCompressed;
                LongOperation longOp = null;
                // SaveAsync may return null; that case is reported as guid "0" at 100 percent, so
                // the caller treats the change as already complete.
                longOp = vol.SaveAsync();
                if (longOp != null)
                {
                    longOp.Refresh();
                    if (longOp.ErrorCode != 0)
                    {
                        longOp.Close();
                        throw new ObnevioRepositoryException(longOp.ErrorCode);
                    }
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = longOp.Id.ToString(),
                        PercentComplete = longOp.PercentComplete
                    };
                }
                else
                {
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    { 
                        Guid = "0", 
                        PercentComplete = 100 
                    };
                }
            }
            catch (ObnevioRepositoryException ex)
            {
                // The corrupted-files record error is rethrown as a WebAdminException carrying the
                // repository message; every other repository error is rethrown unchanged.
                if (ex.ErrorCode == (int)RecordErrorCodes.VolumeRecordProcessCorruptedFiles)
                {
                    throw new WebAdminShared.DataObjects.WebAdminException(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Turns on data checksums and saves asynchronously; result and error handling follow
        /// CompressVolume.
        /// </summary>
        public WebAdminShared.DataObjects.VolumeLongOperate VerifyChecksumsVolume(int id)
        {
            try
            {
                VolumeInfo vol = Volume.GetInfo(id, m_repConn.Session);
                vol.IsDataChecksummed = true;
                LongOperation longOp = null;
                longOp = vol.SaveAsync();

                if (longOp != null)
                {
                    longOp.Refresh();
                    if (longOp.ErrorCode != 0)
                    {
                        longOp.Close();
                        throw new ObnevioRepositoryException(longOp.ErrorCode);
                    }
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = longOp.Id.ToString(),
                        PercentComplete = longOp.PercentComplete
                    };
                }
                else
                {
                    return new WebAdminShared.DataObjects.VolumeLongOperate() 
                    { 
                        Guid = "0", 
                        PercentComplete = 100 
                    };
                }
            }
            catch (ObnevioRepositoryException ex)
            {
                if (ex.ErrorCode == (int)RecordErrorCodes.VolumeRecordProcessCorruptedFiles)
                {
                    throw new WebAdminShared.DataObjects.WebAdminException(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }

        public WebAdminShared.DataObjects.VolumeLongOperate GetlongoperationContentVerificationVolume(int id)
        {
            try
            {
                // Starts a checksum verification of the volume through VolumeChecksumReport,
                // passing 100 as its second argument, and returns the operation id. Once it
                // finishes, ContentVerificationVolume and GetChecksumReport read the results
                // through that id.
                VolumeChecksumReport dcReport = new VolumeChecksumReport(id, 100, m_repConn.Session);
                LongOperation longOp = dcReport.Operation;
                // A report without an operation is returned as guid "0" at 100 percent.
                if (longOp != null)
                {
                    longOp.Refresh();
                    if (longOp.ErrorCode != 0)
                    {
                        longOp.Close();
                        throw new ObnevioRepositoryException(longOp.ErrorCode);
                    }
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = longOp.Id.ToString(),
                        PercentComplete = longOp.PercentComplete
                    };
                }
                else
                {
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = "0",
                        PercentComplete = 100
                    };
                }
            }
            catch (ObnevioRepositoryException ex)
            {
                if (ex.ErrorCode == (int)RecordErrorCodes.VolumeRecordProcessCorruptedFiles)
                {
                    throw new WebAdminShared.DataObjects.WebAdminException(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Rebuilds the checksum report from a finished verification operation and returns, per
        /// file kind, the number checked and the lengths of the mismatch, missing-checksum and
        /// missing-data lists.
        /// </summary>
        public WebAdminShared.DataObjects.WebVolumeChecksumReport ContentVerificationVolume(string guid)
        {
            LongOperation longOp = LongOperation.Get(new Guid(guid), m_repConn.Session);
            VolumeChecksumReport srcReport = VolumeChecksumReport.ConstructReport(longOp);

            return new WebAdminShared.DataObjects.WebVolumeChecksumReport()
            {
                ElectronicFilesChecked = srcReport.ElectronicFilesChecked,
                ElectronicFileMismatches = srcReport.ElectronicFileMismatches.Length,
                ElectronicFilesMissingChecksum = srcReport.ElectronicFilesMissingChecksum.Length,
                ElectronicFilesMissingData = srcReport.ElectronicFilesMissingData.Length,
                ImageFilesChecked = srcReport.ImageFilesChecked,
                ImageFileMismatches = srcReport.ImageFileMismatches.Length,
                ImageFilesMissingChecksum = srcReport.ImageFilesMissingChecksum.Length,
                ImageFilesMissingData = srcReport.ImageFilesMissingData.Length,
                AttachmentFilesChecked = srcReport.AttachmentFilesChecked,
                AttachmentFileMismatches = srcReport.AttachmentFileMismatches.Length,
                AttachmentFilesMissingChecksum = srcReport.AttachmentFilesMissingChecksum.Length,
                AttachmentFilesMissingData = srcReport.AttachmentFilesMissingData.Length
            };
        }

        public string GetChecksumReportAddtionInfo(int id)
        {
            // Builds one comma-separated line of server name, server version, repository name,
            // volume name and a locale-formatted timestamp, in that order, ending with a line
            // break.
            String response = "";
            try
            {
                List<string> addtionInfoList = new List<string> { };
                // Server name
                addtionInfoList.Add(m_repConn.Session.Repository.ServerName);

                // Server version
                addtionInfoList.Add(WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName).Version);

                // Repository name
                addtionInfoList.Add(m_repConn.Session.Repository.Name);

                // Volume name
                addtionInfoList.Add(Volume.GetInfo(id, m_repConn.Session).Name);
                
                // TimeStamp
                addtionInfoList.Add(m_repConn.Session.GetSessionLocale().Format(DateTime.Now, LocaleFormat.PrettyDate));

                StringBuilder sbstr = new StringBuilder();
                sbstr.AppendLine(string.Join(",", addtionInfoList.ToArray()));
                response = sbstr.ToString();
            }
            catch (Exception) { }
            // Any exception while collecting the parts leaves the response empty instead of
            // propagating.
            return response;
        }

        /// <summary>
        /// Produces CSV text for the report sections the caller selects; each entry names an
        /// array-valued public property of VolumeChecksumReport and a title for that section.
        /// </summary>
        public string GetChecksumReport(string guid, WebAdminShared.DataObjects.WebVolumeContentVerfication[] cvList)
        {
            LongOperation longOp = LongOperation.Get(new Guid(guid), m_repConn.Session);
            VolumeChecksumReport dcReport = VolumeChecksumReport.ConstructReport(longOp);
            StringBuilder sb = new StringBuilder();
            foreach (WebAdminShared.DataObjects.WebVolumeContentVerfication cv in cvList)
            {
                // The property is found by reflection from the client-supplied name, so a renamed
                // report property changes what the client must send.
                var prop = typeof(VolumeChecksumReport).GetProperty(cv.PropertyName);
                Array fileInfoArray = (Array)prop.GetValue(dcReport, null);
                // Empty sections are left out entirely, title included.
                if (fileInfoArray.Length <= 0) continue;
                string csvString = ToCsv(",", fileInfoArray, fileInfoArray.GetType().GetElementType(), cv.Title);
                sb.Append(csvString);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes a title line, a header of the element type's public field names joined by the
        /// separator, then one line per element. Example: fields Id and Path with separator ","
        /// give the header "Id,Path".
        /// </summary>
        private String ToCsv(string separator, IEnumerable objectlist, Type t, string title)
        {
            // Only public fields are used; properties of the element type do not appear in the
            // CSV.
            System.Reflection.FieldInfo[] fields = t.GetFields();
            string header = string.Join(separator, fields.Select(f => f.Name).ToArray());
            StringBuilder csvdata = new StringBuilder();
            csvdata.AppendLine(title);
            csvdata.AppendLine(header);
            foreach (var o in objectlist)
                csvdata.AppendLine(ToCsvFields(separator, fields, o));
            return csvdata.ToString();
        }

        /// <summary>
        /// Joins the element's field values in field order, taken from the same array as the header
        /// so columns line up with it.
        /// </summary>
        private String ToCsvFields(string separator, System.Reflection.FieldInfo[] fields, object o)
        {
            StringBuilder linie = new StringBuilder();
            foreach (var f in fields)
            {
                if (linie.Length > 0)
                    linie.Append(separator);

                // Values are written with ToString() and no quoting; a null value adds nothing.
                var value = f.GetValue(o);
                if (value != null)
                    linie.Append(value.ToString());
            }

            return linie.ToString();
        }

        /// <summary>
        /// Turns off data checksums and saves asynchronously; result and error handling follow
        /// CompressVolume.
        /// </summary>
        public WebAdminShared.DataObjects.VolumeLongOperate RemoveCheckSum(int id)
        {
            try
            {
                VolumeInfo vol = Volume.GetInfo(id, m_repConn.Session);
                vol.IsDataChecksummed = false;
                LongOperation longOp = null;
                longOp = vol.SaveAsync();

                if (longOp != null)
                {
                    longOp.Refresh();
                    if (longOp.ErrorCode != 0)
                    {
                        longOp.Close();
                        throw new ObnevioRepositoryException(longOp.ErrorCode);
                    }
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = longOp.Id.ToString(),
                        PercentComplete = longOp.PercentComplete
                    };
                }
                else
                {
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = "0",
                        PercentComplete = 100
                    };
                }
            }
            catch (ObnevioRepositoryException ex)
            {
                if (ex.ErrorCode == (int)RecordErrorCodes.VolumeRecordProcessCorruptedFiles)
                {
                    throw new WebAdminShared.DataObjects.WebAdminException(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Asks the repository whether path holds an exported volume and whether that export is
        /// encrypted; an empty or null path throws first.
        /// </summary>
        public WebAdminShared.DataObjects.VolumePathInfo CheckPathVolume(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new WebAdminShared.DataObjects.WebAdminException(ResourcesData.STR_VOLUME_PATH_IS_EMPTY);
            }
            bool isEncrypted = false;
            bool isValid = Volume.ValidateExportedVolumePath(path, out isEncrypted, m_repConn.Session);
            return new WebAdminShared.DataObjects.VolumePathInfo()
            {
                IsEncrypted = isEncrypted,
                IsValid = isValid
            };
        }

        /// <summary>
        /// Refreshes a long operation and returns its percentage. An operation that is no longer
        /// found is reported as 100 percent done.
        /// </summary>
        public WebAdminShared.DataObjects.VolumeLongOperate GetProgress(string guid, bool closeAfterComplete)
        {
            LongOperation longOp = null;
            try
            {
                // An ObjectNotFoundException from Get leaves longOp null, so the result falls back
                // to 100; if it comes from Refresh, the last known percentage is returned.
                longOp = LongOperation.Get(new Guid(guid), m_repConn.Session);
                longOp.Refresh();
                // An operation that reports an error is closed and its code thrown, so the same
                // guid cannot be polled again.
                if (longOp.ErrorCode != 0)
                {
                    longOp.Close();
                    throw new ObnevioRepositoryException(longOp.ErrorCode);
                }

                if (longOp.PercentComplete == 100)
                {
                    // Finished operations are closed, except a document verification, which stays
                    // open unless the caller asks to close it; ContentVerificationVolume and
                    // GetChecksumReport look it up by the same guid.
                    if ((longOp.Type != OperationType.DocumentVerification) || closeAfterComplete)
                    {
                        longOp.Close();
                    }
                }
            }
            catch (ObjectNotFoundException)
            {
                // throw away this exception is reasonable. 
            }
            // longOp == null should never happen. but extra protection is not bad.
            return new WebAdminShared.DataObjects.VolumeLongOperate() { Guid = guid, PercentComplete = longOp != null ? longOp.PercentComplete : 100 };
        }

        /// <summary>
        /// Refreshes the operation by guid and throws its error code, after closing it, when it
        /// reports one.
        /// </summary>
        public void CancelProgress(string guid)
        {
            LongOperation longOp = LongOperation.Get(new Guid(guid), m_repConn.Session);
            longOp.Refresh();
            if (longOp.ErrorCode != 0)
            {
                longOp.Close();
                throw new ObnevioRepositoryException(longOp.ErrorCode);
            }
            if (longOp.PercentComplete == 100)
            {
                longOp.Close();
            }
            longOp.Cancel();
            longOp.Close();

        }
        #endregion



        /// <summary>
        /// Disable or Enable a volume
        /// </summary>
        /// <param name="vol">Selected volume id</param>
        /// <returns></returns>
        public bool SetVolumeDisabled(string vol)
        {
            // Goes through the GetVolumeInfo cache, flips the offline flag, saves, and returns the
            // new state: true means the volume is now disabled.
            VolumeInfo volInfo = GetVolumeInfo(int.Parse(vol));
            volInfo.IsOffline = !volInfo.IsOffline;
            volInfo.Save();
            return volInfo.IsOffline;
        }

        /// <summary>
        /// Set a volume readonly
        /// </summary>
        /// <param name="vol">Selected volume id</param>
        public void setVolumeReadonly(string vol)
        {
            try
            {
                // Flips the read-only flag on the cached volume info and saves it.
                VolumeInfo volInfo = GetVolumeInfo(int.Parse(vol));
                volInfo.IsReadOnly = !volInfo.IsReadOnly;
                volInfo.Save();
            }
            catch (ObnevioRepositoryException ex)
            {
                // Repository error 9183 is rethrown as a WebAdminException with its message; any
                // other repository error is rethrown unchanged.
                if (ex.ErrorCode == 9183) throw new WebAdminShared.DataObjects.WebAdminException(ex.Message);
                else throw ex;
            }
        }



        /// <summary>
        /// Encrypt a volume
        /// </summary>
        /// <param name="vol">Selected volume id</param>
        /// <param name="pwd">Password</param>
        /// <param name="algorithm">The encryption algorithm for this volume</param>
        public WebAdminShared.DataObjects.VolumeLongOperate EncryptVolume(string vol, string pwd, WebAdminShared.DataObjects.WebVolumeEncryptionAlgorithm algorithm)
        {
            try
            {
                // Reads the volume fresh, not through the GetVolumeInfo cache.
                VolumeInfo volInfo = Volume.GetInfo(int.Parse(vol), m_repConn.Session);

                // A locked volume is unlocked with pwd and saved before its encryption settings
                // are changed.
                if (volInfo.IsLocked)
                {
                    // need to unlock the password to re-encrypt a locked volume
                    volInfo.Unlock(pwd);
                    volInfo.Save();
                }
                // An already encrypted volume only has its passwords cleared; an unencrypted one
                // gets pwd as its only password and the chosen algorithm.
                if (volInfo.IsEncrypted)
                {
                    volInfo.ClearPasswords();
                }
                else
                {
                    volInfo.ClearPasswords();
                    volInfo.AddPassword(pwd);
                    volInfo.EncryptionAlgorithm = (VolumeEncryptionAlgorithm)algorithm;
                }
                LongOperation longOp = null;
                // The save runs as a long operation; a null result is reported as finished (guid
                // "0", 100 percent), as in CompressVolume.
                longOp = volInfo.SaveAsync();
                if (longOp != null)
                {
                    longOp.Refresh();
                    if (longOp.ErrorCode != 0)
                    {
                        longOp.Close();
                        throw new ObnevioRepositoryException(longOp.ErrorCode);
                    }
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = longOp.Id.ToString(),
                        PercentComplete = longOp.PercentComplete
                    };
                }
                else
                {
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = "0",
                        PercentComplete = 100
                    };
                }
            }
            catch (ObnevioRepositoryException ex)
            {
                if (ex.ErrorCode == (int)RecordErrorCodes.VolumeRecordProcessCorruptedFiles)
                {
                    throw new WebAdminShared.DataObjects.WebAdminException(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// ReEncrypt a volume
        /// </summary>
        /// <param name="vol">Selected volume with its new password and encryption algorithm</param>
        public WebAdminShared.DataObjects.VolumeLongOperate ReEncryptVolume(WebAdminShared.DataObjects.WebVolume vol)
        {
            try
            {
                // Replaces the password set with vol.Password and applies vol.EncryptionAlgorithm;
                // existing passwords are cleared only when the volume is currently encrypted.
                VolumeInfo volInfo = Volume.GetInfo(int.Parse(vol.ID), m_repConn.Session);
                if (volInfo.IsEncrypted)
                {
                    volInfo.ClearPasswords();
                }
                volInfo.AddPassword(vol.Password);
                volInfo.EncryptionAlgorithm = (VolumeEncryptionAlgorithm)vol.EncryptionAlgorithm;

                LongOperation longOp = null;
                longOp = volInfo.SaveAsync();

                if (longOp != null)
                {
                    longOp.Refresh();
                    if (longOp.ErrorCode != 0)
                    {
                        longOp.Close();
                        throw new ObnevioRepositoryException(longOp.ErrorCode);
                    }
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = longOp.Id.ToString(),
                        PercentComplete = longOp.PercentComplete
                    };
                }
                else
                {
                    return new WebAdminShared.DataObjects.VolumeLongOperate()
                    {
                        Guid = "0",
                        PercentComplete = 100
                    };
                }
            }
            catch (ObnevioRepositoryException ex)
            {
                if (ex.ErrorCode == (int)RecordErrorCodes.VolumeRecordProcessCorruptedFiles)
                {
                    throw new WebAdminShared.DataObjects.WebAdminException(ex.Message);
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Lock/Unlock a volume
        /// </summary>
        /// <param name="vol">Selected volume id</param>
        /// <param name="pwd">Password</param>
        public void LockVolume(string vol, string pwd)
        {
            VolumeInfo volInfo;
            int id;
            // A numeric value is a volume id and goes through the GetVolumeInfo cache; anything
            // else is taken as a volume name and read directly.
            if (int.TryParse(vol, out id))
            {
                volInfo = GetVolumeInfo(id);
            }
            else
            {
                // for admin unlock volume page
               volInfo = Volume.GetInfo(vol, m_repConn.Session);
            }
            // Toggles the lock: an unlocked volume is relocked, and a locked one is unlocked with
            // pwd; the change takes effect only through the Save below.
            if (!volInfo.IsLocked)
            {
                // Lock a volume
                volInfo.Relock();
            }
            else
            {
                // Unlock a volume
                volInfo.Unlock(pwd);
            }
            // save
            volInfo.Save();
        }

        /// <summary>
        /// Set A volume permanent
        /// </summary>
        /// <param name="id"></param>
        public void SetVolumePermanent(int id)
        {
            // Only ever sets write-once to true; it never clears it. Save runs even when the flag
            // was already set.
            VolumeInfo volInfo = GetVolumeInfo(id);
            // only able to set checked to permanent
            if (!volInfo.IsWriteOnce)
            {
                volInfo.IsWriteOnce = true;
            }
            volInfo.Save();
        }

        /// <summary>
        /// Save volume modified info
        /// </summary>
        /// <param name="vol"> Volume modified info</param>
        public WebAdminShared.DataObjects.WebVolume SetVolumeInfo(string vol, WebAdminShared.DataObjects.WebVolume info)
        {
            try
            {
                // Overwrites name, offline and read-only flags, both paths, maximum size and the
                // fixed-content flags from info on the cached volume object, then saves.
                VolumeInfo volInfo = GetVolumeInfo(int.Parse(vol));
                volInfo.Name = info.Name;
                volInfo.IsOffline = info.IsDisabled;
                volInfo.IsReadOnly = info.IsReadonly;
                volInfo.FixedPath = info.FixPath;
                volInfo.RemovablePath = info.RemoveablePath;
                volInfo.MaximumSize = info.MaximumSize;
                volInfo.IsImageFixed = info.IsImageFixed;
                volInfo.IsTextFixed = info.IsTextFixed;
                volInfo.IsEDocFixed = info.IsEDocFixed;

                // The unit is always copied; period and base date change only for a logical volume
                // with a rollover unit.
                volInfo.RolloverUnit = (VolumeRolloverUnit)info.RolloverUnit;
                if ((volInfo.VolumeType == VolumeType.Logical) && (info.RolloverUnit != WebAdminShared.DataObjects.WebVolumeRolloverUnit.None))
                {
                    volInfo.RolloverPeriod = info.RolloverPeriod;
                    // Adds back the 1970-01-01 offset removed by GetVolumesInfoByID. Example:
                    // client ticks 864000000000 give 1970-01-02.
                    volInfo.RolloverBaseDate = new DateTime(info.RolloverBaseDate.Ticks + new DateTime(1970, 01, 01).Ticks);
                }
                volInfo.Save();
            }
            catch (ObnevioRepositoryException ex)
            {
                // Repository error 9013 is rethrown as a WebAdminException with its message; other
                // repository errors are rethrown unchanged.
                if (ex.ErrorCode == 9013) throw new WebAdminShared.DataObjects.WebAdminException(ex.Message);
                else throw ex;
            }
            // Returns the saved state as re-read by GetVolumesInfoByID, so the caller sees the
            // repository's values rather than its input.
            return GetVolumesInfoByID(int.Parse(vol));
        }


        #region Private methods

        /// <summary>
        /// whether current trustee has Manage Trustees privilege or not, 
        /// either itself or his nesting groups have this privilege
        /// </summary>
        /// <param name="sid">Current trustee sid</param>
        /// <param name="Pri">privilege flag, passed by the predticates</param>
        /// <param name="HasManageTrusteePri">Manage Trustees privilege flag, we're intereting in the val</param>
        private void HasAnyPriviliege(SecurityIdentifier sid, Privileges Pri, ref bool HasManageTrusteePri)
        {
            // Add this trustee to the collection first
            m_arrivedGroup.Add(sid);
            // Local accounts are checked through AccountInfo and their group SIDs; LDAP and other
            // trustees go through trustee info, linked accounts and inherited groups.
            if (AccountReference.IsAccountSid(sid))
            {
                // local user or group
                AccountInfo info = Account.GetInfo(sid, m_repConn.Session);
                // HasFlag requires every bit of Pri on the account; a match sets the flag and ends
                // this branch.
                if (info.Privileges.HasFlag(Pri))
                {
                    HasManageTrusteePri = true;
                    return;
                }
                foreach (String groupSID in info.Groups)
                {
                    // Once any branch has found the privilege, the loops stop starting new
                    // recursions.
                    if (HasManageTrusteePri) break;
                    if (!m_arrivedGroup.Contains(new AccountReference(groupSID, m_repConn.Session).ToSecurityIdentifier()))
                        HasAnyPriviliege(new AccountReference(groupSID, m_repConn.Session).ToSecurityIdentifier(), Pri, ref HasManageTrusteePri);
                }
            }
            else
            {
                // this branch is for handling ldap user and group
                AccountReference account = new AccountReference(sid, m_repConn.Session);
                TrusteeInfo tInfo = Trustee.GetInfo(sid, m_repConn.Session);

                // Non-account trustees need all privileges in Pri, checked through TrusteeInfo.
                if (tInfo.HasAllPrivileges(Pri))
                {
                    HasManageTrusteePri = true;
                    return;
                }

                // Linked accounts are followed whether they are users or groups, skipping those
                // already visited in this walk.
                AccountReferenceCollection accList = Trustee.GetLinkedAccounts(sid, m_repConn.Session);
                foreach (AccountReference anAccount in accList)
                {
                    if (HasManageTrusteePri) break;
                    // anyway if we've got to, whether it's a user or a group, go ahead!
                    if (!m_arrivedGroup.Contains(anAccount.ToSecurityIdentifier()))
                        HasAnyPriviliege(anAccount.ToSecurityIdentifier(), Pri, ref HasManageTrusteePri);
                }

                // handles no-linked ldap groups that pointed to account
                AccountReferenceCollection inheritedGroupCol = Trustee.EnumInheritedGroups(account.ToSecurityIdentifier(), m_repConn.Session);
                // As in Travel, inherited groups count only when they appear as trustees in the
                // loaded rules.
                foreach (AccountReference aInheritedGroup in inheritedGroupCol)
                {
                    if (HasManageTrusteePri) break;
                    if (!m_arrivedGroup.Contains(aInheritedGroup.ToSecurityIdentifier())
                        && (!m_arrivedGroup.Contains(aInheritedGroup.ToSecurityIdentifier()))
                        && (m_trusteeGroups != null) && (m_trusteeGroups.Contains(aInheritedGroup.ToSecurityIdentifier())))
                    {
                        HasAnyPriviliege(aInheritedGroup.ToSecurityIdentifier(), Pri, ref HasManageTrusteePri);
                    }
                }
            }
        }

        /// <summary>
        /// Enumerate all trustees on m_authorizationRuleCollection
        /// In this case, the m_authorizationRuleCollection is the sid know
        /// where there is a ace item in the acl list
        /// </summary>
        /// <returns>List<SecurityIdentifier></SecurityIdentifier></returns>
        private List<SecurityIdentifier> EnumTrusteeGroups(SecurityIdentifier sid)
        {
            // Requires the rule list to be loaded first; a null sid or an unloaded rule list
            // throws a WebAdminException.
            if (sid == null || m_authorizationRuleCollection == null)
            {
                throw new WebAdminShared.DataObjects.WebAdminException(ResourcesData.STR_SECURITY_ID_IS_NULL);
            }

            List<SecurityIdentifier> groups = new List<SecurityIdentifier>();
            foreach (AuthorizationRule aclEntry in m_authorizationRuleCollection)
            {
                SecurityIdentifier sidInf = (SecurityIdentifier)((VolumeAccessRule)aclEntry).IdentityReference.Translate(typeof(SecurityIdentifier));
                AccountReference account = new AccountReference(sidInf, m_repConn.Session);
                // Keeps non-user trustees of type Group or Ldap. A SID named in several rules is
                // added once per rule, which does not affect the Contains checks that use this
                // list.
                if (!account.IsUser)
                {
                    if (((object)account.TrusteeType).Equals(TrusteeType.Group) || ((object)account.TrusteeType).Equals(TrusteeType.Ldap))
                        groups.Add(sidInf);
                }
            }
            return groups;
        }

        /// <summary>
        /// True only when every bit of dlevel2 is set in dlevel1. Example: (18 &amp; 16) == 16 is
        /// true while (18 &amp; 4) == 4 is false; for dlevel2 = 0 it is always true.
        /// </summary>
        private static bool HasDataLevel(int dlevel1, int dlevel2)
        {
            return (dlevel1 & dlevel2) == dlevel2;
        }

        #endregion
    }
}
