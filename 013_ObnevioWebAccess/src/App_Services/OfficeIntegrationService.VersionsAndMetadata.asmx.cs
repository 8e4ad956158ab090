/*
 * Exposes session-enabled SOAP web methods that run version-control, metadata, template and export
 * operations against a named repository for an office client. Most methods follow one path: read
 * the per-session ConnectionManager, resolve the repository by name, usually load the document by
 * entry id, call the repository library, then wrap the outcome in an OPResult or a derived result
 * type. Each call runs inside an OPDebug scope whose Result property holds the reply, and any
 * exception is caught and returned as a failure result rather than a SOAP fault. The two export
 * methods write a document to a temporary file on the first call, then return byte ranges of it
 * under a token so later calls can fetch further chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.Services.Protocols;

namespace Obnevio.WebAccess.App_Services
{
    public partial class OfficeIntegrationService : System.Web.Services.WebService
    {
        /// <summary>
        /// Checks out a document
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        [WebMethod(EnableSession = true)]
        public OPResult CheckOut(string repositoryName, int entryId)
        {
            // The OPDebug scope wraps the whole call and holds the reply in Result; because the
            // return is inside the using block, Dispose runs only after dbg.Result has been read
            // for the return value.
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    // Session is only readable because the attribute sets EnableSession = true;
                    // the connection manager comes from that session, so repository access belongs
                    // to the calling user's session.
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    // Loads the entry as a document; an unknown id or a non-document entry is
                    // expected to throw here, which the catch below turns into a failure result.
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    LFSO91Lib.LFVersionControlInfo versInfo = doc.VersionControlInfo;
                    // The check-out has to succeed before the comment is touched; if it throws,
                    // the comment is left as it was.
                    versInfo.CheckOut();
                    // Clears the document comment after check-out; CheckIn and SetVersionComment
                    // write doc.Comment again, so this blank is what remains if neither supplies
                    // text.
                    doc.Comment = string.Empty;
                    // Persists the cleared comment; without Update the change stays only on the
                    // in-memory object.
                    doc.Update();
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    // Any exception, from the session lookup through the repository calls, becomes
                    // a failure OPResult carrying the exception, so the client always gets a
                    // result object back.
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Undo checkout on a document
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        [WebMethod(EnableSession = true)]
        public OPResult UndoCheckout(string repositoryName, int entryId)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    LFSO91Lib.LFVersionControlInfo versInfo = doc.VersionControlInfo;
                    // Only the check-out is undone; unlike CheckOut, the document comment is not
                    // changed here.
                    versInfo.UndoCheckOut();
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Revert a document to a revision
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="version">The version id.</param>
        [WebMethod(EnableSession = true)]
        public OPResult RevertToVersion(string repositoryName, int entryId, int version)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    LFSO91Lib.LFVersionControlInfo versInfo = doc.VersionControlInfo;
                    // The version number is passed through unchanged; an invalid number surfaces
                    // as an exception and a failure result.
                    versInfo.RevertToRevision(version);
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Places a document under version control
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="options">The details of comment and labels.</param>
        [WebMethod(EnableSession = true)]
        public OPResult PutUnderVersionControl(string repositoryName, int entryId, OPNewVersionOptions options)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    // The comment is stored and saved on the document before the version-control
                    // calls, the same order CheckIn uses, so it is in place when the new version
                    // is created.
                    doc.Comment = options.Comment;
                    doc.Update();
                    // Takes a lock on the version-control information before that information is
                    // read and changed below.
                    doc.LockObject(LFSO91Lib.Lock_Type.ltVersionControlInfo);
                    LFSO91Lib.LFVersionControlInfo versInfo = doc.VersionControlInfo;
                    versInfo.PutUnderVersionControl();
                    // A null or empty Label skips all label work; the version itself is still
                    // placed under control.
                    if (!string.IsNullOrEmpty(options.Label))
                    {
                        // Indexing the history by its Count selects the entry at the highest
                        // position, which is taken as the version just created.
                        LFSO91Lib.LFDocumentVersion version = versInfo.VersionHistory[versInfo.VersionHistory.Count];
                        // Labels come as one semicolon-separated string; for example "Draft;
                        // Final;;" splits into "Draft", " Final", "" and "", and after trimming
                        // only Draft and Final are added.
                        string[] labels = options.Label.Split(new char[] { ';' });
                        foreach (string curLabel in labels)
                        {
                            string label = curLabel.Trim();
                            // Blank pieces from doubled or trailing semicolons or spaces are
                            // skipped instead of being sent as empty labels.
                            if (!string.IsNullOrEmpty(label))
                                version.AddLabel(label, true);
                        }
                        // A single Update saves all added labels together; it runs even when every
                        // piece was blank and nothing was added.
                        version.Update();
                    }
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Checks in a document
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="options">The details of comment and labels.</param>
        [WebMethod(EnableSession = true)]
        public OPResult CheckIn(string repositoryName, int entryId, OPNewVersionOptions options)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    // As in PutUnderVersionControl, the comment is set and saved before the
                    // version-creating call so the checked-in version carries it.
                    doc.Comment = options.Comment;
                    doc.Update();
                    LFSO91Lib.LFVersionControlInfo versInfo = doc.VersionControlInfo;
                    // If the document is not checked out or the call fails, the exception skips
                    // the label step and a failure result is returned, though the comment saved
                    // above stays.
                    versInfo.CheckIn();
                    if (!string.IsNullOrEmpty(options.Label))
                    {
                        // Same label handling as PutUnderVersionControl: the last entry in the
                        // history gets each trimmed, non-empty label from the semicolon list.
                        LFSO91Lib.LFDocumentVersion version = versInfo.VersionHistory[versInfo.VersionHistory.Count];
                        string[] labels = options.Label.Split(new char[] { ';' });
                        foreach (string curLabel in labels)
                        {
                            string label = curLabel.Trim();
                            if (!string.IsNullOrEmpty(label))
                                version.AddLabel(label, true);
                        }
                        version.Update();
                    }
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Sets the version comment.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="comment">The version comment.</param>
        [WebMethod(EnableSession = true)]
        public OPResult SetVersionComment(string repositoryName, int entryId, string comment)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    // Writes the document-level comment, the same field that CheckIn fills and
                    // CheckOut clears, not the comment of a stored version.
                    doc.Comment = comment;
                    doc.Update();
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Updates a document version comment and labels
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="version">The version id.</param>
        /// <param name="details">The details of delete and added labels and the comment.</param>
        [WebMethod(EnableSession = true)]
        public OPResult UpdateDocumentVersion(string repositoryName, int entryId, int version, OPVersionDetails details)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    // Here the version is chosen by its version number through
                    // get_VersionByNumber, not by position in the history as in CheckIn.
                    LFSO91Lib.LFVersionHistory versions = doc.VersionControlInfo.VersionHistory;
                    LFSO91Lib.LFDocumentVersion docVersion = versions.get_VersionByNumber(version);
                    // SaveComment lets the caller tell "leave the comment alone" apart from "set
                    // it to empty"; when false, Comment is ignored.
                    if (details.SaveComment)
                        docVersion.Comment = details.Comment;
                    // Additions run before removals, so a label named in both AddedLabels and
                    // DeletedLabels ends up removed; a null list throws and yields a failure
                    // result.
                    foreach (string label in details.AddedLabels)
                        docVersion.AddLabel(label, true);
                    foreach (string label in details.DeletedLabels)
                        docVersion.RemoveLabel(label);
                    // One Update saves the comment and all label changes together; an exception
                    // before this point leaves them unsaved.
                    docVersion.Update();
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Updates the entry/document classification level.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="clsLevel">The classification level.</param>
        [WebMethod(EnableSession = true)]
        public OPResult UpdateEntryClassificationLevel(string repositoryName, int entryId, int clsLevel)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    // A negative level skips the repository entirely and still reports success;
                    // for example clsLevel -1 returns a true result without loading the document.
                    if (clsLevel >= 0)
                    {
                        Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                        LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                        LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                        // The level is assigned only when it differs, but Update is called in both
                        // cases.
                        if (doc.ClassificationLevel != clsLevel)
                        {
                            doc.ClassificationLevel = clsLevel;
                        }
                        doc.Update();
                    }
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Retrieves the version's metadata.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="version">The version id.</param>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPDocumentVersion> GetDocumentVersion(string repositoryName, int entryId, int version)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    // Finds the version by its number and converts the library object into the
                    // serializable OPDocumentVersion.
                    OPDocumentVersion opVersion = OPDocumentVersion.Create(doc.VersionControlInfo.VersionHistory.get_VersionByNumber(version));
                    dbg.Result = new OPDataResult<OPDocumentVersion>(opVersion);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPDataResult<OPDocumentVersion>(e);
                }
                // Both branches store an OPDataResult<OPDocumentVersion>, so the as cast recovers
                // the same object that was assigned above.
                return dbg.Result as OPDataResult<OPDocumentVersion>;
            }
        }

        /// <summary>
        /// Deletes a version of a document
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="version">The version id.</param>
        [WebMethod(EnableSession = true)]
        public OPResult DeleteVersion(string repositoryName, int entryId, int version)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    // The audit reason passed below is an empty string; the version number is
                    // forwarded as given.
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    doc.VersionControlInfo.DeleteRevision(version, ""); // Audit reason not used by WAU
                    dbg.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    dbg.Result = new OPResult(e);
                }
                return dbg.Result;
            }
        }

        /// <summary>
        /// Retrieves the version history for a document.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPVersionHistory> RetrieveVersionHistory(string repositoryName, int entryId)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    // CreateVersionHistory receives the whole document and builds the history from
                    // it; its result is wrapped as the data payload.
                    dbg.Result = new OPDataResult<OPVersionHistory>(OPDocumentVersion.CreateVersionHistory(doc));
                }
                catch (Exception e)
                {
                    dbg.Result = new OPDataResult<OPVersionHistory>(e);
                }
                return dbg.Result as OPDataResult<OPVersionHistory>;
            }
        }

        /// <summary>
        /// Gets the version difference.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="version1">The first version id.</param>
        /// <param name="version2">The second version id.</param>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPDocumentVersionDifferences> GetVersionDiff(string repositoryName, int entryId, int version1, int version2)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    LFSO91Lib.LFDocument doc = OfficeIntegrationManager.GetDocument(doc_server, entryId);
                    // Compares the two version numbers given by the caller; the library returns
                    // difference statistics, which Create turns into the serializable result.
                    LFSO91Lib.LFDocumentVersionDiffStats diff =
                            doc.VersionControlInfo.get_DocumentVersionDifferences(version1, version2);
                    dbg.Result = new OPDataResult<OPDocumentVersionDifferences>(OPDocumentVersionDifferences.Create(diff));
                }
                catch (Exception e)
                {
                    dbg.Result = new OPDataResult<OPDocumentVersionDifferences>(e);
                }
                return dbg.Result as OPDataResult<OPDocumentVersionDifferences>;
            }
        }

        /// <summary>
        /// Gets the metadata of an entry
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        [WebMethod(EnableSession = true)]
        public OPMetadataResult GetEntryMetadata(string repositoryName, int entryId)
        {
            // The metadata methods also hand the entry id to OPDebug, unlike the version methods
            // above, which pass only the repository name.
            using (OPDebug dbg = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    // No document is loaded here; OPMetadataValue.Get reads the entry's metadata
                    // straight from the repository object and the id.
                    dbg.Result = new OPMetadataResult(OPMetadataValue.Get(doc_server, entryId));
                }
                catch (Exception e)
                {
                    dbg.Result = new OPMetadataResult(e);
                }
                return dbg.Result as OPMetadataResult;
            }
        }

        /// <summary>
        /// Sets the metadata of an entry
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="entryId">The entry id.</param>
        /// <param name="metadata">The metadata.</param>
        [WebMethod(EnableSession = true)]
        public OPMetadataResult SetEntryMetadata(string repositoryName, int entryId, OPMetadataValue metadata)
        {
            using (OPDebug dbg = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);
                    // Writing is done entirely by OPMetadataValue.Set; any exception it throws
                    // skips the success result below.
                    OPMetadataValue.Set(doc_server, entryId, metadata);
                    // Success is signalled by a parameterless OPMetadataResult with no metadata
                    // payload.
                    dbg.Result = new OPMetadataResult();
                }
                catch (Exception e)
                {
                    dbg.Result = new OPMetadataResult(e);
                }
                return dbg.Result as OPMetadataResult;
            }
        }

        /// <summary>
        /// Gets the full template and fields information
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="templateId">The template id.</param>
        /// <param name="maxListCount">The maximum list item.</param>
        [WebMethod(EnableSession = true)]
        public OPTemplateResult GetFullTemplate(string repositoryName, int templateId, int maxListCount)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);

                    // maxListCount is forwarded to OPTemplate.GetFullTemplate along with the
                    // template id; the template and its fields come back wrapped in an
                    // OPTemplateResult.
                    dbg.Result = new OPTemplateResult(OPTemplate.GetFullTemplate(doc_server, templateId, maxListCount));
                }
                catch (Exception e)
                {
                    dbg.Result = new OPTemplateResult(e);
                }
                return dbg.Result as OPTemplateResult;
            }
        }

        /// <summary>
        /// Gets the form fields needs update after an update.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="templateId">The template id.</param>
        /// <param name="fieldData">The field data.</param>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPFieldValue[]> GetFormFieldsNeedUpdate(string repositoryName, int templateId, OPFieldValue[] fieldData, OPFieldValue fieldDatum)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);

                    // Current form values are keyed by field name; two entries with the same
                    // FieldName make Add throw, and that call returns a failure result.
                    Dictionary<string, object[]> fieldsData = new Dictionary<string, object[]>();
                    foreach (OPFieldValue obj in fieldData)
                    {
                        fieldsData.Add(obj.FieldName, obj.FieldValue);
                    }
                    // The field that changed is identified by its id and new value, while the rest
                    // of the form is passed by name in the dictionary.
                    int updatedFieldId = fieldDatum.FieldId;
                    object[] updatedFieldValue = fieldDatum.FieldValue;

                    // OPTemplate.GetFormFieldsNeedUpdate works out which other fields need new
                    // values after that change and returns them as field values.
                    dbg.Result = new OPDataResult<OPFieldValue[]>(
                        OPTemplate.GetFormFieldsNeedUpdate(doc_server, templateId, updatedFieldId, fieldsData, updatedFieldValue));
                }
                catch (Exception e)
                {
                    dbg.Result = new OPDataResult<OPFieldValue[]>(e);
                }
                return dbg.Result as OPDataResult<OPFieldValue[]>;
            }
        }

        /// <summary>
        /// Gets the full template and fields information
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="templateName">The template's intended name.</param>
        [WebMethod(EnableSession = true)]
        public OPTemplateResult GetTemplateByName(string repositoryName, string templateName)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);

                    // Looks up a template by name rather than id; OPTemplate.GetTemplateByName
                    // handles the lookup and any failure comes back as an OPTemplateResult error.
                    dbg.Result = new OPTemplateResult(OPTemplate.GetTemplateByName(doc_server, templateName));
                }
                catch (Exception e)
                {
                    dbg.Result = new OPTemplateResult(e);
                }
                return dbg.Result as OPTemplateResult;
            }
        }

        /// <summary>
        /// Gets the fields value by the specified fieldName
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="fieldsName">The field's name.</param>
        /// <param name="maxListCount">The maximum list item.</param>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPField[]> GetFieldsByName(string repositoryName, string[] fieldsName, int maxListCount)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);

                    // Each requested field name is resolved by OPField.RetrieveFieldsByName, with
                    // maxListCount forwarded along with the names.
                    dbg.Result = new OPDataResult<OPField[]>(OPField.RetrieveFieldsByName(doc_server, 
                        fieldsName, maxListCount));
                }
                catch (Exception e)
                {
                    dbg.Result = new OPDataResult<OPField[]>(e);
                }
                return dbg.Result as OPDataResult<OPField[]>;
            }
        }

        /// <summary>
        /// Gets the tags value by the specified tag name
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="tagsName">The tag's names.</param>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPTag[]> GetTagsByName(string repositoryName, string[] tagsName)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    Common.ConnectionManager conMan = Common.ConnectionManager.GetConnectionManager(Session);
                    LFSO91Lib.LFDatabase doc_server = conMan.GetRepositoryByName(repositoryName);

                    // Tag names are resolved by OPTag.RetrieveTagsByName and returned as an array
                    // in the data result.
                    dbg.Result = new OPDataResult<OPTag[]>(OPTag.RetrieveTagsByName(doc_server, tagsName));
                }
                catch (Exception e)
                {
                    dbg.Result = new OPDataResult<OPTag[]>(e);
                }
                return dbg.Result as OPDataResult<OPTag[]>;
            }
        }

        /// <summary>
        /// Retrieves the document
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="docId">The document id.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="range">The range.</param>
        [WebMethod(EnableSession = true)]
        public OPExportResult ExportDocument(string repositoryName, int docId, OPElectDocExportRange range, OPAuditReason reason)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    // Export is chunked: the first call has no token, so the document is written
                    // to a temporary file and extension, size and token are returned; later calls
                    // send the token back to read more ranges without exporting again.
                    OPExportResult result = new OPExportResult();

                    string token = range.Token;
                    // An empty token means no temporary export file exists yet for this download.
                    if (range == null || string.IsNullOrEmpty(range.Token))
                    {
                        string fileExtension;
                        long fileSize;
                        // Exports the electronic document with the audit reason and reports its
                        // file extension and size through the out parameters.
                        token = ExportElectDocumentToTemp(repositoryName, docId, reason, out fileExtension, out fileSize);

                        result.Extension = fileExtension;
                        result.Size = fileSize;
                        result.Token = token;
                    }

                    // Set again outside the branch so every reply echoes the token, including
                    // calls where the caller supplied it.
                    result.Token = token;

                    Common.UploadManager upMan = Common.UploadManager.Instance;
                    // The temporary file is opened through the shared UploadManager by token, and
                    // the using block closes the stream once the range has been read.
                    using (FileStream fileStream = upMan.OpenFileStream(token))
                    {
                        fileStream.Seek(range.Start, SeekOrigin.Begin);
                        // Reads up to End exclusive but never past the file end; for a 1000-byte
                        // file, Start 800 and End 1200 give min(200, 400) = 200 bytes, and Start 0
                        // with End 500 gives 500.
                        int count = (int)Math.Min((fileStream.Length - range.Start), (range.End - range.Start));
                        // If Start lies beyond the file length the count is negative, the
                        // allocation throws, and the catch returns a failure result.
                        byte[] data = new byte[count];
                        fileStream.Read(data, 0, data.Length);

                        result.RangeData = data;
                    }

                    // The result built above goes in directly, so Extension and Size are filled
                    // only on the call that created the export file.
                    dbg.Result = result;
                }
                catch (Exception e)
                {
                    dbg.Result = new OPExportResult(e);
                }
                return dbg.Result as OPExportResult;
            }
        }


        /// <summary>
        /// Retrieves the document's specific version
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="docId">The document id.</param>
        /// <param name="version">The version id.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="range">The range.</param>
        [WebMethod(EnableSession = true)]
        public OPExportResult ExportDocumentVersion(string repositoryName, int docId, int version, OPElectDocExportRange range, OPAuditReason reason)
        {
            using (OPDebug dbg = new OPDebug(repositoryName))
            {
                try
                {
                    // Same chunked protocol as ExportDocument, except the temporary file holds one
                    // stored version of the document.
                    OPExportResult result = new OPExportResult();

                    string token = range.Token;
                    // An empty token starts a new export of the requested version; a given token
                    // reuses the file from an earlier call.
                    if (range == null || string.IsNullOrEmpty(range.Token))
                    {
                        string fileExtension;
                        long fileSize;
                        // Writes the chosen version to a temporary file, passing the audit reason,
                        // and returns its token along with the extension and size.
                        token = ExportDocVerToTemp(repositoryName, docId, version, reason, out fileExtension, out fileSize);

                        result.Extension = fileExtension;
                        result.Size = fileSize;
                        result.Token = token;
                    }

                    // Echoes the token on every reply so the client can keep requesting ranges of
                    // the same file.
                    result.Token = token;

                    Common.UploadManager upMan = Common.UploadManager.Instance;
                    using (FileStream fileStream = upMan.OpenFileStream(token))
                    {
                        fileStream.Seek(range.Start, SeekOrigin.Begin);
                        // The byte count is capped at the bytes left after Start; for example a
                        // 300-byte file with Start 0 and End 1024 returns all 300 bytes.
                        int count = (int)Math.Min((fileStream.Length - range.Start), (range.End - range.Start));
                        byte[] data = new byte[count];
                        fileStream.Read(data, 0, data.Length);

                        // The slice read from Start is the payload; the client asks for the next
                        // range by sending the token with a new Start and End.
                        result.RangeData = data;
                    }

                    dbg.Result = result;
                }
                catch (Exception e)
                {
                    dbg.Result = new OPExportResult(e);
                }
                return dbg.Result as OPExportResult;
            }
        }
    }
}
