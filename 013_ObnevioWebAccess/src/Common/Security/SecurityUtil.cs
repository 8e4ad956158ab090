using System;
using System.Collections.Generic;
using System.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common.Security
{
    /// <summary>The rights the user has on an entry, for the browser (rights as three-letter codes).</summary>
    public class EntrySecurityObject
    {
        public int EntryId { get; set; }
        public string EffectiveRights { get; set; }
        public bool IsLocked { get; set; }
    }

    /// <summary>The state of a volume and the rights the user has on it.</summary>
    public class VolumeSecurityObject
    {
        public string VolName { get; set; }
        public bool VolReadOnly { get; set; }
        public bool VolDisabled { get; set; }
        /// <summary>Whether files can be added to the volume.</summary>
        public bool VolAddFiles { get; set; }
        public string VolEffectiveRights { get; set; }
    }

    /// <summary>The rights shared by the documents some pages belong to.</summary>
    public class SecurityParams
    {
        public string EffectiveRights { get; set; }
    }

    /// <summary>Works out what the user may do with entries, volumes and pages.</summary>
    public static class SecurityUtil
    {
        static LFDatabase Database(string repositoryName)
        {
            return WebAccessSession.GetSessionObject().ConnectionManager.GetRepositoryByName(repositoryName);
        }

        /// <summary>One result per ID, in the same order; an entry that cannot be read gets no rights.</summary>
        public static EntrySecurityObject[] CalculateSecurity2(int[] entryIds, string repositoryName)
        {
            LFDatabase database = Database(repositoryName);
            return entryIds.Select(id =>
            {
                try
                {
                    ILFEntry entry = (ILFEntry)database.GetEntryByID(id);
                    return new EntrySecurityObject { EntryId = id, EffectiveRights = AccessRightsHelpers.ToRightsString(entry.EffectiveRights), IsLocked = entry.IsLocked };
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    return new EntrySecurityObject { EntryId = id, EffectiveRights = string.Empty };
                }
            }).ToArray();
        }

        public static VolumeSecurityObject[] CalculateVolumeSecurity(int[] volumeIds, string repositoryName)
        {
            LFDatabase database = Database(repositoryName);
            return volumeIds.Select(id =>
            {
                LFVolume volume = database.GetVolumeByID(id);
                LFEffectiveRights rights = volume.EffectiveRights;
                return new VolumeSecurityObject
                {
                    VolName = volume.Name,
                    VolReadOnly = volume.IsLocked,
                    VolDisabled = volume.Encrypted && volume.IsLocked,
                    VolAddFiles = !volume.IsLocked && rights.get_HasRight(Access_Right.WriteContent),
                    VolEffectiveRights = AccessRightsHelpers.ToRightsString(rights)
                };
            }).ToArray();
        }

        /// <summary>The rights held on every document the pages belong to.</summary>
        public static SecurityParams CalculateSecurityOnPages(string repositoryName, PageClipboardEntry[] pages)
        {
            int[] documentIds = pages.Select(p => p.EntryId).Distinct().ToArray();
            List<string> rights = CalculateSecurity2(documentIds, repositoryName).Select(s => s.EffectiveRights).ToList();
            IEnumerable<string> common = AccessRightsHelpers.entryRightsStringOrderAbbr.Where(code => rights.All(r => Codes(r).Contains(code)));
            return new SecurityParams { EffectiveRights = string.Concat(common) };
        }

        static IEnumerable<string> Codes(string rights)
        {
            for (int i = 0; i + 3 <= rights.Length; i += 3)
            {
                yield return rights.Substring(i, 3);
            }
        }

        /// <summary>Export is allowed when the user has the export feature and the export right on every entry.</summary>
        public static bool CalculateAllowExport(LFDatabase database, string[] entryIds)
        {
            return database.CurrentConnection.HasFeatureRight(Feature_Right.Export) && HasRightOnAll(database, entryIds, Access_Right.Export);
        }

        /// <summary>Printing is allowed when the user has the print feature and can read every entry.</summary>
        public static bool CalculateAllowPrint(LFDatabase database, string[] entryIds)
        {
            return database.CurrentConnection.HasFeatureRight(Feature_Right.Print) && HasRightOnAll(database, entryIds, Access_Right.Read);
        }

        static bool HasRightOnAll(LFDatabase database, string[] entryIds, Access_Right right)
        {
            foreach (string id in entryIds)
            {
                ILFEntry entry = (ILFEntry)database.GetEntryByID(int.Parse(id));
                if (!entry.EffectiveRights.get_HasRight(right))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
