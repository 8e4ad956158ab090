/*
 * Defines the data objects that the office integration web service returns, and fills them from
 * the LFSO91Lib repository COM objects. OPEntry's static factories create, read, move and copy
 * repository entries, and copy their results back into plain properties. OPEntrySecurity turns a
 * document's listing columns, locks, version group and rights into a flags value and two rights
 * bitmasks. OPEntryListing lists a folder's children as rows, with the caller's requested columns
 * as OPColumnValue items found through the ColumnCodes lookup. GetEffectiveRights turns rights
 * into bits and is shared by OPEntry and OPEntrySecurity, so rights values from both types have
 * the same layout.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Obnevio.WebAccess.Common;
using LFSO91Lib;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.IO;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.App_Services
{
    /// <summary>
    /// Summary description for OfficeIntegrationService
    /// </summary>
    public partial class OfficeIntegrationService : System.Web.Services.WebService
    {
        /// <summary>
        /// Class represents OPLinkType
        /// </summary>
        public partial class OPLinkType
        {
            /// <summary>
            /// OPLinkType Constructor
            /// </summary>
            public OPLinkType()
            {

            }
            /// <summary>
            /// OPLinkType Constructor
            /// </summary>
            /// <param name="id">OPLinkType id</param>
            /// <param name="name">OPLinkType name</param>
            /// <param name="counterpartName">OPLinkType counterpart name</param>
            /// <param name="isSource">OPLinkType IsSource</param>
            public OPLinkType(int id, string name, string counterpartName, bool isSource)
            {
                // Stores the four values as given, with no checks; the parameterless constructor
                // instead leaves the field defaults below.
                this.id = id;
                this.name = name;
                this.counterpartName = counterpartName;
                this.isSource = isSource;
            }

            /// <summary>
            /// Defaults to -1 when the parameterless constructor is used; the four-argument
            /// constructor overwrites it.
            /// </summary>
            private int id = -1;

            /// <summary>
            /// Gets or sets the name of OPLinkType
            /// </summary>
            public String Name
            {
                get { return this.name; }
                set { this.name = value; }
            }


            /// <summary>
            /// Both strings start empty rather than null, so an object built with the parameterless
            /// constructor returns an empty Name.
            /// </summary>
            private string counterpartName = String.Empty;
            private string name = String.Empty;

            /// <summary>
            /// Gets or sets the isSource value of OPLinkType
            /// </summary>
            public Boolean IsSource
            {
                get { return this.isSource; }
                set { this.isSource = value; }
            }
        }

        /// <summary>
        /// Holds one document's security state for the caller: an effective-rights bitmask for the
        /// entry, one for its volume, and a set of OPEntrySecurityFlags.
        /// </summary>
        public class OPEntrySecurity
        {
            /// <summary>
            /// OPEntrySecurity Constructor
            /// </summary>
            public OPEntrySecurity()
            {

            }

            /// <summary>
            /// Reads entry rights, then a one-row listing of lock and state columns, then the
            /// document object, and combines them into one result. Lock and creator columns are
            /// compared with the current connection's SID to set the "by me" flags.
            /// </summary>
            public static OPEntrySecurity Create(Repository repo, int docId)
            {
                LFDatabase trustee = repo.DB;
                // The SID of the signed-in connection is taken once here; every "ByMe" and
                // IsCreator check below compares column values with it.
                string sid = ((ILFConnection)(repo.Conn)).SID;
                ILFEntry entry = (ILFEntry)((ILFDatabase)trustee).GetEntryByID(docId);
                ILFEffectiveRights right = entry.EffectiveRights;
                // Asks only for the columns the flag checks below read, so the single-row listing
                // stays small.
                LFSingleListingParams p = new LFSingleListingParamsClass();
                ((ILFSingleListingParams)p).AddStandardColumn(Column_Type.CT_NAME);
                ((ILFSingleListingParams)p).AddStandardColumn(Column_Type.CT_FLAGS);
                ((ILFSingleListingParams)p).AddStandardColumn(Column_Type.CT_VERSIONED);
                ((ILFSingleListingParams)p).AddStandardColumn(Column_Type.CT_PREVLOCK);
                ((ILFSingleListingParams)p).AddStandardColumn(Column_Type.CT_CREATOR);
                ((ILFSingleListingParams)p).AddStandardColumn(Column_Type.CT_LOCK);
                ((ILFSingleListingParams)p).AddStandardColumn(Column_Type.CT_TEMPLATE_LOCK);
                // Single-entry listings are read with row index 1, as every get_DatumByColType
                // call below does.
                ILFObjectListing row = ((ILFDatabase)trustee).GetSingleEntryListingByID(docId, p);
                OPEntrySecurityFlags flags = OPEntrySecurityFlags.None;

                // The flags column is a bit set; a nonzero AND with EF_ED marks an electronic
                // document.
                Entry_Flag entryFlag = (Entry_Flag)row.get_DatumByColType(1, Column_Type.CT_FLAGS);
                if ((entryFlag & Entry_Flag.EF_ED) > 0)
                {
                    flags |= OPEntrySecurityFlags.IsElectDocument;
                }

                // The versioned column is taken as a nullable object; a null value leaves
                // IsVersioned unset instead of failing the cast.
                object value = row.get_DatumByColType(1, Column_Type.CT_VERSIONED);
                if (value != null && ((bool)value))
                {
                    flags |= OPEntrySecurityFlags.IsVersioned;
                }

                // Any non-empty lock SID means checked out; IsCheckedOutByMe is added only when it
                // equals the caller's SID, so the second flag never appears without the first.
                string lock_sid = row.get_DatumByColTypeAsString(1, Column_Type.CT_LOCK);
                if (!String.IsNullOrEmpty(lock_sid))
                {
                    flags |= OPEntrySecurityFlags.IsCheckedOut;

                    if (lock_sid == sid)
                    {
                        flags |= OPEntrySecurityFlags.IsCheckedOutByMe;
                    }
                }

                // The previous-lock column sets IsPlocked and IsPlockedByMe by the same rule as
                // the lock column above.
                string lock_sid2 = row.get_DatumByColTypeAsString(1, Column_Type.CT_PREVLOCK);
                if (!String.IsNullOrEmpty(lock_sid2))
                {
                    flags |= OPEntrySecurityFlags.IsPlocked;

                    if (lock_sid2 == sid)
                    {
                        flags |= OPEntrySecurityFlags.IsPlockedByMe;
                    }
                }

                // IsCreator is set only on an exact SID match; an empty creator never sets it.
                string creator = row.get_DatumByColTypeAsString(1, Column_Type.CT_CREATOR);
                if (!String.IsNullOrEmpty(creator))
                {
                    if (creator == sid)
                    {
                        flags |= OPEntrySecurityFlags.IsCreator;
                    }
                }

                // Only a boxed int equal to 1 counts as template locked; null, other types and
                // other numbers leave the flag clear.
                object templateLock = row.get_DatumByColType(1, Column_Type.CT_TEMPLATE_LOCK);
                if (templateLock != null && (templateLock is int) && ((int)templateLock) == 1)
                {
                    flags |= OPEntrySecurityFlags.IsTempLocked;
                }

                // The listing is released before the document object is fetched, because nothing
                // later reads it.
                row.Dispose();

                // GetDocument may return null; in that case the template-lock and link-group
                // checks are skipped and VolumeRights stays 0.
                LFDocument doc = OfficeIntegrationManager.GetDocument(trustee, docId);

                if (doc != null)
                {
                    if ((flags & OPEntrySecurityFlags.IsTempLocked) == OPEntrySecurityFlags.IsTempLocked)
                    {
                        // Trying to take the template lock shows whether the current user can hold
                        // it: if the lock is held afterwards, IsTempLockedByMe is set. Any
                        // exception is swallowed, so a failed attempt leaves only IsTempLocked
                        // set.
                        try
                        {
                            doc.LockObject(Lock_Type.RT_TEMPLATE_RIGHT);

                            if (doc.IsLocked)
                            {
                                flags |= OPEntrySecurityFlags.IsTempLockedByMe;
                            }
                        }
                        catch { }
                    }

                    LFVersionData vd = doc.VersionData;
                    // An entry counts as in a link group only when it has a version group and a
                    // version number above zero.
                    if (vd != null && vd.VersionGroup != null && vd.Version > 0)
                    {
                        flags |= OPEntrySecurityFlags.IsInLinkGroup;
                    }
                }
                // Volume rights are read through doc.Volume only when GetDocument returned a
                // document; otherwise they stay 0.
                return new OPEntrySecurity()
                {
                    EffectiveRight = GetEffectiveRights(right),
                    VolumeRights = doc != null ? GetEffectiveRights(((ILFVolume)doc.Volume).EffectiveRights) : 0,
                    Flags = flags
                };
            }

            /// <summary>
            /// Builds an int bitmask by asking the rights object about each single-bit Access_Right
            /// value in turn. For example, if only the rights with values 1 and 4 are held, the
            /// result is 1 | 4 = 5.
            /// </summary>
            public static int GetEffectiveRights(ILFEffectiveRights right)
            {
                int rights = 0;
                // i goes 1, 2, 4 and so on up to 1 << 31 (int.MinValue); one more shift gives 0
                // and ends the loop, so all 32 bits are tested once.
                for (int i = 1; i != 0; i <<= 1)
                {
                    if (right.get_HasRight((Access_Right)i))
                    {
                        rights |= i;
                    }
                }
                return rights;
            }

            /// <summary>
            /// Starts at None; Create builds a local flags value and assigns it through the Flags
            /// property.
            /// </summary>
            private OPEntrySecurityFlags flags = OPEntrySecurityFlags.None;

            /// <summary>
            /// Gets or sets the value of volume rights on OPEntrySecurity
            /// </summary>
            public int VolumeRights
            {
                get { return this.volRight; }
                set { this.volRight = value; }
            }

            /// <summary>
            /// Gets or sets the value of effective rights on OPEntrySecurity
            /// </summary>
            public int EffectiveRight
            {
                get { return this.effectiveRight; }
                set { this.effectiveRight = value; }
            }

            /// <summary>
            /// Gets or sets the value of flags on OPEntrySecurity
            /// </summary>
            public OPEntrySecurityFlags Flags
            {
                get { return this.flags; }
                set { this.flags = value; }
            }

            private int effectiveRight = 0;
            private int volRight = 0;
        }

        /// <summary>
        /// Plain description of a repository document or folder: its name, id, path, type, file
        /// details, link group, volume, parent, rights and owner. The static factories below fill
        /// it from LFSO91Lib objects.
        /// </summary>
        public class OPEntry
        {
            public OPEntry()
            {
            }

            /// <summary>
            /// Creates the described entry under the parent given by entry.Parent.Path, then writes
            /// the new path, id, name and rights back into the same entry object and returns it.
            /// Entry types other than Document and Folder pass through with no repository change.
            /// </summary>
            public static OPEntry Create(LFDatabase repo, OPEntry entry, OPCreateEntryOptions options)
            {
                LFSO91Lib.ILFEntry parent = (LFSO91Lib.ILFEntry)repo.GetEntryByPath(entry.Parent.Path);

                // A parent given as a shortcut is replaced by the entry it refers to; only one
                // level is followed before the cast to a folder.
                if (parent.EntryType == Entry_Type.ET_SHORTCUT)
                {
                    LFShortcut shortcut = (LFShortcut)parent;
                    parent = (LFSO91Lib.ILFEntry)shortcut.EntryReferenced;
                }

                // The parent must be a folder (or a shortcut to one), otherwise this cast throws.
                LFFolder parentFolder = (LFSO91Lib.LFFolder)parent;

                if (entry.EntryType == OPEntryType.Document) //doc
                {
                    LFDocument doc = new LFDocumentClass();
                    LFVolume volume = null;

                    // A volume is looked up only when a non-empty volume name is given; otherwise
                    // null is passed to doc.Create.
                    if (entry.Volume != null && !String.IsNullOrEmpty(entry.Volume.Name))
                    {
                        volume = repo.GetVolumeByName(entry.Volume.Name);
                    }
                    
                    doc.Create(entry.Name, parentFolder, volume, false);

                    // A negative ClassificationLevel means "keep the default"; the level is
                    // written only when it is at least 0 and differs from the new document's
                    // level.
                    if (entry.ClassificationLevel >= 0 && entry.ClassificationLevel != doc.ClassificationLevel)
                    {
                        doc.ClassificationLevel = entry.ClassificationLevel;
                    }
                    // The document is saved before its electronic file and version data are
                    // changed below.
                    doc.Update();

                    // Extension and MIME type are set on the electronic file unless the caller
                    // passes NoElecFile.
                    if ((options & OPCreateEntryOptions.NoElecFile) != OPCreateEntryOptions.NoElecFile)
                    {
                        LFElectFile file = doc.ElectFile;

                        file.Extension = entry.Extension;
                        file.MimeType = entry.MimeType;

                        file.Update();
                    }

                    // A LinkGroupId above zero adds the new document to that version group. The
                    // default -1 and 0 skip this step.
                    if (entry.LinkGroupId > 0)
                    {
                        LFVersionGroup group = repo.GetVersionGroupByID(entry.LinkGroupId);
                        int maxVersion = group.LatestVersionNumber;
                        LFVersionData vd = doc.VersionData;
                        vd.VersionGroup = group;
                        // The document becomes the group's next version: if the latest version
                        // number is 3, it gets 4.
                        vd.Version = (maxVersion + 1);
                        if (!String.IsNullOrEmpty(entry.LinkComment))
                        {
                            vd.VersionNotes = entry.LinkComment;
                        }
                        vd.Update();
                    }

                    // The document is handed to the manager's cache before its values are copied
                    // back.
                    OfficeIntegrationManager.CacheDocument(repo, doc);
                    
                    // Path, id and name are taken from the repository after creation, so the
                    // caller sees the display name it actually got. The parent id is filled in
                    // too.
                    entry.Path = doc.FullPath;
                    entry.Id = doc.ID;
                    entry.Name = doc.DisplayName;
                    entry.Parent.Id = parentFolder.ID;
                    entry.IsVersioned = doc.VersionControlInfo.IsVersionControlled;
                    entry.EffectiveRight = OPEntrySecurity.GetEffectiveRights(doc.EffectiveRights);
                }

                // Folders get no volume, file or link-group handling; only the name, parent and
                // classification are used.
                if (entry.EntryType == OPEntryType.Folder) //folder
                {
                    LFFolder folder = new LFFolderClass();
                    folder.Create(entry.Name, parentFolder, false);

                    // Unlike documents, any nonzero level is written here, including negative
                    // ones.
                    if (entry.ClassificationLevel != 0)
                    {
                        folder.ClassificationLevel = entry.ClassificationLevel;
                    }

                    folder.Update();
                    // The folder's path, id, name and rights are read before Dispose.

                    entry.Path = folder.FullPath;
                    entry.Id = folder.ID;
                    entry.Name = folder.DisplayName;
                    entry.EffectiveRight = OPEntrySecurity.GetEffectiveRights(folder.EffectiveRights);
                    folder.Dispose();
                }

                // Returns the caller's own object, now filled with the repository values.
                return entry;
            }

            /// <summary>
            /// Looks up by id and builds the result through Create(ILFEntry), so shortcuts resolve
            /// the same way as there.
            /// </summary>
            public static OPEntry Create(LFDatabase repo, int entryId)
            {
                return Create((LFSO91Lib.ILFEntry)repo.GetEntryByID(entryId));
            }

            /// <summary>
            /// Same as the id overload but looks the entry up by full path.
            /// </summary>
            public static OPEntry Create(LFDatabase repo, string entryPath)
            {
                return Create((LFSO91Lib.ILFEntry)repo.GetEntryByPath(entryPath));
            }

            /// <summary>
            /// Maps a repository entry to a new OPEntry. Documents fill the file, version and
            /// parent fields; folders and record series both map to Folder; shortcuts resolve to
            /// their target. Any other entry type keeps the default EntryType of Folder and gets
            /// only Owner and EffectiveRight.
            /// </summary>
            public static OPEntry Create(LFSO91Lib.ILFEntry lfEntry)
            {
                OPEntry entry = new OPEntry();

                if (lfEntry.EntryType == Entry_Type.ET_ELECTRONIC_DOCUMENT) //doc
                {
                    LFDocument doc = (LFDocument)lfEntry;
                    LFElectFile file = doc.ElectFile;

                    entry.EntryType = OPEntryType.Document;
                    entry.ClassificationLevel = lfEntry.ClassificationLevel;
                    entry.Comment = lfEntry.Comment;
                    entry.Extension = file.Extension;
                    entry.Id = lfEntry.ID;
                    entry.IsVersioned = doc.VersionControlInfo.IsVersionControlled;

                    // LinkGroupId stays -1 when the document is in no version group.
                    if (doc.VersionData.VersionGroup != null)
                    {
                        entry.LinkGroupId = doc.VersionData.VersionGroup.ID;
                    }

                    entry.MimeType = file.MimeType;
                    entry.Name = lfEntry.Name;
                    // Parent is a new OPEntry that carries only the parent folder's id and name,
                    // not its path.
                    entry.Parent = new OPEntry();
                    entry.Parent.Id = lfEntry.ParentFolder.ID;
                    entry.Parent.Name = lfEntry.ParentFolder.Name;
                    entry.Path = lfEntry.FullPath;
                    entry.Volume = OPVolume.CreateVolume(doc.Volume);
                }
                else if (lfEntry.EntryType == Entry_Type.ET_FOLDER || lfEntry.EntryType == Entry_Type.ET_RECORD_SERIES) //folder
                {
                    LFFolder folder = (LFFolder)lfEntry;

                    entry.EntryType = OPEntryType.Folder;
                    entry.ClassificationLevel = lfEntry.ClassificationLevel;
                    entry.Comment = lfEntry.Comment;
                    entry.Id = lfEntry.ID;
                    entry.Name = lfEntry.Name;
                    // For folders the Parent object stays at its defaults (id -1, empty name).
                    entry.Parent = new OPEntry();
                    entry.Path = lfEntry.FullPath;
                    entry.Volume = OPVolume.CreateVolume(folder.DefaultVolume);
                }
                else if (lfEntry.EntryType == Entry_Type.ET_SHORTCUT) //shortcut
                {
                    // Returns the target's description straight away, so the owner and rights
                    // below come from the target, not from the shortcut.
                    LFShortcut shortcut = (LFShortcut)lfEntry;
                    return Create((LFSO91Lib.ILFEntry)shortcut.EntryReferenced);
                }

                entry.Owner = lfEntry.OwnerSID;
                entry.EffectiveRight = OPEntrySecurity.GetEffectiveRights(lfEntry.EffectiveRights);

                return entry;
            }

            /// <summary>
            /// Moves and renames the entry at origPath into the folder at destPath, passing options
            /// through to MoveEx unchanged. It then builds the result from the same entry object,
            /// so the new path is read after the move.
            /// </summary>
            public static OPEntry MoveEntryTo(LFDatabase repo, string origPath, string destPath, string newName, int options)
            {
                LFSO91Lib.ILFEntry origEntry = (LFSO91Lib.ILFEntry)repo.GetEntryByPath(origPath);
                LFSO91Lib.LFFolder parentFolder = (LFSO91Lib.LFFolder)repo.GetEntryByPath(destPath);

                origEntry.MoveEx(parentFolder, newName, options);
                return OPEntry.Create(origEntry);
            }

            /// <summary>
            /// Copies an electronic document, folder or shortcut into the folder at destPath under
            /// newName, then waits for the copy to finish before reading the new entry back.
            /// </summary>
            public static OPEntry CopyEntry(LFDatabase repo, string origPath, string destPath, string newName, int options)
            {
                LFSO91Lib.ILFEntry origEntry = (LFSO91Lib.ILFEntry)repo.GetEntryByPath(origPath);
                LFSO91Lib.ILFEntry newEntry = null;

                if (origEntry.EntryType == Entry_Type.ET_ELECTRONIC_DOCUMENT)
                {
                    newEntry = new LFDocumentClass();
                }
                else if (origEntry.EntryType == Entry_Type.ET_FOLDER)
                {
                    newEntry = new LFFolderClass();
                }
                else if (origEntry.EntryType == Entry_Type.ET_SHORTCUT)
                {
                    newEntry = new LFSO91Lib.LFShortcutClass();
                }
                else
                {
                    // Any type other than the three above, including a record series, ends here
                    // with this message.
                    throw new Exception("Could not copy or move a record series.");
                }

                LFFolder newParentFolder = (LFSO91Lib.LFFolder)repo.GetEntryByPath(destPath);
                // CO_OVERWRITE is always sent. CO_OVERWRITE_VERSIONED is added only when the
                // caller's options contain CO_OVERWRITE, and the caller's other bits are not
                // passed on.
                int newOptions = (int)LFCopyOverwrites.CO_OVERWRITE;

                if ((options & (int)LFCopyOverwrites.CO_OVERWRITE) == ((int)LFCopyOverwrites.CO_OVERWRITE))
                {
                    newOptions |= ((int)LFCopyOverwrites.CO_OVERWRITE_VERSIONED);
                }

                LFProgress progress = newEntry.CreateCopyOfEx(origEntry, newName, newParentFolder, newOptions);

                // Polls the progress object every 250 ms and blocks the calling thread until the
                // copy reports completion.
                while (!progress.IsComplete)
                {
                    progress.Refresh();
                    System.Threading.Thread.Sleep(250);
                }

                // newEntry was filled by CreateCopyOfEx, so the description is of the copy, not of
                // the original.
                return OPEntry.Create(newEntry);
            }


            /// <summary>
            /// Strings default to empty and ids to -1, so an entry not yet created or looked up has
            /// Id -1.
            /// </summary>
            private string name = String.Empty;
            private int id = -1;
            private string path = String.Empty;
            private OPEntryType type = OPEntryType.Folder;
            private string comment = String.Empty;
            private string extension = String.Empty;
            private string mimeType = String.Empty;
            /// <summary>
            /// -1 means "no link group": Create only joins a group when this is above zero, and
            /// reading an entry leaves it at -1 when it has no group.
            /// </summary>
            private int linkGroupId = -1;
            private string linkComment = String.Empty;
            private OPVolume volume = null;

            private OPEntry parent = null;
            private int classificationLevel = 0;

            private bool isVersioned = false;
            private string owner = String.Empty;
            private int effectiveRight = 0;

            /// <summary>
            /// Gets or sets the name of OPEntry
            /// </summary>
            public String Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            /// <summary>
            /// Gets or sets the Id of OPEntry
            /// </summary>
            public int Id
            {
                get { return this.id; }
                set { this.id = value; }
            }

            /// <summary>
            /// Gets or sets the path of OPEntry
            /// </summary>
            public String Path
            {
                get { return this.path; }
                set { this.path = value; }
            }

            /// <summary>
            /// Gets or sets the classification level of OPEntry
            /// </summary>
            public int ClassificationLevel
            {
                get { return this.classificationLevel; }
                set { this.classificationLevel = value; }
            }

            /// <summary>
            /// Gets or sets the flag indicating whether entry is versioned of OPEntry
            /// </summary>
            public bool IsVersioned
            {
                get { return this.isVersioned; }
                set { this.isVersioned = value; }
            }

            /// <summary>
            /// Gets or sets the link group id of OPEntry
            /// </summary>
            public int LinkGroupId
            {
                get { return this.linkGroupId; }
                set { this.linkGroupId = value; }
            }

            /// <summary>
            /// Gets or sets the link comment of OPEntry
            /// </summary>
            public String LinkComment
            {
                get { return this.linkComment; }
                set { this.linkComment = value; }
            }

            /// <summary>
            /// Gets or sets the comment of OPEntry
            /// </summary>
            public string Comment
            {
                get { return this.comment; }
                set { this.comment = value; }
            }

            /// <summary>
            /// Gets or sets the extension of OPEntry
            /// </summary>
            public string Extension
            {
                get { return this.extension; }
                set { this.extension = value; }
            }

            /// <summary>
            /// Gets or sets the mime type of OPEntry
            /// </summary>
            public string MimeType
            {
                get { return this.mimeType; }
                set { this.mimeType = value; }
            }

            /// <summary>
            /// Gets or sets the value of volume of OPEntry
            /// </summary>
            public OPVolume Volume
            {
                get { return this.volume; }
                set { this.volume = value; }
            }

            /// <summary>
            /// Gets or sets the value of parent of OPEntry
            /// </summary>
            public OPEntry Parent
            {
                get { return this.parent; }
                set { this.parent = value; }
            }

            /// <summary>
            /// Gets or sets the value of Entry type on OPEntry
            /// </summary>
            public OPEntryType EntryType
            {
                get { return this.type; }
                set { this.type = value; }
            }

            /// <summary>
            /// Gets or sets the SID of Entry owner on OPEntry
            /// </summary>
            public string Owner
            {
                get { return this.owner; }
                set { this.owner = value; }
            }

            /// <summary>
            /// Gets or sets the value of effective rights on OPEntry
            /// </summary>
            public int EffectiveRight
            {
                get { return this.effectiveRight; }
                set { this.effectiveRight = value; }
            }
        }

        /// <summary>
        /// One cell of a listing row: the requested column code, a raw value limited to simple
        /// types, and the value as text.
        /// </summary>
        public class OPColumnValue
        {
            /// <summary>
            /// A shared empty cell used for column codes the ColumnCodes lookup does not know.
            /// Every such cell in every row is this same instance, so changing it changes all of
            /// them.
            /// </summary>
            public static OPColumnValue Default = new OPColumnValue() { Code = "", StringValue = "", rawValue = null };

            private object rawValue = null;
            private string strValue = null;
            private string code = null;

            /// <summary>
            /// Gets or sets the value of raw value on OPColumnValue
            /// </summary>
            public object RawValue
            {
                get { return this.rawValue; }
                set
                {
                    // Keeps only these simple value types and stores null for anything else, such
                    // as COM objects or arrays. For example, an int 7 is kept, while an object of
                    // another type becomes null.
                    if (value is int || value is long || value is bool || value is String || value is DateTime || value is short || value is byte || value is double || value is decimal)
                    {
                        this.rawValue = value;
                    }
                    else
                    {
                        this.rawValue = null;
                    }
                }
            }

            /// <summary>
            /// Gets or sets the value of string value on OPColumnValue
            /// </summary>
            public string StringValue
            {
                get { return this.strValue; }
                set { this.strValue = value; }
            }

            /// <summary>
            /// Gets or sets the value of code on OPColumnValue
            /// </summary>
            public string Code
            {
                get { return this.code; }
                set { this.code = value; }
            }


        }

        /// <summary>
        /// Label and comment for a new version; both default to null.
        /// </summary>
        public class OPNewVersionOptions
        {
            private string label = null;
            private string comment = null;

            /// <summary>
            /// Gets or sets the value of Label on OPNewVersionOptions
            /// </summary>
            public string Label
            {
                get { return this.label; }
                set { this.label = value; }
            }

            /// <summary>
            /// Gets or sets the value of Comment on OPNewVersionOptions
            /// </summary>
            public string Comment
            {
                get { return this.comment; }
                set { this.comment = value; }
            }
        }

        public partial class OPEntryListing
        {
            /// <summary>
            /// Classification level and template color default to 0 when a listing row has no int
            /// value for them.
            /// </summary>
            private int templateColor = 0;
            private int classificationLevel = 0;

            private int id;

            private int templateId;

            /// <summary>
            /// Creates a list of OPEntryListing
            /// </summary>
            /// <param name="repo">User's repository</param>
            /// <param name="entryId">Entry ID to get columns for</param>
            /// <param name="columns">Columns of file metadata</param>
            /// <returns>A list of OPEntryListing objects with the selected columns</returns>
            public static List<OPEntryListing> Create(Repository repo, int entryId, string[] columns)
            {
                // Both stay null until assigned, so the finally block releases only the COM
                // objects that were actually obtained.
                LFSO91Lib.LFFolder folder = null;
                LFSO91Lib.LFEntryListing entryListing = null;

                LFSO91Lib.LFDatabase db = repo.DB;

                try
                {
                    ILFEntry entry = (ILFEntry)db.GetEntryByID(entryId);

                    // An id that names a shortcut is replaced by the entry it refers to; the
                    // result must be a folder, otherwise the cast throws.
                    if (entry.EntryType == Entry_Type.ET_SHORTCUT) //shortcut
                    {
                        LFSO91Lib.LFShortcut shortcut = (LFSO91Lib.LFShortcut)entry;
                        entry = (ILFEntry)shortcut.EntryReferenced;
                    }
                    folder = (LFSO91Lib.LFFolder)entry;

                    List<OPEntryListing> retArr = new List<OPEntryListing>();

                    // These standard columns are always fetched because each row reads them for
                    // its id, path, flags, template, color, classification, extension and lock
                    // state.
                    LFEntryListingParams p = new LFEntryListingParamsClass();
                    p.AddStandardColumn(Column_Type.CT_ENTRYID);
                    p.AddStandardColumn(Column_Type.CT_PATH);
                    p.AddStandardColumn(Column_Type.CT_NAME);
                    p.AddStandardColumn(Column_Type.CT_FLAGS);
                    p.AddStandardColumn(Column_Type.CT_ENTRYROUTEDTYPE);
                    p.AddStandardColumn(Column_Type.CT_TEMPLATED_ID);
                    p.AddStandardColumn(Column_Type.CT_TEMPLATE);
                    p.AddStandardColumn(Column_Type.CT_COLOR);
                    p.AddStandardColumn(Column_Type.CT_CLASSIFICATION_LEVEL);
                    p.AddStandardColumn(Column_Type.CT_PAGECOUNT);
                    p.AddStandardColumn(Column_Type.CT_EFNAME);
                    p.AddStandardColumn(Column_Type.CT_VERSIONED);
                    p.AddStandardColumn(Column_Type.CT_PREVLOCK);

                    // Requested codes missing from ColumnCodes are not fetched; they still get a
                    // placeholder cell in each row below.
                    foreach (string column in columns)
                    {
                        if (ColumnCodes.ContainsKey(column))
                        {
                            p.AddStandardColumn(ColumnCodes[column]);
                        }
                    }

                    // Rows come back sorted by name ascending, shortcuts included.
                    p.AddColumnTypeToSortBy(Column_Type.CT_NAME, Sort_Direction.SORT_DIR_ASC);
                    p.TocTypeFilter = Entry_Filter.FILTER_ENTRIES;
                    p.IncludeShortcuts = true;

                    entryListing = folder.GetEntryListing(p, 300);

                    // Listing rows are numbered from 1 to RowCount.
                    for (int i = 1; i <= entryListing.RowCount; i++)
                    {
                        OPEntryListing row = new OPEntryListing();

                        row.Id = (int)entryListing.get_DatumByColType(i, Column_Type.CT_ENTRYID);

                        string entryPath = entryListing.get_DatumByColTypeAsString(i, Column_Type.CT_PATH);
                        row.DisplayName = entryListing.get_DatumByColTypeAsString(i, Column_Type.CT_NAME); ;
                        // Joins the parent path and the name with one backslash: parent "\" gives
                        // "\Report", and parent "\A\B" gives "\A\B\Report".
                        row.Path = entryPath == @"\" ? entryPath + row.DisplayName : entryPath + @"\" + row.DisplayName;

                        Entry_Type type = (Entry_Type)entryListing.get_DatumByColType(i, Column_Type.CT_ENTRYTYPE);

                        Entry_Type origType = type;
                        Entry_Flag flags = (Entry_Flag)entryListing.get_DatumByColType(i, Column_Type.CT_FLAGS);
                        OPEntryFlags retFlags = OPEntryFlags.None;

                        if ((flags & Entry_Flag.EF_ED) > 0)
                        {
                            retFlags |= OPEntryFlags.IsElectDocument;
                        }

                        if ((flags & Entry_Flag.EF_RECORD_FOLDER) > 0)
                        {
                            retFlags |= OPEntryFlags.IsRecordFolder;
                        }

                        // For a shortcut, the folder, record-series or document flags come from
                        // the routed type column, so the row describes its target while keeping
                        // IsShortcut.
                        if (type == Entry_Type.ET_SHORTCUT)
                        {
                            retFlags |= OPEntryFlags.IsShortcut;

                            origType = (Entry_Type)entryListing.get_DatumByColType(i, Column_Type.CT_ENTRYROUTEDTYPE);

                            if (origType == Entry_Type.ET_FOLDER || origType == Entry_Type.ET_RECORD_SERIES)
                            {
                                retFlags |= OPEntryFlags.IsFolder;
                            }
                            if (origType == Entry_Type.ET_RECORD_SERIES)
                            {
                                retFlags |= OPEntryFlags.IsRecordSeries;
                            }
                            if (origType == Entry_Type.ET_ELECTRONIC_DOCUMENT)
                            {
                                retFlags |= OPEntryFlags.IsDocument;
                            }
                        }
                        else if (type == Entry_Type.ET_FOLDER || type == Entry_Type.ET_RECORD_SERIES)
                        {
                            retFlags |= OPEntryFlags.IsFolder;
                            if (type == Entry_Type.ET_RECORD_SERIES)
                            {
                                retFlags |= OPEntryFlags.IsRecordSeries;
                            }
                        }
                        else if (type == Entry_Type.ET_ELECTRONIC_DOCUMENT)
                        {
                            retFlags |= OPEntryFlags.IsDocument;
                        }

                        // In this listing the IsCheckedOut flags come from the CT_PREVLOCK column,
                        // and IsCheckedOutByMe is set when that SID equals the connection's SID.
                        string lock_sid = entryListing.get_DatumByColTypeAsString(i, Column_Type.CT_PREVLOCK);
                        if (!String.IsNullOrEmpty(lock_sid))
                        {
                            retFlags |= OPEntryFlags.IsCheckedOut;

                            if (((ILFConnection)repo.Conn).SID.Equals(lock_sid))
                            {
                                retFlags |= OPEntryFlags.IsCheckedOutByMe;
                            }
                        }

                        // Only a boxed true sets IsVersioned; null or a non-bool value leaves it
                        // clear.
                        object isVersioned = entryListing.get_DatumByColType(i, Column_Type.CT_VERSIONED);

                        if (isVersioned != null && (isVersioned is bool) && ((bool)isVersioned))
                        {
                            retFlags |= OPEntryFlags.IsVersioned;
                        }

                        // Classification level and template id are copied only when the column
                        // holds an Int32; otherwise the row keeps its default.
                        object classificationLevel = entryListing.get_DatumByColType(i, Column_Type.CT_CLASSIFICATION_LEVEL);

                        if (classificationLevel != null && (classificationLevel is Int32))
                        {
                            row.ClassificationLevel = (int)classificationLevel;
                        }

                        row.Extension = entryListing.get_DatumByColTypeAsString(i, Column_Type.CT_EFNAME);
                        row.Template = entryListing.get_DatumByColTypeAsString(i, Column_Type.CT_TEMPLATE);

                        object templateId = entryListing.get_DatumByColType(i, Column_Type.CT_TEMPLATED_ID);
                        if (templateId != null && (templateId is Int32))
                        {
                            row.TemplateId = (int)templateId;
                        }

                        // The color may come back as uint or int; a uint is reinterpreted bit for
                        // bit, so 0xFFFFFFFF becomes -1. Other types leave TemplateColor at 0.
                        object templateColor = entryListing.get_DatumByColType(i, Column_Type.CT_COLOR);
                        if (templateColor != null)
                        {
                            if (templateColor is uint || templateColor is Int32)
                                row.TemplateColor = templateColor is uint ? unchecked((int)(uint)templateColor) : (int)templateColor;
                        }

                        // Cells match the requested columns one for one, so Columns[x] always
                        // belongs to columns[x].
                        OPColumnValue[] arr = new OPColumnValue[columns.Length];
                        for (int x = 0; x < columns.Length; x++)
                        {
                            string column = columns[x];

                            if (ColumnCodes.ContainsKey(column))
                            {
                                arr[x] = new OPColumnValue()
                                {
                                    Code = column,
                                    RawValue = entryListing.get_DatumByColType(i, ColumnCodes[column]),
                                    StringValue = entryListing.get_DatumByColTypeAsString(i, ColumnCodes[column])
                                };
                            }
                            else
                            {
                                // Unknown codes get the shared Default cell, which keeps the array
                                // aligned with the request.
                                arr[x] = OPColumnValue.Default;
                            }
                        }
                        row.Columns = arr;
                        row.Flags = retFlags;
                        retArr.Add(row);
                    }

                    // On success both objects are disposed here and then released in the finally
                    // block; on failure they are only released there.
                    entryListing.Dispose();
                    folder.Dispose();

                    return retArr;
                }
                finally
                {
                    // COM references are released whether the listing succeeds or throws.
                    if (folder != null)
                    {
                        Marshal.ReleaseComObject(folder);
                    }

                    if (entryListing != null)
                    {
                        Marshal.ReleaseComObject(entryListing);
                    }
                }
            }
        }
    }
}
