/*
 * Serves web methods that read and change repository metadata: field, tag and link summaries for
 * entries, repository-wide template, field, tag and link definitions, the version-group membership
 * of documents, and the option lists of fields driven by form logic rules. Each method reaches the
 * repository either through the ConnectionManager stored in the request's session or through the
 * WebAccessSession's open entries, and then builds plain result objects from library collections
 * or LFQL query rows. Library collections and template field positions are 1-based, so loops run
 * from 1 to Count and write to index i - 1. The class implements IReadOnlySessionState, so ASP.NET
 * gives each request read-only access to session state. Most public methods pass any exception
 * through ErrorHandler.Standardize and throw the result. GetTemplateFields and the
 * supplemental-field callback use binary search, so the id arrays they search must be sorted
 * ascending.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Brettle.Web.NeatUpload;
using LFSO91Lib;
using System.Web.SessionState;
using System.Net.Mail;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.UserSettings;
using System.Text;
using System.Web.Script.Serialization;
using Web.Util;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Lightweight http handler utilized to return subsets of document metadata via the web access (http) interface.
    /// </summary>
    public class MetadataService : BaseWAIHttpHandler, IReadOnlySessionState
    {
        /// <summary>
        /// Single-bit flags that callers OR together into metadataFlags for GetMetadata and
        /// GetMetadataByVersion, one bit for each part of the summary; for example 0x5 asks for
        /// fields and links only.
        /// </summary>
        private const int INCLUDE_FIELDS_FLAG = 0x1;
        private const int INCLUDE_TAGS_FLAG = 0x2;
        private const int INCLUDE_LINKS_FLAG = 0x4;
        private const int INCLUDE_LINKEDGROUPS_FLAG = 0x8;
        private const int INCLUDE_VERSION_CONTROL_FLAG = 0x10;
        private const int INCLUDE_DIGITAL_SIGNATURES_FLAG = 0x20;
        private const int INCLUDE_ONLY_DIGITAL_SIGNATURES_LATEST_VERSION_FLAG = 0x40;

        /// <summary>
        /// Opens the requested entries read-only, turns metadataFlags into seven booleans and lets
        /// MetadataWrapper.SummarizeMetadata build one combined PartialMetadataInfo for all of
        /// them. For example 0x23 yields includeFields, includeTags and includeDigitalSignatures,
        /// with every other option false.
        /// </summary>
        [WAWebMethod]
        public PartialMetadataInfo GetMetadata(string repoName, int[] entryIds, int metadataFlags)
        {
            try
            {
                Logger.LogMessage(
                    Logger.LogLevel.ExtremeDetail, "GetMetadata called. Repo: {0} Entry IDs: {1}",
                    repoName, new ArrayToStringWrapper<int>(entryIds));

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                // Only the cloned database's Name is passed on below; the entries themselves are
                // opened through the session object.
                LFDatabase db = cm.GetRepositoryByName(repoName).CloneDatabase();
                WebAccessSession wac = WebAccessSession.GetSessionObject();

                // The order and content of the returned list are decided by EntryHelper, so ids it
                // cannot open may not appear in the summary.
                List<ILFHasTemplate> entries = EntryHelper.GetEntries<ILFHasTemplate>(wac, db.Name, entryIds, OpenOption.ReadOnly);
                MetadataWrapper metaWraper = new MetadataWrapper(entries.ToArray());
                metaWraper.IgnoreLastModifiedTimes = 63;
                // Each flag has a single bit, so masking and comparing with the flag is the same
                // as testing that bit; bits above 0x40 are ignored.
                bool includeFields = (metadataFlags & INCLUDE_FIELDS_FLAG) == INCLUDE_FIELDS_FLAG;
                bool includeTags = (metadataFlags & INCLUDE_TAGS_FLAG) == INCLUDE_TAGS_FLAG;
                bool includeLinks = (metadataFlags & INCLUDE_LINKS_FLAG) == INCLUDE_LINKS_FLAG;
                bool includeLinkedGroups = (metadataFlags & INCLUDE_LINKEDGROUPS_FLAG) == INCLUDE_LINKEDGROUPS_FLAG;
                bool includeVersionControl = (metadataFlags & INCLUDE_VERSION_CONTROL_FLAG) == INCLUDE_VERSION_CONTROL_FLAG;
                bool includeDigitalSignatures = (metadataFlags & INCLUDE_DIGITAL_SIGNATURES_FLAG) == INCLUDE_DIGITAL_SIGNATURES_FLAG;
                // Bit 0x40 is read independently of 0x20, and both values go to the wrapper as
                // they are, so the wrapper decides what 0x40 means when 0x20 is clear.
                bool includeOnlyLatestVersionDigitalSignatures = (metadataFlags & INCLUDE_ONLY_DIGITAL_SIGNATURES_LATEST_VERSION_FLAG) == INCLUDE_ONLY_DIGITAL_SIGNATURES_LATEST_VERSION_FLAG;

                return metaWraper.SummarizeMetadata(
                    includeFields, includeTags, includeLinks, includeLinkedGroups, includeVersionControl, includeDigitalSignatures, includeOnlyLatestVersionDigitalSignatures);
            }
            catch (Exception e)
            {
                // Callers only ever see the exception that ErrorHandler.Standardize returns, never
                // the original one; the same pattern closes most methods below.
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Uses the same flag decoding as GetMetadata but summarises one version of a single entry:
        /// only entries[0] is used, so entryIds needs at least one id that EntryHelper can open,
        /// and any further ids are ignored.
        /// </summary>
        [WAWebMethod]
        public PartialMetadataInfo GetMetadataByVersion(string repoName, int[] entryIds, int metadataFlags, int versionNum)
        {
            try
            {
                Logger.LogMessage(
                    Logger.LogLevel.ExtremeDetail, "GetMetadata called. Repo: {0} Entry IDs: {1}",
                    repoName, new ArrayToStringWrapper<int>(entryIds));

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName).CloneDatabase();
                WebAccessSession wac = WebAccessSession.GetSessionObject();

                List<ILFHasTemplate> entries = EntryHelper.GetEntries<ILFHasTemplate>(wac, db.Name, entryIds, OpenOption.ReadOnly);
                // versionNum is handed to VersionMetadataWrapper unchanged; this method does not
                // check it against the entry's version group.
                VersionMetadataWrapper metaWrapper = new VersionMetadataWrapper(entries[0], versionNum);
                bool includeFields = (metadataFlags & INCLUDE_FIELDS_FLAG) == INCLUDE_FIELDS_FLAG;
                bool includeTags = (metadataFlags & INCLUDE_TAGS_FLAG) == INCLUDE_TAGS_FLAG;
                bool includeLinks = (metadataFlags & INCLUDE_LINKS_FLAG) == INCLUDE_LINKS_FLAG;
                bool includeLinkedGroups = (metadataFlags & INCLUDE_LINKEDGROUPS_FLAG) == INCLUDE_LINKEDGROUPS_FLAG;
                bool includeVersionControl = (metadataFlags & INCLUDE_VERSION_CONTROL_FLAG) == INCLUDE_VERSION_CONTROL_FLAG;
                bool includeDigitalSignatures = (metadataFlags & INCLUDE_DIGITAL_SIGNATURES_FLAG) == INCLUDE_DIGITAL_SIGNATURES_FLAG;
                bool includeOnlyLatestVersionDigitalSignatures = (metadataFlags & INCLUDE_ONLY_DIGITAL_SIGNATURES_LATEST_VERSION_FLAG) == INCLUDE_ONLY_DIGITAL_SIGNATURES_LATEST_VERSION_FLAG;

                return metaWrapper.SummarizeMetadata(
                    includeFields, includeTags, includeLinks, includeLinkedGroups, includeVersionControl, includeDigitalSignatures, includeOnlyLatestVersionDigitalSignatures);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Delegates to the MetadataServiceManager held by the session object, so any load it
        /// starts belongs to that session; the returned string comes straight from the manager.
        /// </summary>
        [WAWebMethod]
        public string StartLoad(MetadataLoadParameters parameters)
        {
            try
            {
                WebAccessSession wac = WebAccessSession.GetSessionObject();
                return wac.MetadataServiceManager.StartLoad(parameters);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Opens every entry with default, writable options, applies the changes to all of them
        /// through one MetadataWrapper and returns the row count that the wrapper reports through
        /// its out parameter.
        /// </summary>
        [WAWebMethod]
        public int UpdateMetadata(string repoName, int[] entryIds, MetadataChanges changes)
        {
            int rowsAffected = -2;
            try
            {
                Logger.LogMessage(
                   Logger.LogLevel.ExtremeDetail, "UpdateMetadata called. Repo: {0} Entry IDs: {1}",
                   repoName, new ArrayToStringWrapper<int>(entryIds));

                WebAccessSession waSession = WebAccessSession.GetSessionObject();
                // Entries are opened in the order of entryIds; an id that appears twice is opened
                // twice and passed to the wrapper twice.
                List<ILFHasTemplate> entries = new List<ILFHasTemplate>(entryIds.Length);
                foreach (int id in entryIds)
                {
                    // The explicit cast throws InvalidCastException when an opened entry does not
                    // implement ILFHasTemplate, and the outer catch then standardizes that error.
                    entries.Add((ILFHasTemplate)waSession.OpenEntries.OpenEntry(repoName, id, OpenOption.Default, ShortcutOption.Semantic));
                }

                MetadataWrapper metaWrapper = new MetadataWrapper(entries.ToArray());
                try
                {
                    // The session is wrapped in a SessionCountObj before it is handed to the
                    // wrapper.
                    metaWrapper.UpdateMetadata(changes, new SessionCountObj(context.Session), out rowsAffected);
                }
                finally
                {
                    // Runs whether the update succeeded or threw, and unlocks only entries whose
                    // LockType is not LOCK_NONE. Unlock errors are swallowed, so one failed unlock
                    // neither stops the remaining unlocks nor replaces the exception from
                    // UpdateMetadata.
                    foreach (ILFHasTemplate entry in entries)
                    {
                        if (entry.LockType != Lock_Type.LOCK_NONE)
                        {
                            try
                            {
                                entry.UnlockObject();
                            }
                            catch (Exception)
                            { }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }

            return rowsAffected;
        }

        /// <summary>
        /// Only bit 0x1 of metadataFlags is read: when it is set, the result gets every template
        /// and every template field, each converted to a definition object; when it is clear, the
        /// result is returned with its arrays untouched.
        /// </summary>
        [WAWebMethod]
        public RepositoryMetadata GetRepositoryMetadata(string repoName, int metadataFlags)
        {
            try
            {
                Logger.LogMessage(
                    Logger.LogLevel.ExtremeDetail, "GetRepositoryMetadata called. Repo: {0}",
                    repoName);

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName);
                RepositoryMetadata result = new RepositoryMetadata();

                if ((metadataFlags & 0x1) == 0x1)
                {
                    // The Ex lookups take an argument of true here, whereas GetAllFieldDefinitions
                    // calls GetAllTemplateFields without any argument.
                    ILFCollection templates = db.GetAllTemplatesEx(true);
                    result.templates = new TemplateDefinition[templates.Count];
                    // The library collection is 1-based, so item i goes to array slot i - 1; a
                    // collection with Count 0 gives an empty array.
                    for (int i = 1; i <= templates.Count; i++)
                    {
                        LFTemplate template = (LFTemplate)templates[i];
                        result.templates[i - 1] = new TemplateDefinition(template);
                    }

                    ILFCollection fields = db.GetAllTemplateFieldsEx(true);
                    result.fields = new FieldDefinition[fields.Count];
                    for (int i = 1; i <= fields.Count; i++)
                    {
                        LFTemplateField field = (LFTemplateField)fields[i];
                        result.fields[i - 1] = new FieldDefinition(field);
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Returns null when templateName is null. Otherwise it returns the template definition
        /// plus a FieldDefinition for each field id in that definition, built with the template and
        /// the field's 1-based position. Field names are HTML-encoded, so a name like A&amp;B comes
        /// back as A&amp;amp;B.
        /// </summary>
        [WAWebMethod]
        public AllTemplateInfo GetTemplateDefinition(string repoName, string templateName)
        {
            try
            {
                Logger.LogMessage(
                    Logger.LogLevel.ExtremeDetail, "GetTemplateInfo called. Repo: {0}, Template: {1}",
                    repoName, templateName);

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName);
                if (templateName != null)
                {
                    LFTemplate curTemplate = db.GetTemplateByName(templateName);
                    AllTemplateInfo result = new AllTemplateInfo();
                    result.template = new TemplateDefinition(curTemplate);
                    // The field array has the length of the definition's own fields list, so
                    // fields[i] always matches template.fields[i].
                    result.fields = new FieldDefinition[result.template.fields.Length];
                    for (int i = 0; i < result.template.fields.Length; i++)
                    {
                        LFTemplateField curField = db.GetTemplateFieldByID(result.template.fields[i]);
                        // i + 1 turns the 0-based loop index into the 1-based position of the
                        // field within the template.
                        result.fields[i] = new FieldDefinition(curField, curTemplate, i + 1);
                        // Only the field names are encoded here; the template definition's name is
                        // returned as TemplateDefinition built it.
                        result.fields[i].name = System.Web.HttpUtility.HtmlEncode(result.fields[i].name);
                    }

                    return result;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Returns one FieldDefinition for each item in GetAllTemplateFields, in the order of that
        /// 1-based collection.
        /// </summary>
        [WAWebMethod]
        public FieldDefinition[] GetAllFieldDefinitions(string repoName)
        {
            try
            {
                Logger.LogMessage(
                    Logger.LogLevel.ExtremeDetail, "GetAllFieldDefinitions called. Repo: {0}",
                    repoName);

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName);
                ILFCollection fieldCol = db.GetAllTemplateFields();
                FieldDefinition[] result = new FieldDefinition[fieldCol.Count];
                for (int i = 1; i <= fieldCol.Count; i++)
                {
                    LFTemplateField curField = (LFTemplateField)fieldCol[i];
                    result[i - 1] = new FieldDefinition(curField);
                }
                return result;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Builds tag definitions from GetAuthorizedTags on the connection of a cloned Repository,
        /// so the list is whatever that connection's call returns, in collection order.
        /// </summary>
        [WAWebMethod]
        public TagDefinition[] GetAllTagDefinitions(string repoName)
        {
            try
            {
                Logger.LogMessage(
                    Logger.LogLevel.ExtremeDetail, "GetAllTagDefinitions called. Repo: {0}",
                    repoName);

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFConnection conn = cm.GetRepositoryByNameEx(repoName).Clone().Conn;
                ILFCollection tagCol = conn.GetAuthorizedTags();
                TagDefinition[] result = new TagDefinition[tagCol.Count];
                for (int i = 1; i <= tagCol.Count; i++)
                {
                    LFTag curTag = (LFTag)tagCol[i];
                    result[i - 1] = new TagDefinition(curTag);
                }
                return result;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Converts each link type of the cloned database into a LinkDefinition, keeping the order
        /// of the 1-based collection.
        /// </summary>
        [WAWebMethod]
        public LinkDefinition[] GetAllLinkDefinitions(string repoName)
        {
            try
            {

                Logger.LogMessage(
                    Logger.LogLevel.ExtremeDetail, "GetAllLinkDefinitions called. Repo: {0}",
                    repoName);

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName).CloneDatabase();
                ILFCollection linkTypeCol = db.GetAllLinkTypes();
                LinkDefinition[] result = new LinkDefinition[linkTypeCol.Count];
                for (int i = 1; i <= linkTypeCol.Count; i++)
                {
                    LFLinkType curLinkType = (LFLinkType)linkTypeCol[i];
                    LinkDefinition newDef = new LinkDefinition(curLinkType);
                    result[i - 1] = newDef;
                }
                return result;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        #region version control

        /// <summary>
        /// Puts a document that has no version group into a new group and saves both the group and
        /// the document. It returns true on success; a document that already belongs to a group
        /// makes it throw with a localized message, so false is never returned.
        /// </summary>
        [WAWebMethod]
        public bool CreateLinkGroup(string repoName, int documentId, string notes)
        {
            try
            {
                WebAccessSession wac = WebAccessSession.GetSessionObject();

                LFDocument docObj = (LFDocument)wac.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default, ShortcutOption.Semantic);
                LFVersionData verData = docObj.VersionData;
                LFVersionGroup vGroup = verData.VersionGroup;
                if (vGroup == null)
                {
                    vGroup = verData.AddToNewVersionGroup();
                }
                else
                {
                    // This exception is thrown inside the try block, so the caller receives it
                    // through ErrorHandler.Standardize like any other failure.
                    throw new Exception(StringTable.GetString("ERROR_DOCUMENT_ALREADY_IN_LINKED_GROUP"));
                }

                // The new group is saved before the document that refers to it.
                vGroup.Update();
                docObj.Update();
                docObj.Dispose();
                return true;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }


        /// <summary>
        /// Adds newDocumentId to the version group of documentId, creating that group first when
        /// there is none, and gives the new document the next version number and the supplied
        /// notes. It returns the new document's linked-group info.
        /// </summary>
        [WAWebMethod]
        public EntryLinkedGroupInfo AddVersion(string repoName, int documentId, int newDocumentId, string notes)
        {
            try
            {
                WebAccessSession wac = WebAccessSession.GetSessionObject();

                LFDocument docObj = (LFDocument)wac.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default, ShortcutOption.Semantic);
                // Both documents are opened through the session's open-entries list with default
                // options and semantic shortcut handling.
                LFDocument newDocObj = (LFDocument)wac.OpenEntries.GetEntry(repoName, newDocumentId, OpenOption.Default, ShortcutOption.Semantic);


                LFVersionData verData = docObj.VersionData;
                LFVersionGroup vGroup = verData.VersionGroup;

                if (vGroup == null) // if the doc is not part of a version group, add it to a new one
                {
                    vGroup = verData.AddToNewVersionGroup();
                }

                // Numbers continue from the group's latest version; a group whose latest version
                // is 3 gives the added document version 4.
                int newVersionNumber = vGroup.LatestVersionNumber + 1;

                LFVersionData newVerData = newDocObj.VersionData;
                // A failed write lock is ignored, and the version data of the new document is
                // assigned and updated anyway.
                try
                {
                    newVerData.LockObject(Lock_Type.LOCK_VERSIONDATAWRITE);
                }
                catch (Exception)
                { }
                newVerData.Version = newVersionNumber;
                newVerData.VersionGroup = vGroup;
                newVerData.VersionNotes = notes;
                newVerData.Update();
                try
                {
                    // The IsLocked check prevents an unlock call when the lock above was not
                    // obtained, and unlock errors are swallowed so they cannot hide a completed
                    // update.
                    if (newVerData.IsLocked)
                    {
                        newVerData.UnlockObject();
                    }
                }
                catch (Exception)
                { }

                // The info is read before either document is disposed, because it is built from
                // newDocObj and its version data.
                EntryLinkedGroupInfo result = LinkedGroupsWrapper.GetEntryVersionInfo(newDocObj, newVerData);
                newDocObj.Dispose();
                docObj.Dispose();
                return result;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Replaces the destination document's template and field values with those of the source.
        /// It first clears the template, removes every field and saves, then sets the source
        /// template, copies each field value through its field object and saves both the field data
        /// and the document.
        /// </summary>
        private static void CopyDocumentFields(LFDocument srcDoc, LFDocument destDoc)
        {
            ILFFieldData srcFieldData = srcDoc.FieldData;
            ILFFieldData destFieldData = destDoc.FieldData;
            destFieldData.Template = null;
            // The loop only counts; it removes index 1 each time because the remaining fields
            // shift down after each removal. With 3 fields, index 1 is removed three times.
            for (int i = destFieldData.FieldCount; i >= 1; i--)
            {
                destFieldData.RemoveFieldByIndex(1);
            }

            // The emptied state is saved before the source template is assigned, so no old values
            // remain when the new template is applied.
            destFieldData.Update();


            destFieldData.Template = srcFieldData.Template;
            for (int i = 1; i <= srcFieldData.FieldCount; i++)
            {
                // The field name at position i is used to look up the field object, while the
                // value is read by the same position, so the two always refer to the same field.
                string fieldName = srcFieldData.get_FieldName(i);
                LFTemplateField field = srcFieldData.get_FieldObject(fieldName);
                object fieldVal = srcFieldData.get_FieldByIndex(i);
                destFieldData.set_FieldByObject(field, fieldVal);
            }

            destFieldData.Update();
            destDoc.Update();
        }

        /// <summary>
        /// Takes the document out of its version group by setting the group to null. It returns
        /// true on success, and failures reach the caller as standardized exceptions.
        /// </summary>
        [WAWebMethod]
        public bool RemoveVersion(string repoName, int documentId)
        {
            try
            {
                WebAccessSession wac = WebAccessSession.GetSessionObject();

                LFDocument docObj = (LFDocument)wac.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default, ShortcutOption.Semantic);
                LFVersionData verData = docObj.VersionData;
                // Version data must be locked for writing before the group is changed, and it is
                // unlocked again after the update, also when the update throws.
                verData.LockObject(Lock_Type.LOCK_VERSIONDATAWRITE);
                try
                {
                    verData.VersionGroup = null;
                    verData.Update();
                }
                finally
                {
                    verData.UnlockObject();
                }
                return true;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }

        }


        /// <summary>
        /// Replaces the version notes of a document under the same lock-update-unlock pattern as
        /// RemoveVersion, and returns true when the update completes.
        /// </summary>
        [WAWebMethod]
        public bool ModifyVersionNote(string repoName, int documentId, string newNotes)
        {
            try
            {
                WebAccessSession wac = WebAccessSession.GetSessionObject();

                LFDocument docObj = (LFDocument)wac.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default, ShortcutOption.Semantic);
                LFVersionData verData = docObj.VersionData;
                // The unlock in the finally block runs only after the lock succeeded; a failed
                // lock skips the update and goes straight to the outer catch.
                verData.LockObject(Lock_Type.LOCK_VERSIONDATAWRITE);
                try
                {
                    verData.VersionNotes = newNotes;
                    verData.Update();
                }
                finally
                {
                    verData.UnlockObject();
                }
                return true;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }

        }

        /// <summary>
        /// Reports whether the document currently belongs to a version group, which is true exactly
        /// when VersionGroup is not null.
        /// </summary>
        [WAWebMethod]
        public bool IsVersioned(string repoName, int documentId)
        {
            try
            {
                WebAccessSession wac = WebAccessSession.GetSessionObject();

                LFDocument docObj = (LFDocument)wac.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default, ShortcutOption.Semantic);
                LFVersionData verData = docObj.VersionData;
                if (verData.VersionGroup == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        #endregion

        /// <summary>
        /// Gets a field's regular expression given DB name and field name, so complete field object is not constructed on client side, which is slow to compute
        /// </summary>
        /// <param name="dbname">repository name</param>
        /// <param name="fieldname">field name</param>
        /// <returns>regex</returns>
        [WAWebMethod]
        public String GetFieldRegEx(string dbname, string fieldname)
        {
            try
            {
                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(dbname);
                LFTemplateField field = db.GetTemplateFieldByName(fieldname);
                String regEx = "";
                // Date, date-time and time fields return a localized format string from
                // StringTable rather than a regex. Every other type returns the field's Regex with
                // each literal \d replaced by #, so \d{3}-\d{4} becomes #{3}-#{4}.
                switch (field.Type)
                {
                    case Field_Type.FT_DATE:
                        regEx = StringTable.GetString("DATE_FORMATTER");
                        break;
                    case Field_Type.FT_DATETIME:
                        regEx = StringTable.GetString("DATETIME_FORMATTER");
                        break;
                    case Field_Type.FT_TIME:
                        regEx = StringTable.GetString("TIME_FORMATTER");
                        break;
                    default:
                        regEx = field.Regex;
                        // A null or empty regex is returned as it is, so callers can get either
                        // null or an empty string for a field with no pattern.
                        if (!String.IsNullOrEmpty(regEx))
                        {
                            // String.Replace matches the two characters \d literally; it does not
                            // interpret the pattern as a regex.
                            regEx = regEx.Replace(@"\d", "#");
                        }
                        break;
                }
                return regEx;
            }
            catch (System.Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Gets the list of entries of a list field.
        /// Returns null if this is not a list field, otherwise all of its values.
        /// </summary>
        /// <param name="repoName"></param>
        /// <param name="fieldname"></param>
        /// <returns>field entries</returns>
        [WAWebMethod]
        public string[] GetFieldList(string repoName, string fieldname)
        {
            try
            {
                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName);
                LFTemplateField field = db.GetTemplateFieldByName(fieldname);
                if (field.Type != Field_Type.FT_LIST)
                {
                    return null;
                }
                else
                {
                    // List values are 1-based in the field indexer, so result[i] reads field[i +
                    // 1]; a list field with Count 0 gives an empty array, not null.
                    String[] result = new String[field.Count];
                    for (int i = 0; i < field.Count; i++)
                    {
                        result[i] = field[i + 1];
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }

        }

        #region GetTemplates
        /// <summary>
        /// Shape used for TemplateMap values in GetFieldListing: the template name and the ids of
        /// its fields as read from lf.pset_props.
        /// </summary>
        public struct TemplateListing
        {
            public string Name;
            public int[] Fields;
        }
        /// <summary>
        /// Reads every template id and name with one LFQL query on lf.pset and returns them as
        /// TemplateInfo objects sorted by name. A row with a null id gets -1 and a row with a null
        /// name gets an empty name.
        /// </summary>
        [WAWebMethod]
        public TemplateInfo[] GetTemplates(string repoName)
        {
            try
            {
                DateTime startTime = DateTime.Now;
                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName).CloneDatabase();

                const string strCmd = "select pset_id,pset_name from lf.pset";
                LFQuery query = db.CreateQuery();
                query.Command = strCmd;
                query.BeginSearch(true);
                ILFQueryResult result = query.GetResult();
                long columns = result.ColumnCount;
                List<TemplateInfo> list = new List<TemplateInfo>();
                // When the result has no columns, no rows are read and an empty array is returned.
                if (columns >= 1)
                {
                    while (result.Next())
                    {
                        LFQueryColumn column;
                        LFQueryColumn column2;
                        // Query columns are 1-based: column 1 is pset_id and column 2 is
                        // pset_name, following the select list.
                        column = (LFQueryColumn)result.GetColumnByIndex(1);
                        column2 = (LFQueryColumn)result.GetColumnByIndex(2);
                        int id = -1;
                        string name = "";
                        if (column != null && !column.IsNull)
                        {
                            // The id arrives as text and is parsed with int.Parse, which throws
                            // FormatException for non-numeric text; the catch below then
                            // standardizes that error.
                            id = int.Parse(column.String);
                        }

                        if (column2 != null && !column2.IsNull)
                        {
                            name = column2.String;
                        }

                        list.Add(new TemplateInfo(id, name));
                    }
                }
                query.Dispose();
                DateTime endTime = DateTime.Now;
                // Dividing ticks by TicksPerMillisecond gives whole milliseconds; 25,000,000 ticks
                // give 2500 ms.
                long retrievetime = (endTime - startTime).Ticks / TimeSpan.TicksPerMillisecond;
                list.Sort(
                     delegate(TemplateInfo t1, TemplateInfo t2)
                     {
                         // String.CompareTo uses a culture-sensitive comparison, so the order
                         // follows the current culture's rules rather than ordinal character
                         // codes.
                         return t1.name.CompareTo(t2.name);
                     });

                return list.ToArray();
            }
            catch (System.Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }

        }
        #endregion


        #region GetTemplateFields
        /// <summary>
        /// Gets the definitions of the fields of a template.
        /// </summary>
        /// <param name="repoName">the repository name</param>
        /// <param name="templateId">the template id</param>
        /// <param name="excludeFields">ids of fields returned only by id</param>
        /// <returns>the field definitions</returns>
        [WAWebMethod]
        public FieldDefinition[] GetTemplateFields(string repoName, int templateId, int[] excludeFields)
        {
            // Array.Sort sorts the caller's excludeFields array in place, which the binary search
            // in the protected overload needs. A null array makes Array.Sort throw
            // ArgumentNullException, which is then standardized.
            try
            {
                DateTime startTime = DateTime.Now;
                Array.Sort(excludeFields);
                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                Repository repo = cm.GetRepositoryByNameEx(repoName);
                FieldDefinition[] result = GetTemplateFields(repo, templateId, excludeFields);
                DateTime endTime = DateTime.Now;
                long retrievetime = (endTime - startTime).Ticks / TimeSpan.TicksPerMillisecond;
                return result;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Builds the field definitions of one template in template order. Fields the user cannot
        /// read are left out unless the connection has administration privilege. Excluded ids
        /// produce a FieldDefinition built from the id alone, and other fields get a full
        /// definition, plus form-rule data when the template has a dynamic rule.
        /// </summary>
        protected FieldDefinition[] GetTemplateFields(Repository repo, int templateId, int[] excludeFields)
        {
            WebAccessSession ws = WebAccessSession.GetSessionObject();
            LFDatabase db = repo.DB;
            LFConnection conn = repo.Conn;
            // The template is fetched through the session object rather than directly from the
            // database.
            LFTemplate template = ws.RetrieveTemplate(db, templateId);
            int templateCount = template.Count;
            List<FieldDefinition> fields = new List<FieldDefinition>(templateCount);
            // Administration privilege overrides the per-field READ check in the loop, so an
            // administrator sees every field.
            bool isAdmin = conn.get_HasPrivilege(Privilege.PRIV_ADMINISTRATION);
            bool templateHasFormLogicRule = false;
            if (db != null && template != null)
            {
                // The dynamic-rule check is made once per template, and its result decides whether
                // getFieldFormData runs for each included field.
                templateHasFormLogicRule = ws.RetreiveTemplateHasDynamicRule(db, templateId);
            }

            for (int i = 1; i <= templateCount; i++)
            {
                LFTemplateField field = (LFTemplateField)template[i];
                ILFEffectiveRights fieldEffectivePermissions = field.EffectiveRights;
                // make sure this field has the READ r  ight
                if (fieldEffectivePermissions.get_HasRight(Access_Right.READ) || isAdmin)
                {
                    int curFieldId = field.ID;
                    // Array.BinarySearch needs excludeFields sorted ascending; the public overload
                    // and GetFieldDefinitions sort it first.
                    if (Array.BinarySearch(excludeFields, curFieldId) < 0)
                    {
                        FieldDefinition curField = new FieldDefinition(field);
                        fields.Add(curField);

                        if (templateHasFormLogicRule)
                        {
                            // i is passed as the field's 1-based position in the template, which
                            // is the index that GetFieldFormLogicRule expects.
                            getFieldFormData(template, i, curField);
                        }
                    }
                    else
                    {
                        // An excluded field still takes its place in the result, as an id-only
                        // definition, so positions stay aligned with the template's readable
                        // fields.
                        fields.Add(new FieldDefinition(curFieldId));
                    }
                }
            }
            return fields.ToArray();
        }

        /// <summary>
        /// Copies the form logic rule of the field at the given template position into the
        /// definition: the Validate flag and the ids of its ancestor fields. Exceptions are
        /// swallowed, and the finally block attaches whatever was built before a failure.
        /// </summary>
        private static void getFieldFormData(LFTemplate template, int index, FieldDefinition curFieldDef)
        {
            LFFormLogicRule rule = null;
            int[] ancestorIds = null;
            FieldFormRuleInfo ruleInfo = null;
            try
            {
                rule = template.GetFieldFormLogicRule(index);
                ruleInfo = new FieldFormRuleInfo();
                ruleInfo.Validate = rule.Validate;
                // Only ancestor relationships are read; related fields are converted from the
                // 1-based collection into a 0-based id array.
                ILFCollection relatedFields = rule.GetRelatedFields(Form_Logic_Rule_Relationship.FLRR_ANCESTOR);
                ancestorIds = new int[relatedFields.Count];
                for (int j = 1; j <= relatedFields.Count; ++j)
                {
                    LFTemplateField ancestorField = (LFTemplateField)relatedFields[j];
                    ancestorIds[j - 1] = ancestorField.ID;
                }
                ruleInfo.AncestorFieldIDs = ancestorIds;
            }
            catch (Exception)
            {

            }
            finally
            {
                // hasFieldFormRule is set as soon as the rule was fetched, even when reading its
                // details threw later. If GetRelatedFields fails, for example, the definition
                // still gets ruleInfo with Validate set and no AncestorFieldIDs.
                if (rule != null)
                {
                    curFieldDef.hasFieldFormRule = true;
                }

                if (ruleInfo != null)
                {
                    curFieldDef.rule = ruleInfo;
                }
            }
        }

        #endregion

        #region GetFieldDefinitions

        /// <summary>
        /// Returns a dictionary with up to two keys. "templateFields" holds the result of
        /// GetTemplateFields when templateId is positive, and "fields" holds the definitions of
        /// fieldIds when that array is non-empty; when neither applies, the dictionary is empty.
        /// </summary>
        [WAWebMethod]
        public Dictionary<String, FieldDefinition[]> GetFieldDefinitions(string repoName, int templateId, int[] fieldIds, int[] excludeFields)
        {
            try
            {
                DateTime startTime = DateTime.Now;

                Dictionary<String, FieldDefinition[]> resultSet = new Dictionary<String, FieldDefinition[]>();

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                // The Repository is cloned, and both branches below use the clone.
                Repository repo = cm.GetRepositoryByNameEx(repoName).Clone();

                // get template fields
                if (templateId > 0)
                {
                    // excludeFields is sorted in place only in this branch, because only
                    // GetTemplateFields searches it; it may be null when templateId is not
                    // positive.
                    Array.Sort(excludeFields);
                    FieldDefinition[] templateFields = GetTemplateFields(repo, templateId, excludeFields);
                    resultSet["templateFields"] = templateFields;
                }
                // get specified fields
                if (fieldIds.Length > 0)
                {
                    FieldDefinition[] fieldDefs = new FieldDefinition[fieldIds.Length];

                    WebAccessSession ws = WebAccessSession.GetSessionObject();

                    // the LFQL approach requires only one roundtrip and is much faster
                    fieldDefs = GetFieldDefinitionsByIdListLFQL(ws, repo.DB, fieldIds);

                    // The "fields" array has one slot for each requested id, in request order,
                    // with null for ids the lookup did not return.
                    resultSet["fields"] = fieldDefs;
                }

                DateTime endTime = DateTime.Now;
                long retrievetime = (endTime - startTime).Ticks / TimeSpan.TicksPerMillisecond;


                return resultSet;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }


        /// <summary>
        /// Looks up all ids with one session call that returns definitions keyed by id text, then
        /// lays them out in the order of fieldIds. Missing ids become null and repeated ids repeat,
        /// so [5, 9] with only "5" found gives [def5, null].
        /// </summary>
        private FieldDefinition[] GetFieldDefinitionsByIdListLFQL(WebAccessSession waSession, ILFDatabase db, int[] fieldIds)
        {
            Dictionary<string, FieldDefinition> map = waSession.GetFieldDefinitionsLFQL((LFDatabase)db, fieldIds);
            var fielddefs = new List<FieldDefinition>();
            foreach (int fieldId in fieldIds)
            {
                if (map.ContainsKey(fieldId.ToString()))
                {
                    fielddefs.Add(map[fieldId.ToString()]);
                }
                else
                {
                    fielddefs.Add(null);
                }
            }
            return fielddefs.ToArray();
        }

        #endregion

        #region GetAllTemplatesIDName

        /// <summary>
        /// Maps each template id to its name from one LFQL query on lf.Pset. Rows whose id is 0 or
        /// whose name is empty are skipped, and Dictionary.Add throws ArgumentException if the same
        /// id appears twice.
        /// </summary>
        private static Dictionary<int, String> GetAllTemplatesIDName(ILFDatabase db)
        {
            Dictionary<int, string> templateIdName = new Dictionary<int, string>();
            const string strCmd = "select pset_id,pset_name from lf.Pset";
            LFQuery query = db.CreateQuery();
            query.Command = strCmd;
            query.BeginSearch(true);
            ILFQueryResult result = query.GetResult();
            long columns = result.ColumnCount;
            if (columns >= 1)
            {
                while (result.Next())
                {
                    int id = 0;
                    String name = "";
                    LFQueryColumn column = (LFQueryColumn)result.GetColumnByIndex(1);
                    if (column != null && !column.IsNull)
                    {
                        id = int.Parse(column.String);
                    }
                    LFQueryColumn column2 = (LFQueryColumn)result.GetColumnByIndex(2);
                    if (column2 != null && !column2.IsNull)
                    {
                        name = column2.String;
                    }
                    if (id != 0 && name != "")
                    {
                        templateIdName.Add(id, name);
                    }
                }
            }
            query.Dispose();
            return templateIdName;
        }

        #endregion

        #region GetTemplateFieldDict

        /// <summary>
        /// Maps each template id to the field ids listed for it in lf.pset_props, in row order. A
        /// row with a null field id still creates an empty list for its template, so the rows
        /// (1,10), (1,11) and (2,null) give {1: [10, 11], 2: []}.
        /// </summary>
        private static Dictionary<int, List<int>> GetTemplateFieldDict(ILFDatabase db)
        {
            const string strCmd = "select pset_id,prop_id from lf.pset_props";
            LFQuery query = db.CreateQuery();
            query.Command = strCmd;
            query.BeginSearch(true);
            ILFQueryResult result = query.GetResult();
            long columns = result.ColumnCount;
            Dictionary<int, List<int>> templsFields = new Dictionary<int, List<int>>();
            if (columns >= 1)
            {
                while (result.Next())
                {
                    LFQueryColumn column;
                    LFQueryColumn column2;
                    column = (LFQueryColumn)result.GetColumnByIndex(1);
                    column2 = (LFQueryColumn)result.GetColumnByIndex(2);
                    int pset_id = -1;
                    int field_id = -1;
                    if (column != null && !column.IsNull)
                    {
                        pset_id = int.Parse(column.String);
                    }
                    if (column2 != null && !column2.IsNull)
                    {
                        field_id = int.Parse(column2.String);
                    }
                    // Rows without a template id are dropped, because -1 marks a null column.
                    if (pset_id != -1)
                    {
                        if (!templsFields.ContainsKey(pset_id))
                        {
                            templsFields.Add(pset_id, new List<int>());
                        }
                        if (field_id != -1)
                        {
                            List<int> t = templsFields[pset_id];
                            t.Add(field_id);
                        }
                    }
                }
            }
            query.Dispose();
            return templsFields;
        }
        #endregion

        #region GetFieldListing

        /// <summary>
        /// Result of GetFieldListing: FieldNames maps field id text to field name, and TemplateMap
        /// maps template id text to its listing. Each stays null unless the matching flag was
        /// passed.
        /// </summary>
        public struct FieldListing
        {
            public Dictionary<string, string> FieldNames;
            public Dictionary<string, TemplateListing> TemplateMap;
        }

        /// <summary>
        /// Fills the requested parts of a FieldListing. Field names come from one query on
        /// lf.Prop_def, and the template map comes from the two query helpers joined on template
        /// id.
        /// </summary>
        [WAWebMethod]
        public FieldListing GetFieldListing(String dbname, bool needFieldNames, bool needTemplateMap)
        {
            try
            {
                FieldListing output = new FieldListing();
                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFDatabase db = cm.GetRepositoryByName(dbname);
                if (needFieldNames)
                {
                    output.FieldNames = new Dictionary<string, string>();
                    // The format string has no placeholders, so string.Format returns it
                    // unchanged; rows whose prop_type is 'B' are left out.
                    string strCmd = string.Format("SELECT prop_name, prop_id FROM lf.Prop_def WHERE prop_type <> 'B' ORDER BY prop_name ASC");
                    LFQuery query = db.CreateQuery();
                    query.Command = strCmd;
                    query.BeginSearch(true);
                    ILFQueryResult result = query.GetResult();
                    long columns = result.ColumnCount;
                    if (columns >= 1)
                    {
                        while (result.Next())
                        {
                            int field_id = 0;
                            String field_name = "";
                            LFQueryColumn column = (LFQueryColumn)result.GetColumnByIndex(1);
                            if (column != null && !column.IsNull)
                            {
                                field_name = column.String;
                            }
                            LFQueryColumn column2 = (LFQueryColumn)result.GetColumnByIndex(2);
                            if (column2 != null && !column2.IsNull)
                            {
                                field_id = int.Parse(column2.String);
                            }
                            // Rows missing an id or a name are skipped; a repeated id overwrites
                            // the earlier name through the indexer.
                            if (field_id != 0 && field_name != "")
                            {
                                output.FieldNames[field_id.ToString()] = field_name;
                            }
                        }
                    }
                    query.Dispose();
                }

                if (needTemplateMap)
                {
                    output.TemplateMap = new Dictionary<String, TemplateListing>();
                    Dictionary<int, List<int>> templsFields = GetTemplateFieldDict(db);
                    Dictionary<int, String> templateIdName = GetAllTemplatesIDName(db);

                    // Keying by template name makes the second loop add templates to TemplateMap
                    // in name order, and Pair carries the id along. Every template id found in
                    // pset_props must also appear in templateIdName, or the indexer below throws
                    // KeyNotFoundException. Template names must be unique, or SortedDictionary.Add
                    // throws.
                    SortedDictionary<String, Pair<int, TemplateListing>> templateMap = new SortedDictionary<String, Pair<int, TemplateListing>>();
                    foreach (KeyValuePair<int, List<int>> elem in templsFields)
                    {
                        int pset_id = elem.Key;
                        int[] fields = elem.Value.ToArray();

                        String psetname = templateIdName[pset_id];
                        TemplateListing curTemplate = new TemplateListing();
                        curTemplate.Name = psetname;
                        curTemplate.Fields = fields;
                        templateMap.Add(psetname, new Pair<int, TemplateListing>(pset_id, curTemplate));
                    }
                    foreach (KeyValuePair<String, Pair<int, TemplateListing>> elem in templateMap)
                    {
                        // The output key is the template id as text; the name-sorted order only
                        // affects the order in which entries are inserted into a Dictionary, which
                        // does not promise to keep that order.
                        output.TemplateMap[elem.Value.First.ToString()] = elem.Value.Second;
                    }
                }

                return output;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }


        #endregion

        /// <summary>
        /// Arguments for the form-value methods. The constructor defaults are EntryId -1, which
        /// makes the lookup start from new field data, MaxResults Int32.MaxValue as the cap passed
        /// to the list lookup, and an empty DependentFields, which produces no option lists at all.
        /// </summary>
        public class GetUpdateFieldFormValsParams
        {
            public GetUpdateFieldFormValsParams()
            {
                EntryId = -1;
                MaxResults = Int32.MaxValue;
                DependentFields = new int[0];
            }

            public String Repository { set; get; }

            public int EntryId { set; get; }
            public int TemplateId { set; get; }
            public Dictionary<string, object>[] NewFieldValues { set; get; }

            public int[] DependentFields { set; get; }
            public int MaxResults { set; get; }
        };

        #region GetUpdatedFieldFormVals
        /// <summary>
        /// Entry-form variant: an empty option list stays empty instead of falling back to every
        /// value of the bound column.
        /// </summary>
        [WAWebMethod]
        public string[] GetUpdatedFieldFormVals(GetUpdateFieldFormValsParams args)
        {
            try
            {
                return GetUpdatedFieldFormVals(args, false);
            }
            catch (System.Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }
        /// <summary>
        /// Search-form variant: when a rule yields no options, every distinct value of the rule's
        /// bound column is offered instead.
        /// </summary>
        [WAWebMethod]
        public string[] GetUpdatedFieldFormValsSearch(GetUpdateFieldFormValsParams args)
        {
            try
            {
                return GetUpdatedFieldFormVals(args, true);
            }
            catch (System.Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }
        #endregion


        /// <summary>
        /// Opens the entry through the session's open-entries list and returns the values that
        /// Listings reads for the named field.
        /// </summary>
        [WAWebMethod]
        public string[] GetMultiValuedFieldTooltipData(String dbname, int entryId, String fieldName)
        {
            try
            {
                WebAccessSession wac = WebAccessSession.GetSessionObject();
                ILFHasTemplate entry = (ILFHasTemplate)wac.OpenEntries.GetEntry(dbname, entryId, OpenOption.Default, ShortcutOption.Semantic);
                return Listings.GetFieldDataArrayFromEntryObject(entry, fieldName);

            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Reads every distinct non-null value of the rule's bound column in its external table,
        /// ordered by the rule's sort column when one is set. Values are returned with trailing
        /// spaces trimmed, and an empty query result gives an empty list.
        /// </summary>
        private List<String> GetAllDynamicValuesByRule(LFFormLogicRule rule)
        {
            string tableName = ((ILFQueryExternalDB)rule.BoundTable).Name;
            string bindColumn = rule.BoundColumn;
            string sortColumn = rule.SortColumn;
            Sort_Direction sortDirection = rule.SortOrder;
            List<String> distinctValues = new List<String>();

            // Identifiers are placed inside double quotes, with each embedded double quote
            // doubled; a column named my"col becomes "my""col". Null names become empty
            // identifiers.
            string strCmd = string.Format("SELECT DISTINCT \"{0}\" from LFE.\"{1}\"",
                (bindColumn ?? string.Empty).Replace("\"", "\"\""),
                (tableName ?? string.Empty).Replace("\"", "\"\""));
            sortColumn = (sortColumn ?? string.Empty).Replace("\"", "\"\"");
            if (!String.IsNullOrEmpty(sortColumn))
            {
                strCmd += string.Format(" ORDER BY \"{0}\"", sortColumn);
            }
            // DESC is appended whenever the rule's direction is descending.
            if (sortDirection == Sort_Direction.SORT_DIR_DESC)
            {
                strCmd += " DESC";
            }


            LFQuery query = rule.Database.CreateQuery();
            query.Command = strCmd;
            query.BeginSearch(true);
            ILFQueryResult result = query.GetResult();
            long columns = result.ColumnCount;
            if (columns >= 1)
            {
                while (result.Next())
                {
                    LFQueryColumn column = (LFQueryColumn)result.GetColumnByIndex(1);
                    if (column != null && !column.IsNull)
                    {
                        distinctValues.Add(column.String.TrimEnd());
                    }
                }
            }
            query.Dispose();
            return distinctValues;

        }

        /// <summary>
        /// Builds field data for the entry or for a new blank record, applies the caller's pending
        /// values, and then returns one HTML option list for each dependent field position. It
        /// repeats until every dependent field's current value appears in its own list, clearing
        /// values that do not.
        /// </summary>
        private string[] GetUpdatedFieldFormVals(GetUpdateFieldFormValsParams args, bool isSearchQuery)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject();
            LFDatabase db = waSession.ConnectionManager.GetRepositoryByName(args.Repository);
            LFFieldData fieldData = null;

            // A positive EntryId uses the open entry's own field data; any other value creates
            // fresh field data on the database, which starts with no values.
            if (args.EntryId > 0)
            {
                ILFHasTemplate entry = (ILFHasTemplate)waSession.OpenEntries.GetEntry(args.Repository, args.EntryId, OpenOption.Default, ShortcutOption.Semantic);
                fieldData = entry.FieldData;
            }
            else
            {
                fieldData = new LFFieldData();
                fieldData.CreateEx(db);
            }
            LFTemplate template = db.GetTemplateByID(args.TemplateId);
            fieldData.Template = template;

            //allow for sets of new fields values
            if (args.NewFieldValues != null)
            {
                // Keeps one change per field id, the one with the lowest fieldIndex; because the
                // comparison is >=, a later value with an equal index wins. Field 7 sent as
                // (2,"a"), (0,"b"), (0,"c") keeps "c" at index 0.
                var fieldChanges = new Dictionary<String, _MetadataFieldChange>();
                foreach (var field in args.NewFieldValues)
                {
                    // Each value dictionary must contain fieldID, fieldIndex and fieldNewValue; a
                    // missing key or non-numeric text throws, and that error reaches the caller
                    // through the public wrappers.
                    int fieldID = int.Parse(field["fieldID"].ToString());
                    int fieldIndex = int.Parse(field["fieldIndex"].ToString());
                    var strVal = field["fieldNewValue"].ToString();
                    if (!fieldChanges.ContainsKey(field["fieldID"].ToString()))
                    {
                        if (String.IsNullOrEmpty(strVal)) strVal = "";
                        fieldChanges[field["fieldID"].ToString()] = new _MetadataFieldChange(fieldID, strVal, fieldIndex);
                    }
                    else
                    {
                        var curChange = fieldChanges[fieldID.ToString()];
                        if (curChange.LowestIndex >= fieldIndex)
                        {
                            fieldChanges[field["fieldID"].ToString()] = new _MetadataFieldChange(fieldID, strVal, fieldIndex);
                        }
                    }
                }

                foreach (var fieldChange in fieldChanges.Values)
                {
                    if (fieldChange.LowestIndex <= 0) //should only need assigments for changes with indecies less than one
                    {
                        // The template field is looked up by id and the value is set by the
                        // field's name.
                        LFTemplateField curField = db.GetTemplateFieldByID(fieldChange.FieldID);
                        fieldData.set_Field(curField.Name, fieldChange.NewValue);
                    }
                }
            }

            List<string> results = new List<string>();
            // repeat the process because the lookups may have changed...
            bool keepTrying;
            do
            {
                // Each clear only empties a dependent field, and nothing in the loop sets a value
                // again, so the number of non-empty dependent fields drops on every repeated pass
                // and the loop ends.
                keepTrying = false;
                results.Clear();

                // Get all the form logic rules
                foreach (int index in args.DependentFields)
                {
                    try
                    {
                        // The same 1-based position selects the rule from the template and the
                        // value from the field data below.
                        LFFormLogicRule rule = template.GetFieldFormLogicRule(index);
                        LFQueryColumn[] columns = EntryFieldWrapper.GetFieldFormAvailList(rule, fieldData, args.MaxResults);

                        var options = new StringBuilder();

                        var entryValList = new List<string>();
                        foreach (LFQueryColumn query in columns)
                        {
                            String strVal = query.String ?? string.Empty;
                            // The displayed value and the option value are HTML-encoded and have
                            // trailing spaces trimmed, while entryValList keeps the raw string for
                            // the membership check.
                            options.AppendFormat("<option value=\"{0}\">{0}</option>", HttpUtility.HtmlEncode(strVal.TrimEnd()));
                            entryValList.Add(query.String);
                        }

                        // With no options from the rule, the search form falls back to every value
                        // of the bound column; the entry form keeps only the empty option.
                        if (columns.Length == 0)
                        {
                            // if this is a query form, get all the possible field entries, not just the ones associated with this entry
                            if (isSearchQuery)
                            {
                                var allVals = GetAllDynamicValuesByRule(rule);
                                foreach (var strVal in allVals)
                                {
                                    options.AppendFormat("<option value=\"{0}\">{0}</option>", HttpUtility.HtmlEncode(strVal));
                                    entryValList.Add(strVal);
                                }
                            }
                        }

                        // The leading empty option lets the user clear the field.
                        results.Add("<option value=\"\"></option>" + options);  //to allow deselecting

                        // assert to make sure we actually have the most up to date values (not out of bounds)
                        var curVal = fieldData.get_FieldByIndexAsString(index);
                        // A non-empty current value missing from the new list is cleared and
                        // another pass is requested, because other dependent lists may depend on
                        // it. An empty value never triggers a repeat.
                        if (!String.IsNullOrEmpty(curVal) && entryValList.IndexOf(fieldData.get_FieldByIndexAsString(index)) == -1)
                        {
                            fieldData.set_FieldByIndex(index, string.Empty);
                            keepTrying = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            while (keepTrying);
            // Only the lists from the last pass are returned, since results is cleared at the
            // start of every pass.
            return results.ToArray();
        }

        /// <summary>
        /// Collects the requested definition sets under fixed keys: bit 1 gives templateDefs, bit 2
        /// gives tagDefs and bit 4 gives linkDefs, so flags 5 returns templates and links. Errors
        /// arrive already standardized by the called methods.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> GetMetadataDefinitions(string repoName, int flags)
        {
            var outputDict = new Dictionary<string, object>();
            if ((flags & 1) == 1)
            {
                outputDict["templateDefs"] = GetTemplates(repoName);
            }

            if ((flags & 2) == 2)
            {
                outputDict["tagDefs"] = GetAllTagDefinitions(repoName);
            }

            if ((flags & 4) == 4)
            {
                outputDict["linkDefs"] = GetAllLinkDefinitions(repoName);
            }
            return outputDict;
        }

        #region outlookSettings

        /// <summary>
        /// Bundles the results of the three settings helpers below under fixed keys, so the client
        /// gets the template map, field map and initial values in one call.
        /// </summary>
        [WAWebMethod]
        public Dictionary<String, Object> GetOutlookSettings_Metadata(string repoName)
        {
            try
            {
                var allMetaDefinitions = new Dictionary<string, object>();
                allMetaDefinitions["GetTemplateMapJson"] = OutlookSettings_GetTemplateMapJson(repoName);
                allMetaDefinitions["GetFieldMapJson"] = OutlookSettings_GetFieldMapJson(repoName);
                allMetaDefinitions["GetInitialValuesJson"] = OutlookSettings_GetInitialValuesJson(repoName);
                return allMetaDefinitions;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Builds one object per template keyed by template id text, each holding the template's
        /// name and field ids. Templates with no rows in pset_props get an empty field array, and
        /// only templates with an id and a name are listed.
        /// </summary>
        public Dictionary<string, object> OutlookSettings_GetTemplateMapJson(string repoName)
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = cm.GetRepositoryByName(repoName);

            var output = new Dictionary<string, object>();
            Dictionary<int, String> templateIdName = GetAllTemplatesIDName(db);
            Dictionary<int, List<int>> templsFields = GetTemplateFieldDict(db);
            foreach (var templPair in templateIdName)
            {
                var templateDict = new Dictionary<string, object>();
                templateDict["name"] = templPair.Value;
                if (templsFields.ContainsKey(templPair.Key))
                {
                    templateDict["fields"] = templsFields[templPair.Key].ToArray();
                }
                else
                {
                    templateDict["fields"] = new int[0];
                }

                output[templPair.Key.ToString()] = templateDict;
            }
            return output;
        }

        /// <summary>
        /// Maps each template field's id text to its name and its Field_Type as an integer.
        /// </summary>
        private Dictionary<string, object> OutlookSettings_GetFieldMapJson(string repoName)
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = cm.GetRepositoryByName(repoName);

            var output = new Dictionary<string, object>();

            var fields = db.GetAllTemplateFields();

            // foreach casts each collection item to LFTemplateField, so a non-field item would
            // throw InvalidCastException.
            foreach (LFTemplateField field in fields)
            {
                var fieldDict = new Dictionary<string, object>();
                fieldDict["name"] = field.Name;
                fieldDict["fieldtype"] = (int)field.Type;

                output[field.ID.ToString()] = fieldDict;
            }
            return output;
        }

        /// <summary>
        /// Reads the user's saved settings for this repository. "templateID" holds the id of the
        /// configured template when it resolves by name, and "mapping" holds each field name that
        /// has a non-empty target setting.
        /// </summary>
        private Dictionary<string, object> OutlookSettings_GetInitialValuesJson(string repoName)
        {
            var output = new Dictionary<string, object>();

            ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = cm.GetRepositoryByName(repoName);
            WebAccessSession wac = WebAccessSession.GetSessionObject();

            Obnevio.WebAccess.Common.UserSettings.UserSettings userSettings = wac.ConnectionManager.GetUserSettings(db);
            string targetTemplateId = userSettings["[SETTINGS]MsgImp_Template"];
            if (!String.IsNullOrEmpty(targetTemplateId))
            {
                try
                {
                    // A failed template lookup is ignored, so templateID is simply absent from the
                    // output.
                    LFTemplate templ = db.GetTemplateByName(targetTemplateId);

                    output["templateID"] = templ.ID.ToString();
                }
                catch (Exception)
                {
                }
            }

            var fieldMapStuff = new Dictionary<String, object>();
            var allFields = db.GetAllTemplateFields();
            for (int i = 1; i <= allFields.Count; i++)
            {
                LFTemplateField curField = allFields[i] as LFTemplateField;
                // The setting key is the fixed prefix followed by the field name; a field named
                // Subject reads "[SETTINGS]MsgImp_Field_Subject".
                string outlookFieldName = string.Format("{0}{1}", "[SETTINGS]MsgImp_Field_", curField.Name);
                string targetFieldName = userSettings[outlookFieldName];
                if (!String.IsNullOrEmpty(targetFieldName))
                {
                    fieldMapStuff[curField.Name] = targetFieldName;
                }
            }
            output["mapping"] = fieldMapStuff;

            return output;
        }

        #endregion

        #region SupplementalFieldsSelectionDialog_Callback
        /// <summary>
        /// Compares the fields selected in the dialog with the template's fields and the current
        /// supplemental fields. Selected ids that are in neither go to fieldsToAdd, and
        /// supplemental ids that were not selected go to fieldsToRemove. With supplemental [3, 8],
        /// template [1, 2] and selected ["2", "3", "5"], the output is add ["5"] and remove ["8"].
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> SupplementalFieldsSelectionDialog_Callback(
            int[] suppFieldIds, int[] templateFieldIds, string[] selectedFieldIds)
        {
            try
            {
                Dictionary<string, object> output = new Dictionary<string, object>();
                List<String> fieldsToAdd = new List<String>();
                List<string> fullSuppFieldList = new List<string>();
                // The removal list starts with every supplemental id, and selected ones are taken
                // out below.
                foreach (int curFieldId in suppFieldIds)
                {
                    fullSuppFieldList.Add(curFieldId.ToString());
                }

                if (selectedFieldIds != null && selectedFieldIds.Length > 0)
                {
                    foreach (string id in selectedFieldIds)
                    {
                        try
                        {
                            // Non-numeric ids make int.Parse throw, and the empty catch skips
                            // them.
                            int idNum = int.Parse(id);
                            // Both searches need templateFieldIds and suppFieldIds sorted
                            // ascending; nothing here sorts them. A selected id that belongs to
                            // the template is ignored, even if it is also supplemental.
                            if (Array.BinarySearch(templateFieldIds, idNum) < 0)
                            {
                                // if it is not part of the template
                                if (Array.BinarySearch(suppFieldIds, idNum) < 0)
                                {
                                    // if it is not already a supplemental field
                                    fieldsToAdd.Add(idNum.ToString());
                                }
                                else
                                { // if it already is a supplemental field, make sure to remove it from the remove list.
                                    fullSuppFieldList.Remove(idNum.ToString());
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }

                // Send back an array of field ids to add and remove. Entry preview is smart enough to remove related fields if the remove field is present.
                output["fieldsToAdd"] = fieldsToAdd.ToArray();
                // Ids are returned as strings, in the order of suppFieldIds minus the selected
                // ones.
                output["fieldsToRemove"] = fullSuppFieldList.ToArray();
                return output;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }


        #endregion
    }
}
