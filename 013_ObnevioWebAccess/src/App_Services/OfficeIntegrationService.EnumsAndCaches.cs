/*
 * Defines the value sets the Office integration service shares with its clients, plus two caches
 * built over LFSO91Lib COM objects. GetDocument first looks in a document cache stored in the
 * ASP.NET session. On a miss it loads the entry from the database, read-locks it when its
 * PLockData reports IsOwnedByMe, and passes it to CacheDocument. The ClearCachedDocument overloads
 * unlock and release cached documents for one entry, one repository or the whole session, and
 * remove the cache from the session once it is empty. OfficeIntegrationTemplateFormLogicRule
 * indexes a template's form logic rules by the field each rule fills, and works out which rules
 * need refreshing after a parent field changes; OfficeIntegrationFormLogicRuleCache keeps one such
 * index per template ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System;
using System.Runtime.InteropServices;
namespace Obnevio.WebAccess.App_Services
{
    public partial class OfficeIntegrationService : WebService
    {
        public enum OPEntryType { Document = 0, Folder, Other }
        public enum OPFieldType { Unknown, String, Date, Time, DateTime, List, Numeric, Binary, Short, Long}

        public enum OPFieldFormat { None, Custom, ShortDate, LongDate, ShortDateTime, LongDateTime, ShortTime, LongTime, GeneralNumeric, Currency, Percent, Scientific}
        /// <summary>
        /// Bits combine, so a field that can be both read and edited carries Read | Edit = 0x05;
        /// None (0) means no bit is set.
        /// </summary>
        [Flags]
        public enum OPFieldSecurities { None         = 0x00, // No security
                                        Read         = 0x01, // Read securities	
                                        Create       = 0x02, // Create securities
                                        Edit         = 0x04, // Edit securities
        }
        /// <summary>
        /// Data rights use the low bits and permission rights start at 0x10000. The composites work
        /// out to Read = 0x00020001, Write = 0x0000000E and FullControl = 0x000F000F, so testing
        /// (rights &amp; Write) == Write needs all three write bits.
        /// </summary>
        [Flags]
        public enum OPVolumeRights
        {
            ReadData = 0x00000001,
            WriteData = 0x00000002,
            AppendData = 0x00000004,
            CreateDocument = 0x00000008,
            Delete = 0x00010000,				// Grants delete access.
            ReadPermissions = 0x00020000,		// Read access to Security Descriptor (SD) data.
            ChangePermissions = 0x00040000,		// Write access to DACL.
            TakeOwnership = 0x00080000,			// Write access to owner.
            Read = OPVolumeRights.ReadData
                    | OPVolumeRights.ReadPermissions,  // Combination of ReadData and ReadPermissions.
            Write = OPVolumeRights.WriteData
                    | OPVolumeRights.AppendData
                    | OPVolumeRights.CreateDocument,  // Combination of WriteData, AppendData and CreateDocument.
            FullControl = OPVolumeRights.ReadData
                    | OPVolumeRights.WriteData
                    | OPVolumeRights.AppendData
                    | OPVolumeRights.CreateDocument
                    | OPVolumeRights.Delete
                    | OPVolumeRights.ReadPermissions
                    | OPVolumeRights.ChangePermissions
                    | OPVolumeRights.TakeOwnership
                    // Combination of all of the above rights.
        }
        [Serializable]
        public enum OPDocumentExportFormat
        {
            ElectFile = 1,
            Shortcut = 100
        }
        /// <summary>
        /// None is the bit 0x1 rather than zero, so a value holding only None is nonzero and (flags
        /// &amp; None) tests that bit; a default (zero) value matches no named member.
        /// </summary>
        [Serializable]
        [Flags]
        public enum OPEntryFlags
        {
            None = 0x00000001,
            IsVersioned = 0x00000002,
            IsCheckedOutByMe        = 0x00000004, // Set if Entry is a document version checked out by this user
            IsFolder = 0x00000008,  //Set if the entry is a folder
            IsDocument = 0x00000010,
            IsRecordSeries = 0x00000020,            // Set if the entry is a record series.
            IsRoot = 0x00000040,     // Set if Entry is the root folder
            IsRecordFolder = 0x00000080,            // Set if the entry is folder within a record series.
            IsShortcut = 0x00000100,                // Set if the entry is a shortcut (Does not apply to IEnt interfaces as a shortcut itself is a valid entry).
            IsElectDocument = 0x00000200,   //Entry is an elec doc
            IsCheckedOut = 0x00000400       // Document is currently checked out
        }
        /// <summary>
        /// Members sharing a name with OPEntryFlags sit on different bits here (IsElectDocument
        /// 0x80 against 0x200, IsCheckedOut 0x100 against 0x400), so a numeric value cannot be cast
        /// from one enum to the other.
        /// </summary>
        [Serializable]
        [Flags]
        public enum OPEntrySecurityFlags
        {
            None = 0x00000001, // No access at all
            IsVersioned= 0x00000002,        // Version control is enabled
            IsCheckedOutByMe = 0x00000004,  // Entry is checked out by you. 
            IsPlocked = 0x00000008,         // Entry is locked.
            IsPlockedByMe = 0x00000010,     // Entry is locked by you. You can also check if IsPlocked is true 
            IsCreator = 0x00000020,         // You created the entry
            IsInLinkGroup = 0x00000040,     // Entry is in an optical disk link group. Either the source or destination of a link.
            IsElectDocument = 0x00000080,   // Entry is an electronic document
            IsCheckedOut = 0x00000100,      // Document is currently checked out
            IsTempLocked = 0x00000200,      // Document is temp locked
            IsTempLockedByMe = 0x00000400   // The temp lock is owned by me
        }
        /// <summary>
        /// Options combine, so AutoRename | NoElecFile = 0x3 asks for both.
        /// </summary>
        [Flags]
        public enum OPCreateEntryOptions
        {
            None = 0x00000000,
            AutoRename = 0x00000001,                // Set if naming is to be done automatically (No renaming or error will occur)
            NoElecFile = 0x00000002                 // Creation of a blank electronic document will not take place. This is supposed to be
						                            // used for example when importing records where creation of a download events are unnecessary.
        }

        /// <summary>
        /// Each bit marks one kind of change between versions; a version with new field values and
        /// a new electronic file reports Fields | ElectFile = 0x05.
        /// </summary>
        [Flags]
        public enum OPVersionChanges
        {
            None = 0x00000000,
            Fields = 0x00000001,
            Templates = 0x00000002,
            ElectFile = 0x00000004,
            Page = 0x00000008,
            Text = 0x00000010,
            Image = 0x00000020,
            Annotation = 0x00000040
        }

        [Flags]
        public enum OPMetadataOptions
        {
            None = 0x00000000,
            Fields = 0x00000001,        //Fields of an entry are used for the MetaData.
            Template = 0x00000002,      //Template of an entry is suposed to be used for the MetaData.
            Tags = 0x00000004     //Tags of an entry are used for the MetaData.

        }

        /// <summary>
        /// Plain ordinal values rather than flags. Success is 5 rather than 0, so an uninitialised
        /// value reads as Unknown.
        /// </summary>
        public enum OPVerificationStatus
        {
            Unknown = 0,
            UntrustedCounterSignature = 1,
            InvalidSignature = 2,
            UnTrustedSignature = 3,
            UnTrustedCertifcateChain = 4,
            Success = 5
        }

        public static partial class OfficeIntegrationManager
        {
            /// <summary>
            /// Cache first, database second. A document found in the session cache is returned as
            /// is. A miss loads it through GetDocFromDatabase and caches it, so a later call for
            /// the same repository and entry in this session reuses the same COM object.
            /// </summary>
            public static LFSO91Lib.LFDocument GetDocument(LFSO91Lib.LFDatabase database, int entryId)
            {
                OfficeIntegrationDocumentCache documentCache = HttpContext.Current.Session[DocumentCacheKey] as OfficeIntegrationDocumentCache;
                LFSO91Lib.LFDocument document = null;
                if (documentCache != null)
                {
                    document = documentCache.GetDocument(database.Name, entryId);
                }
                // A null here covers two cases, no cache in the session yet and no entry under
                // this repository and ID; both take the database path.
                if (document == null)
                {
                    document = GetDocFromDatabase(database, entryId);
                    // GetDocFromDatabase returns null for folders and other non-document entries,
                    // so those are never cached and every call for them reaches the database.
                    if (document != null)
                    {
                        CacheDocument(database, document);
                    }
                }

                return document;
            }

            /// <summary>
            /// Unlocks the pslock of current cached document and clears the cache
            /// </summary>
            public static void ClearCachedDocument(HttpSessionState session)
            {
                OfficeIntegrationDocumentCache documentCache = session[DocumentCacheKey] as OfficeIntegrationDocumentCache;
                if (documentCache != null)
                {
                    // ClearAll unlocks and releases every cached document but leaves the entries
                    // in its dictionary, so the cache object itself is discarded from the session
                    // right after.
                    documentCache.ClearAll();
                }
                session[DocumentCacheKey] = null;
            }

            /// <summary>
            /// Unlocks and drops every cached document of one repository. When nothing remains, the
            /// cache is removed from the session entirely, so GetDocument then sees no cache at
            /// all.
            /// </summary>
            public static void ClearCachedDocument(string repository)
            {
                OfficeIntegrationDocumentCache documentCache = HttpContext.Current.Session[DocumentCacheKey] as OfficeIntegrationDocumentCache;
                if (documentCache != null)
                {
                    documentCache.ClearDocument(repository);
                    if (documentCache.Count == 0)
                    {
                        HttpContext.Current.Session[DocumentCacheKey] = null;
                    }
                }
            }

            /// <summary>
            /// Same as the repository overload, narrowed to a single entry ID; a missing entry
            /// changes nothing except the empty-cache check.
            /// </summary>
            public static void ClearCachedDocument(string repository, int entryId)
            {
                OfficeIntegrationDocumentCache documentCache = HttpContext.Current.Session[DocumentCacheKey] as OfficeIntegrationDocumentCache;
                if (documentCache != null)
                {
                    documentCache.ClearDocument(repository, entryId);
                    if (documentCache.Count == 0)
                    {
                        HttpContext.Current.Session[DocumentCacheKey] = null;
                    }
                }
            }

            /// <summary>
            /// Loads the entry by ID and returns it as a document only when its EntryType is a
            /// document, otherwise null.
            /// </summary>
            private static LFSO91Lib.LFDocument GetDocFromDatabase(LFSO91Lib.LFDatabase database, int entryId)
            {
                LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)database.GetEntryByID(entryId);
                if (entry.EntryType == LFSO91Lib.Entry_Type.ENTRY_TYPE_DOCUMENT)
                {
                    LFSO91Lib.LFDocument document = (LFSO91Lib.LFDocument)entry;
                    try
                    {
                        // Only a PLock owned by the current user leads to a read lock on the
                        // object. Any COM failure while reading the lock data or locking is
                        // swallowed, so the document is still returned, possibly unlocked.
                        LFSO91Lib.LFPLockData plockData = document.PLockData;
                        if (plockData != null && plockData.IsOwnedByMe)
                        {
                            document.LockObject(LFSO91Lib.Lock_Type.LOCK_TYPE_READ);
                        }
                    }
                    catch { }
                    return document;
                }
                return null;
            }

            /// <summary>
            /// Maps a case-insensitive repository-plus-ID key to one live LFDocument COM object.
            /// Removing an entry through this class also unlocks, disposes and releases that
            /// object.
            /// </summary>
            private class OfficeIntegrationDocumentCache
            {
                private Dictionary<string, LFSO91Lib.LFDocument> caches = new Dictionary<string, LFSO91Lib.LFDocument>();
                public LFSO91Lib.LFDocument GetDocument(string repository, int id)
                {
                    string key = GetDocIdentifier(repository, id);
                    LFSO91Lib.LFDocument document = null;
                    if (caches.TryGetValue(key, out document) == false)
                    {
                        return null;
                    }
                    else
                    {
                        return document;
                    }
                }
                public int Count
                {
                    get
                    {
                        return caches.Count;
                    }
                }
                
                /// <summary>
                /// Replaces any document already cached under the same key. The previous object is
                /// unlocked and released first so its lock is not left behind, then the new one is
                /// stored.
                /// </summary>
                public void AddDocument(LFSO91Lib.LFDatabase database, LFSO91Lib.LFDocument document)
                {
                    string key = GetDocIdentifier(database.Name, document.ID);
                    LFSO91Lib.LFDocument currentDoc = null;
                    if (caches.TryGetValue(key, out currentDoc) == true && currentDoc != null)
                    {
                        Unlock(currentDoc);
                    }
                    caches[GetDocIdentifier(database.Name, document.ID)] = document;
                }

                /// <summary>
                /// A key present with a null value is still removed; only the unlock step is
                /// skipped.
                /// </summary>
                public void ClearDocument(string repository, int entryId)
                {
                    string key = GetDocIdentifier(repository, entryId);
                    LFSO91Lib.LFDocument document = null;
                    if (caches.TryGetValue(key, out document) == true)
                    {
                        if (document != null)
                        {
                            Unlock(document);
                        }
                        caches.Remove(key);
                    }
                }

                /// <summary>
                /// Keys are collected first and removed in a second loop, because removing from a
                /// Dictionary while enumerating it throws InvalidOperationException.
                /// </summary>
                public void ClearDocument(string repository)
                {
                    List<int> entryIds = new List<int>();
                    int currentValue;
                    foreach (KeyValuePair<string, LFSO91Lib.LFDocument> kvp in caches)
                    {
                        // The prefix test ignores case, matching the upper-cased keys; for
                        // repository "repo" and key "REPO42", the remaining text is "42".
                        if (kvp.Key.StartsWith(repository, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // TryParse leaves 0 on failure, so a suffix that is not a number, or
                            // an ID of 0 or below, is skipped by the check that follows.
                            int.TryParse(kvp.Key.Substring(repository.Length), out currentValue);
                            if (currentValue > 0)
                            {
                                entryIds.Add(currentValue);
                            }
                        }
                    }

                    foreach (int entryId in entryIds)
                    {
                        ClearDocument(repository, entryId);
                    }
                }

                /// <summary>
                /// Every cached document is unlocked and released, but the dictionary keeps its
                /// entries; callers are expected to drop the cache object afterwards.
                /// </summary>
                public void ClearAll()
                {
                    foreach (KeyValuePair<string, LFSO91Lib.LFDocument> kvp in caches)
                    {
                        Unlock(kvp.Value);
                    }
                }

                /// <summary>
                /// Unlocks, disposes and releases the COM reference, in that order. A throw at any
                /// step skips the remaining steps and is swallowed.
                /// </summary>
                private void Unlock(LFSO91Lib.LFDocument entry)
                {
                    try
                    {
                        entry.UnlockObject();
                        entry.Dispose();
                        Marshal.ReleaseComObject(entry);
                    }
                    catch { }
                }

                /// <summary>
                /// Upper-cases the repository so names differing only in case share entries; "Repo"
                /// with ID 42 gives the key "REPO42".
                /// </summary>
                private string GetDocIdentifier(string repository, int entryId)
                {
                    return repository.ToUpperInvariant() + Convert.ToString(entryId);
                }
            }
                
            #region FormLogic Rule
            /// <summary>
            /// Builds each template's rule index on first request and keeps it, so later lookups
            /// for the same template ID skip the COM call.
            /// </summary>
            private class OfficeIntegrationFormLogicRuleCache
            {
                Dictionary<int, OfficeIntegrationTemplateFormLogicRule> templateRulesMap = new Dictionary<int,OfficeIntegrationTemplateFormLogicRule>();

                public OfficeIntegrationTemplateFormLogicRule GetTemplateFormLogicRule(LFSO91Lib.LFTemplate template)
                {
                    if (!templateRulesMap.ContainsKey(template.ID))
                    {
                        LFSO91Lib.LFFormLogicRuleCollection rules = template.GetAllFieldFormLogicRules();
                        templateRulesMap[template.ID] = new OfficeIntegrationTemplateFormLogicRule(rules);
                    }

                    return templateRulesMap[template.ID];
                }

                /// <summary>
                /// Disposes every index before emptying the map, so indexes handed out earlier are
                /// left empty too.
                /// </summary>
                public void Clear()
                {
                    foreach (KeyValuePair<int, OfficeIntegrationTemplateFormLogicRule> kvp in templateRulesMap)
                    {
                        kvp.Value.Dispose();
                    }

                    templateRulesMap.Clear();
                }
            }
            
            /// <summary>
            /// Read-only dictionary from template field ID to the form logic rule that supplies
            /// that field's values. It also keeps the set of field IDs that any rule lists as a
            /// parent.
            /// </summary>
            public class OfficeIntegrationTemplateFormLogicRule : IDictionary<int, LFSO91Lib.ILFFormLogicRule>, IDisposable
            {
                /// <summary>
                /// Held so the COM collection stays referenced while its rules are in use; Dispose
                /// sets it to null.
                /// </summary>
                private LFSO91Lib.LFFormLogicRuleCollection templateRules;
                private Dictionary<int, LFSO91Lib.ILFFormLogicRule> fieldRuleMap = new Dictionary<int, LFSO91Lib.ILFFormLogicRule>();
                /// <summary>
                /// Distinct parent field IDs across all rules, used by SetFormField to mark parent
                /// fields.
                /// </summary>
                private List<int> parentFieldIds = new List<int>();

                public OfficeIntegrationTemplateFormLogicRule(LFSO91Lib.LFFormLogicRuleCollection templateRules)
                {
                    this.templateRules = templateRules;

                    // The rule collection is indexed from 1 to Count inclusive.
                    for (int i = 1; i <= this.templateRules.Count; i++)
                    {
                        LFSO91Lib.ILFFormLogicRule rule = this.templateRules.GetRule(i);
                        // Dictionary.Add throws ArgumentException if two rules name the same
                        // TemplateFieldID, which aborts construction.
                        this.fieldRuleMap.Add(rule.TemplateFieldID, rule);

                        // The Contains check keeps parentFieldIds free of duplicates when several
                        // rules share a parent.
                        foreach (int parentFieldId in rule.ParentFieldIDs)
                        {
                            if(!this.parentFieldIds.Contains(parentFieldId))
                                this.parentFieldIds.Add(parentFieldId);
                        }
                    }
                }

                /// <summary>
                /// Linear scan over the untyped array; foreach casts each element to int, so an
                /// array of another element type throws InvalidCastException.
                /// </summary>
                private bool FieldIdInArray(int fieldId, Array fieldIds)
                {
                    foreach (int fId in fieldIds)
                    {
                        if (fId == fieldId)
                            return true;
                    }

                    return false;
                }

                /// <summary>
                /// Passed by ref so the changes made here reach the caller's OPField.
                /// </summary>
                public void SetFormField(ref OPField field)
                {
                    // A field driven by a rule becomes a list field marked as a form field; it is
                    // restricted exactly when the rule requires a value.
                    if (this.fieldRuleMap.ContainsKey(field.Id))
                    {
                        field.IsRestricted = this.fieldRuleMap[field.Id].ValueRequired;
                        field.Type = OPFieldType.List;
                        field.IsFormField = true;
                    }

                    // Checked separately from the rule map, so a field can be both a rule's target
                    // and a parent of other rules.
                    if(parentFieldIds.Contains(field.Id))
                        field.IsParentFormField = true;
                }

                /// <summary>
                /// Gets a list of form logic rules whose parent fields are effected by an update of a parent field.
                /// </summary>
                /// <param name="updatedFieldId">The parent field that has been updated.</param>
                /// <returns>An IEnumerable<LFSO91Lib.ILFFormLogicRule> collection of latest form logic rule values.</returns>
                public IEnumerable<LFSO91Lib.ILFFormLogicRule> GetEffectiveRules(int updatedFieldId)
                {
                    // Returns only rules one step away from the update. With rules B (field 2) ←
                    // [1] and C (field 3) ← [1, 2], updating field 1 returns B alone. C also
                    // depends on field 2, whose own rule reacts to field 1, so C waits until field
                    // 2 changes. Updating field 2 then returns C, since field 1 has no rule.
                    List<LFSO91Lib.ILFFormLogicRule> rules = new List<LFSO91Lib.ILFFormLogicRule>();
                    foreach (KeyValuePair<int, LFSO91Lib.ILFFormLogicRule> kvp in fieldRuleMap)
                    {
                        LFSO91Lib.ILFFormLogicRule rule = kvp.Value;

                        // Rules with no parents never react to an update and are skipped.
                        if (rule.ParentFieldIDs.Length > 0)
                        {
                            if (rule.ParentFieldIDs.Length == 1)
                            {
                                if ((int)rule.ParentFieldIDs.GetValue(0) == updatedFieldId)
                                    rules.Add(rule);
                            }
                            else if (FieldIdInArray(updatedFieldId, rule.ParentFieldIDs))
                            {
                                // A multi-parent rule is dropped when any other of its parents is
                                // itself a rule target that lists the updated field among its
                                // parents.
                                bool shouldAdd = true;
                                foreach (int ruleParentId in rule.ParentFieldIDs)
                                {
                                    if (ruleParentId != updatedFieldId && fieldRuleMap.ContainsKey(ruleParentId) && FieldIdInArray(updatedFieldId, fieldRuleMap[ruleParentId].ParentFieldIDs))
                                    {
                                        shouldAdd = false;
                                    }
                                }

                                if(shouldAdd)
                                    rules.Add(rule);
                            }
                        }
                    }

                    return rules;
                }



                #region IDictionary Implementation

                /// <summary>
                /// Mutating members of the IDictionary contract throw NotImplementedException; the
                /// map is filled only by the constructor.
                /// </summary>
                public void Add(int key, LFSO91Lib.ILFFormLogicRule value)
                {
                    throw new NotImplementedException();
                }

                public bool ContainsKey(int key)
                {
                    return fieldRuleMap.ContainsKey(key);
                }

                public ICollection<int> Keys
                {
                    get { return fieldRuleMap.Keys; }
                }

                public bool Remove(int key)
                {
                    throw new NotImplementedException();
                }

                public bool TryGetValue(int key, out LFSO91Lib.ILFFormLogicRule value)
                {
                    return fieldRuleMap.TryGetValue(key, out value);
                }

                public ICollection<LFSO91Lib.ILFFormLogicRule> Values
                {
                    get { return fieldRuleMap.Values; }
                }

                /// <summary>
                /// Returns null for an unknown key, unlike Dictionary, which throws
                /// KeyNotFoundException.
                /// </summary>
                public LFSO91Lib.ILFFormLogicRule this[int key]
                {
                    get
                    {
                        if (this.ContainsKey(key)) //fields can exists in one representation and not others. 
                            return fieldRuleMap[key];
                        else
                            return null;
                    }
                    set
                    {
                        throw new NotImplementedException();
                    }
                }

                public void Add(KeyValuePair<int, LFSO91Lib.ILFFormLogicRule> item)
                {
                    throw new NotImplementedException();
                }

                /// <summary>
                /// IDictionary.Clear throws like the other mutators; emptying goes through Dispose.
                /// </summary>
                public void Clear()
                {
                    throw new NotImplementedException();
                }

                public bool Contains(KeyValuePair<int, LFSO91Lib.ILFFormLogicRule> item)
                {
                    return fieldRuleMap.Contains(item);
                }

                public void CopyTo(KeyValuePair<int, LFSO91Lib.ILFFormLogicRule>[] array, int arrayIndex)
                {
                    throw new NotImplementedException();
                }

                public int Count
                {
                    get { return fieldRuleMap.Count; }
                }

                /// <summary>
                /// Reports read-only, matching the mutators that throw.
                /// </summary>
                public bool IsReadOnly
                {
                    get { return true; }
                }

                public bool Remove(KeyValuePair<int, LFSO91Lib.ILFFormLogicRule> item)
                {
                    throw new NotImplementedException();
                }

                public IEnumerator<KeyValuePair<int, LFSO91Lib.ILFFormLogicRule>> GetEnumerator()
                {
                    return fieldRuleMap.GetEnumerator();
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return ((System.Collections.IEnumerable)fieldRuleMap).GetEnumerator();
                }

                #endregion

                /// <summary>
                /// Empties both maps and drops the collection reference. Afterwards lookups find
                /// nothing and GetEffectiveRules returns an empty list.
                /// </summary>
                public void Dispose()
                {
                    templateRules = null;
                    fieldRuleMap.Clear();
                    parentFieldIds.Clear();
                }
            }
            #endregion
        }
    }
}
