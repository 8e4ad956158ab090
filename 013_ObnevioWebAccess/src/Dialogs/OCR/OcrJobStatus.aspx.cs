/*
 * Builds the OCR job status dialog. If distributed processing is disabled it throws at once;
 * otherwise it loads the user's saved OCR jobs for the repository named in the "r" query string
 * and the session's cluster host. For each job it asks the OCR manager for the live status and
 * turns the reply into a row holding a status code, local date and time, page count and readable
 * duration. The rows and column headers become JSON strings in public fields, failed and impeded
 * jobs are counted, and the page switches between the job table, an empty-table message and an
 * error message.
 */
using System;
using System.Collections.Generic;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.DistributedProcessing.Common;
using Obnevio.WebAccess.Common.Util;
using System.Web.Script.Serialization;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.DpsIntegration;
using System;

namespace Obnevio.WebAccess.Dialogs.OCR
{
    public partial class OcrJobStatus : DialogPage
    {
        //One second
        private const int SECOND = 1;
        //(60 seconds/min) * (1 minute) = 60 seconds
        private const int MINUTE = 60 * 1;
        // (60 minute/hour) * (60 seconds/minute) = 3600 seconds
        private const int HOUR = 60 * 60;
        // (3600 seconds/hour) * (24 hours) = 86400 seconds
        private const int DAY = 3600 * 24;
        // (86400 seconds/day) * (30 days) = 2592000 seconds
        private const int MONTH = 86400 * 30;

        /// <summary>
        /// Set from the "r" query string in OnLoad and used to look up the repository in the
        /// session's connection manager.
        /// </summary>
        public string RepositoryName;

        /// <summary>
        /// JSON array made by splitting the "OCR_JOB_STATUS_COLUMN_HEADERS" resource on "|"; a
        /// resource of "A|B" becomes ["A","B"].
        /// </summary>
        public string ColumnNames;

        /// <summary>
        /// JSON array of OcrJobData rows, assigned on every load. It is "[]" when no rows were
        /// built, and after an error it holds only the rows built before the failure.
        /// </summary>
        public string SerializedJobData;

        /// <summary>
        /// The impeded and failed checks are independent, so one job can add to both counts.
        /// </summary>
        public int ErrorCount = 0;
        public int ImpededCount = 0;
        /// <summary>
        /// Help URLs for the error and impeded topics, set near the end of OnLoad.
        /// </summary>
        public string ErrorLink;
        public string ImpededLink;

        /// <summary>
        /// Kept as the raw resource string; unlike the headers, it is not split or serialized.
        /// </summary>
        public string ColumnWidths;

        /// <summary>
        /// The DPS check comes first and throws, so nothing is rendered on a disabled instance.
        /// base.OnLoad runs last, after ShowButtons, HelpFile and OKFunc are set.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            IConfiguration conf = Configuration.GetConfiguration();
            if (!conf.DistributedProcessingSettings.Enabled)
            {
                throw new Exception("Distributed Computing Cluster has not been enabled on this instance of Web Access");
            }

            this.ShowCancel = false;
            this.RepositoryName = Request.QueryString["r"];

            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase lfdb = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
            UserSettings settings = session.ConnectionManager.GetUserSettings(lfdb);

            // One serializer produces both the header array and the job rows.
            JavaScriptSerializer ser = new JavaScriptSerializer();

            ColumnNames = ser.Serialize(StringTable.GetString("OCR_JOB_STATUS_COLUMN_HEADERS").Split("|".ToCharArray()));
            this.ColumnWidths = StringTable.GetString("OCR_JOB_STATUS_COLUMN_WIDTHS");

