/*
 * Defines entry records built on TocEntry. Recycle bin, checked-out and locked entries each add
 * their own fields to the base entry data, and WebDocLink describes a link with source and target
 * labels.
 */
using System;

namespace WebAdminShared.DataObjects
{
    #region TocEntry
    [Serializable]
    public class TocEntry
    {
        public String Name;
        public String Path;
        public String ID;
        /// <summary>
        /// CreationDate is a System.DateTime, while the dates added by the subclasses use
        /// WebDateTime.
        /// </summary>
        public DateTime CreationDate;
        public WebEntryType EntryType;
        public string Extension;
        /// <summary>
        /// Held as a string rather than a number.
        /// </summary>
        public string PageCount;
    }

    [Serializable]
    public class RecycleBinEntry : TocEntry
    {
        public WebDateTime DeletionDate;
        public String DeletingUser;

        /// <summary>
        /// A 64-bit file ID, wider than the int IDs used elsewhere.
        /// </summary>
        public Int64 FileId;
        public WebRecycleBinObjectType ObjectType;
    }

    [Serializable]
    public class CheckedOutDocument : TocEntry
    {
        public String CheckedOutBy;
        public WebDateTime DateCheckedOut;
        public String Comment;
    }

    [Serializable]
    public class WebEntryLock : TocEntry
    {
        public String LockedBy;
        public WebDateTime DateEntryLocked;
        public String LockToken;
    }

    [Serializable]
    public class WebDocLink
    {
        public int ID;
        public String SourceLabel;
        public String TargetLabel;
        public String Description;
    }
    #endregion
}
