using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.DpsIntegration;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.OCR
{
    public partial class OCRDocumentList : DialogPage
    {
        /// <summary>
        /// Page for listing the documents in one OCR job. Any failure after the distributed
        /// processing check is logged and shown as an error panel, not thrown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            //We don't want to show a cancel button
            this.ShowCancel = false;

            // The base page runs before the configuration check, so the exception below is raised
            // after base loading is done.
            base.OnLoad(e);

            IConfiguration conf = Configuration.GetConfiguration();

            //If DPS is turned off, then we want to display some informative text
            if (!conf.DistributedProcessingSettings.Enabled)
            {
                // Thrown outside the try block on purpose: a disabled cluster is not turned into
                // the error panel below but surfaces as an unhandled page exception.
                throw new Exception("Distributed Computing Cluster has not been enabled on this instance of Web Access");
            }

            try
            {
                //This is an example url:
                //http://localhost/WebAccess/WebLink8/Dialogs/OCR/OCRDocumentList.aspx?r=DOCUMENTS&jobid=1
                string jobID = Request.QueryString["jobid"];
                // Both query values may be null. A missing or unknown job id ends in the catch
                // below through GetJobDocumentIDs.
                string repository = Request.QueryString["r"];

                //Get the Web Access connection manager
                ConnectionManager mgr = WebAccessSession.GetSessionObject().ConnectionManager;

                //Grab the lfdatabase instance from the connection manager
                LFDatabase lfdb = mgr.GetRepositoryByName(repository);

                //Grab the user settings (jobs and notifications) from the connection manager
                UserSettings settings = mgr.GetUserSettings(lfdb);

                //Grab the OCR manager for the current session
                OcrManager ocrManager = WebAccessSession.GetSessionObject().OcrManager;
                
                //Grab the ocr jobs that are specific to this database and this DPS cluster
                DPSOCRSavedJobs savedJobs = settings.GetCurrentDPSOCRJobs(ocrManager.DpsNodeID.HostName);

                //Render everything in the dialog
                RenderDialog(jobID, lfdb, savedJobs);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // Every failure path, including an unknown job id, ends here and hides the list
                // and the status message.
                RenderErrorDialog();
            }
        }

        private void RenderDialog(string jobID, LFDatabase lfdb, DPSOCRSavedJobs savedJobs)
        {
            // The job id from the query string is put in with InnerText, so it is HTML-encoded
            // when rendered.
            JobID.InnerText = string.Format(StringTable.GetString("JOB_ID_FORMATTER"), jobID);
            DocumentListHeader.InnerText = StringTable.GetString("DOCUMENT_LIST_HEADER");

            List<int> documentIDs = GetJobDocumentIDs(jobID, savedJobs);
            List<string> documentNames = GetDocumentNames(documentIDs, lfdb);

            // An empty list can come from a job with no documents or from the bulk query matching
            // no entries; both show the same message.
            if (documentNames != null && documentNames.Count > 0)
            {
                foreach (string name in documentNames)
                {
                    HtmlGenericControl li = new HtmlGenericControl("li");
                    li.InnerText = name;
                    DocumentNameList.Controls.Add(li);
                }

                this.StatusMessage.Style["display"] = "none";
            }
            else
            {
                this.StatusMessage.Style["display"] = "";
                this.StatusMessage.InnerText = StringTable.GetString("NO_DOCUMENTS_WITH_JOB");
                this.DocumentListHeader.Style["display"] = "none";
                this.DocumentListDiv.Style["display"] = "none";
            }

            this.ErrorMessage.Style["display"] = "none";
        }

        private void RenderErrorDialog()
        {
            this.DocumentNameList.Style["display"] = "none";
            this.StatusMessage.Style["display"] = "none";
            this.DialogData.Style["display"] = "none";

            this.ErrorMessage.Style["display"] = "";
            this.ErrorMessage.InnerText = StringTable.GetString("OCR_DOCUMENT_LOAD_LIST_ERROR");
        }

        public List<int> GetJobDocumentIDs(string jobID, DPSOCRSavedJobs savedJobs)
        {
            // Compared as text because the job number is numeric and the query value is a string.
            // Duplicate job numbers resolve to the first match.
            DPSJobStatusInfo dpsSavedJob = savedJobs.Get().FirstOrDefault(x => string.Equals(x.id.JobNo.ToString(), jobID, StringComparison.InvariantCultureIgnoreCase));

            if (dpsSavedJob == null)
            {
                Logger.LogMessage(Logger.LogLevel.ALWAYS, "Unable to find job id" + jobID);
                // The message is empty; only the log line above records which job id was missing.
                // The caller's catch shows the generic error.
                throw new Exception("");
            }

            // Returned as stored, so this may be null or empty. An empty list makes the bulk query
            // invalid, and the fallback then returns an empty list.
            return dpsSavedJob.docs;
        }

        /// <summary>
        /// Fetches the document names for a list of document IDs
        /// </summary>
        /// <param name="documentIDs">List of document IDs</param>
        /// <param name="lfdb">Repository object from Web Access session</param>
        /// <returns>List of document names</returns>
        public List<string> GetDocumentNames(List<int> documentIDs, LFDatabase lfdb)
        {
            //The following LFQL version only works in repositories from a lfdb version that is > Obnevio 8.2.
            //The backup "one by one model" works with lfdb < 8.2. This will happen if a new WebAccess instance
            //is contacting an old DPS cluster
            try
            {
                // Any exception, not only an old-version failure, switches to one query per
                // document.
                return GetDocumentNamesAllLFQL(documentIDs, lfdb);
            }
            catch (Exception)
            {
                // Each single lookup swallows its own errors and returns a default name, so this
                // path never throws and keeps one name per id, in order.
                return documentIDs.Select(x => GetDocumentNameSingleLFQL(x, lfdb)).ToList();
            }
        }


        /// <summary>
        /// Version of GetDocumentNames that uses a single LFQL to find all the document names
        /// </summary>
        /// <param name="documentIDs">List of document IDs</param>
        /// <param name="lfdb">Repository object from Web Access session</param>
        /// <returns>List of document names</returns>
        public List<string> GetDocumentNamesAllLFQL(List<int> documentIDs, LFDatabase lfdb)
        {
            // Names come back in query result order, which may differ from the id order, and ids
            // with no entry are just left out.
            LFQuery lfq = null;

            List<string> documentNames = new List<string>();

            try
            {
                lfq = lfdb.CreateQuery();

                //Comma separated id list
                string idList = String.Join(",", documentIDs.ToArray());

                // The id list is built only from ints, so the command cannot carry other text. For
                // ids 3, 7 and 12 it reads "entry_id in (3,7,12)".
                lfq.Command = String.Format("select entry_name from lf.entry where entry_id in ({0})", idList);
                lfq.BeginSearch(true);

                LFQueryResult result = lfq.GetResult();

                long numColumns = result.ColumnCount;

                if (numColumns >= 1)
                {
                    while (result.Next())
                    {
                        // Column indexes are 1-based here: index 1 is entry_name.
                        documentNames.Add(((LFQueryColumn)result.GetColumnByIndex(1)).String);
                    }
                }
            }
            finally
            {
                try
                {
                    // If CreateQuery threw, lfq is still null. The empty catch swallows that
                    // NullReferenceException, so the original exception still propagates.
                    lfq.Dispose();
                }
                catch { }
            }

            return documentNames;
        }

        /// <summary>
        /// Version of GetDocumentNames that uses a LFQL for a single document ID to find its name.
        /// This is the backup method for querying for document names with lfdb before version 8.2
        /// </summary>
        /// <param name="documentID">Document ID</param>
        /// <param name="db">Repository object from Web Access session</param>
        /// <returns>Document name</returns>
        public string GetDocumentNameSingleLFQL(int documentID, LFDatabase db)
        {
            LFQuery query = null;

            // Filled in first so that a failed lookup or a missing entry still gives one visible
            // placeholder per document.
            string documentName = StringTable.GetString("DOCUMENT_NAME_LOOKUP_FAILURE_DEFAULT");

            try
            {
                query = db.CreateQuery();

                query.Command = String.Format("select entry_name from lf.entry where entry_id = {0}", documentID);
                query.BeginSearch(true);

                LFQueryResult result = query.GetResult();
                long numColumns = result.ColumnCount;

                if (numColumns >= 1 && result.Next())
                {
                    documentName = ((LFQueryColumn)result.GetColumnByIndex(1)).String;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            finally
            {
                // Same null guard as in the bulk version: query is null if CreateQuery failed.
                try { query.Dispose(); }
                catch { }
            }

            return documentName;
        }
    }
}