            List<OcrJobData> ocrJobData = new List<OcrJobData>();
            try
            {
                OcrManager ocrManager = session.OcrManager;
                DPSOCRSavedJobs savedJobs = settings.GetCurrentDPSOCRJobs(ocrManager.DpsNodeID.HostName);
                // The configured timeout in minutes becomes a TimeSpan (30 gives 00:30:00). This
                // filtering runs before Update and Get, so only the jobs it keeps are read below.
                savedJobs.FilterCheckingStatus(ocrManager, TimeSpan.FromMinutes(conf.DistributedProcessingSettings.StatusTimeoutInMinutes));
                savedJobs.Update();
                List<DPSJobStatusInfo> activeJobs = savedJobs.Get();
                foreach (DPSJobStatusInfo status in activeJobs)
                {
                    // A null reply skips the job entirely, so it gets no row and adds to neither
                    // count.
                    JobData jobStatus = ocrManager.GetJobStatus(status.id);

                    if (jobStatus != null)
                    {
                        JobPerformanceInfo jobPerformance = jobStatus.JobPerformanceInfo;
                        // A job with no end time is measured up to the current time, so a running
                        // job shows its elapsed time so far.
                        DateTime endTime = jobPerformance.EndTime ?? DateTime.Now;


                        // The status code comes from GetJobStatus cast to int. Date and time come
                        // from the saved job's stored time converted to local time, with "T"
                        // giving the culture's long time pattern.
                        OcrJobData jobData = new OcrJobData()
                        {
                            status = (int)GetJobStatus(jobStatus.JobStatus),
                            date = status.time.ToLocalTime().ToString("MMM d yyyy"),
                            time = status.time.ToLocalTime().ToString("T"),
                            jobNo = status.id.JobNo.ToString(),
                            jobId = status.id,
                            pages = status.pages.ToString(),
                            duration = PrettyPrintTimeSpan(endTime.Subtract(jobPerformance.StartTime))
                        };


                        ocrJobData.Add(jobData);

                        if (jobStatus.JobStatus.IsImpeded)
                        {
                            this.ImpededCount++;
                        }
                        if (jobStatus.JobStatus.HasFailed)
                        {
                            this.ErrorCount++;
                        }
                    }
                }

                // The singular text is used only for exactly one row, so zero rows use the plural
                // format with 0.
                if (ocrJobData.Count == 1)
                {
                    StatusDiv.InnerText = StringTable.GetString("OCR_JOB_STATUS_DESCRIPTION_SINGULAR");
                }
                else
                {
                    StatusDiv.InnerText = String.Format(StringTable.GetString("OCR_JOB_STATUS_DESCRIPTION_PLURAL"), ocrJobData.Count);
                }

                // Web Admin Link
                this.WebAdminLinkDiv.Style[HtmlTextWriterStyle.Display] = session.CanViewWebAdmin(lfdb) ? "block" : "none";
                // Both the link container and the link are shown only when the session may view
                // Web Admin for this repository.
                this.WebAdminLink.Style[HtmlTextWriterStyle.Display] = session.CanViewWebAdmin(lfdb) ? "block" : "none";
                this.WebAdminLink.Style[HtmlTextWriterStyle.Position] = "absolute";
                this.WebAdminLink.InnerText = StringTable.GetString("OPEN_WEB_ADMIN_LINK_TEXT");
                // The click handler is attached only when Web Admin integration is enabled; it
                // opens the configured URL in a window named "WebAdmin".
                if (conf.WebAdminIntegrationSettings.Enabled)
                {
                    // The doubled braces are String.Format escapes, so the output is a
                    // self-invoking function literal.
                    this.WebAdminLink.Attributes["onclick"] = String.Format("(function() {{window.open('{0}','WebAdmin')}})()", conf.WebAdminIntegrationSettings.Url);
                }
            }
            catch (Exception ex)
            {
                // Any failure swaps the table for the error layout. Because NoJobsStatus now has
                // text, the empty-table branch below does not replace it.
                ErrorHandler.Standardize(ex);

                NoJobsRenderDiv.Style[HtmlTextWriterStyle.Display] = "table";
                NoJobsIcon.InnerHtml = "<img src=\"error.gif\"/>";
                NoJobsStatus.InnerText = StringTable.GetString("OCR_STATUS_JOB_RETRIEVAL_ERROR_MESSAGE");
                NoJobsStatus.Attributes["class"] = "NoJobsErrorDiv";
                NoJobsStatus.Style[HtmlTextWriterStyle.PaddingTop] = "0px";
                NoJobsRenderDiv.Attributes["class"] = "NoJobsErrorDiv";
                NormalRenderDiv.Style[HtmlTextWriterStyle.Display] = "none";
            }

            // This runs even after an error, so the markup always receives a JSON array.
            this.SerializedJobData = ser.Serialize(ocrJobData);

            if (ocrJobData == null || ocrJobData.Count == 0)
            {
                // An empty NoJobsStatus means no error was shown, so the empty list really means
                // no jobs.
                if (string.IsNullOrEmpty(NoJobsStatus.InnerText))
                {
                    NoJobsRenderDiv.Style[HtmlTextWriterStyle.Display] = "block";
                    NoJobsRenderDiv.InnerText = StringTable.GetString("OCR_STATUS_TABLE_EMPTY_MESSAGE");
                    NoJobsRenderDiv.Attributes["class"] = "NoJobsDiv";
                    NormalRenderDiv.Style[HtmlTextWriterStyle.Display] = "none";
                }
            }

            this.ShowButtons = true;
            this.ShowCancel = false;
            this.HelpFile = Configuration.GetHelpUrl("#OCRStatus.htm");

            this.ErrorLink = Configuration.GetHelpUrl("#OCRErrorsHelp.htm");
            this.ImpededLink = Configuration.GetHelpUrl("#OCRImpededHelp.htm");

            this.OKFunc = "OKClick";

            base.OnLoad(e);
        }

        /// <summary>
        /// Translates a JobStatus object to an enum
        /// </summary>
        /// <param name="status">Job status</param>
        private DpsJobStatus GetJobStatus(JobStatus status)
        {
            // The checks run in a fixed order and the first match wins. Failure outranks
            // everything, and cancelled and paused outrank impeded; a job that is both impeded and
            // paused maps to Paused. A job that is not done is Queued.
            if (status.HasFailed)
            {
                return DpsJobStatus.Failed;
            }
            else if (status.IsCancelled)
            {
                return DpsJobStatus.Cancelled;
            }
            else if (status.IsPaused)
            {
                return DpsJobStatus.Paused;
            }
            else if (status.IsImpeded) // Impedes should be the last check because the status can read as impeded and cancelled/paused
            {
                return DpsJobStatus.Impeded;
            }
            else if (!status.Done)
            {
                return DpsJobStatus.Queued;
            }
            else if (status.Done && !status.HasFailed)
            {
                return DpsJobStatus.Success;
            }

            return DpsJobStatus.Unknown;
        }

        public string IconPath {
            get
            {
                // PATH_TO_WA_BASE comes from the DialogPage base class; the result ends in a
                // slash, ready for a file name to be appended.
                return this.PATH_TO_WA_BASE + "/Assets/images/icons/";
            }
        }

        /// <summary>
        /// Takes a timespan object and returns a human readable String
        /// </summary>
        /// <param name="ts">time span to display</param>
        /// <returns>a simplified time span duration where 30 days equals a month and 365 days equals a year</returns>
        public string PrettyPrintTimeSpan(TimeSpan ts)
        {
            // The first threshold the total is below picks the unit, and the count is truncated.
            // Traced: 90 s is under HOUR, so TotalMinutes 1.5 becomes 1 and the singular minute
            // text is used. 335 days is under 12 * MONTH, so floor(335/30) gives 11 months. 400
            // days is past 12 * MONTH, so floor(400/365) gives 1 year.
            double totalTimeSpan = ts.TotalSeconds;
            int amount = 0;
            if (totalTimeSpan < MINUTE)
            {
                amount = (int)ts.TotalSeconds;
                return String.Format(StringTable.GetString("DURATION_FORMATTER"), amount, (amount == 1) ? StringTable.GetString("SECOND_SINGULAR") : StringTable.GetString("SECOND_PLURAL"));
            }
            else if (totalTimeSpan < HOUR)
            {
                amount = (int)ts.TotalMinutes;
                return String.Format(StringTable.GetString("DURATION_FORMATTER"), amount, (amount == 1) ? StringTable.GetString("MINUTE_SINGULAR") : StringTable.GetString("MINUTE_PLURAL"));
            }
            else if (totalTimeSpan < DAY)
            {
                amount = (int)ts.TotalHours;
                return String.Format(StringTable.GetString("DURATION_FORMATTER"), amount, (amount == 1) ? StringTable.GetString("HOUR_SINGULAR") : StringTable.GetString("HOUR_PLURAL"));
            }
            else if (totalTimeSpan < MONTH)
            {
                amount = (int)ts.TotalDays;
                return String.Format(StringTable.GetString("DURATION_FORMATTER"), amount, (amount == 1) ? StringTable.GetString("DAY_SINGULAR") : StringTable.GetString("DAY_PLURAL"));
            }
            else if (totalTimeSpan < 12 * MONTH)
            {
                amount = Convert.ToInt32(Math.Floor(ts.TotalDays / 30));
                return String.Format(StringTable.GetString("DURATION_FORMATTER"), amount, (amount == 1) ? StringTable.GetString("MONTH_SINGULAR") : StringTable.GetString("MONTH_PLURAL"));
            }
            else
            {
                amount = Convert.ToInt32(Math.Floor(ts.TotalDays / 365));
                return String.Format(StringTable.GetString("DURATION_FORMATTER"), amount, (amount == 1) ? StringTable.GetString("YEAR_SINGULAR") : StringTable.GetString("YEAR_PLURAL"));
            }
        }
    }
}
