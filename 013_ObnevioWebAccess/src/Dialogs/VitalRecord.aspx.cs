/*
 * Shows and edits the last-review status of one or more records, picked by entry ID in a single
 * repository. On the first request, OnLoad reads the database name and comma-separated IDs into
 * ViewState and opens every entry, following shortcuts to their documents. It folds each record
 * folder's review cycle or interval, and each last-review date, into flags that decide whether the
 * dialog shows one shared value or a mixed state. Any entry without the modify-record-properties
 * right makes the page read-only for later postbacks. SubmitButton_Click then writes one chosen
 * date, or clears it, on every entry and reports failures by count.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Security;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class VitalRecord : DialogPage
    { 
        /// <summary>
        /// Side names for the reading direction, filled on every load from the _DIRECTION string:
        /// "left" then "right" normally, swapped when the string table says "rtl".
        /// </summary>
        protected string hDirection, opp_hDirection;

        #region HTML Controls
        protected HtmlForm form1;
        protected HtmlGenericControl ReviewType, ReviewDescription;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlImage SomeReviewCheck;
        protected CheckBox ReviewCheck;
        protected HtmlGenericControl ReviewCheckLabel, ReviewDateLabel;
        protected Obnevio.WebAccess.Dialogs.DatePickerModules.DatePicker ReviewDatePicker;
        protected HtmlInputHidden ChangesMade;
        protected Button SubmitButton;
        #endregion

        #region Fields
        /// <summary>
        /// Kept in ViewState so a read-only decision made on the first load still governs the
        /// buttons and the submit handler on postbacks; reads false when never set.
        /// </summary>
        protected bool IsReadonly
        {
            get
            {
                return ViewState["IsReadonly"] == null ? false : (bool)this.ViewState["IsReadonly"];
            }
            set { this.ViewState["IsReadonly"] = value; }
        }
        /// <summary>
        /// The repository name and the entry IDs live in ViewState because SubmitButton_Click runs
        /// on a postback, where the query string is not parsed again.
        /// </summary>
        protected string Database
        {
            get { return (string)this.ViewState["Database"]; }
            set { this.ViewState["Database"] = value; }
        }
        protected string[] IDs
        {
            get { return (string[])this.ViewState["IDs"]; }
            set { this.ViewState["IDs"] = value; }
        }
        /// <summary>
        /// Only the presence of a ViewState value counts, so this reads true once anything at all
        /// has been assigned.
        /// </summary>
        protected bool QueryStringLoaded
        {
            get { return this.ViewState["QueryStringLoaded"] != null; }
            set { this.ViewState["QueryStringLoaded"] = value; }
        }
        #endregion

        #region System Event Handlers
        protected override void OnLoad(EventArgs e)
        {
            // With an "istest" query value and nothing loaded yet, the page fixes the database to
            // "test" and the IDs to a single "1", then returns before any other setup.
            if (!String.IsNullOrEmpty(Request.QueryString["istest"]))
            {
                if (!QueryStringLoaded)
                {
                    Database = "test";
                    IDs = new[] { "1" };
                    return;
                }
            }

            if (Resources.StringTable.GetString("_DIRECTION") == "rtl")
            {
                hDirection = "right";
                opp_hDirection = "left";
            }
            else
            {
                hDirection = "left";
                opp_hDirection = "right";
            }

            // Gathering and display run only on the initial request; postbacks keep the control
            // states restored from view state.
            if (!IsPostBack && !IsCallback)
            {
                bool hasAtLeastOneReadonlyEntry = false;

                if (!QueryStringLoaded)
                {
                    LoadQueryString(Request.QueryString);
                }

                string database = Database;
                string[] ids = IDs;

                // Gather data, fill out the dialog
                ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
                // The repository is looked up by name on the session's connection manager, so the
                // session must already hold a connection for it.
                LFDatabase db = cm.GetRepositoryByName(database);
                // For the first document in the list
                string firstDocReviewCycleString = null;
                // These accumulators compare every later entry against the first one. The first
                // entry's values are captured at i == 0, and each later entry can only set a
                // "mixed" flag, which then stays set.
                bool someDocsUseReviewCycle = false;
                bool someDocsUseReviewInterval = false;
                int firstDocReviewInterval = -1;
                Review_Interval_Unit firstDocReviewIntervalUnit = Review_Interval_Unit.rintNone;
                // Some trouble condition flags
                bool mixedReviewIntervals = false;
                bool mixedReviewCycles = false;
                bool someDocLastReviewIsSet = false;
                bool someDocLastReviewIsNotSet = false;
                DateTime firstDocLastReviewDate = DateTime.MinValue;
                // Starts true and becomes false only when the first entry has a date. It turns
                // true again when any later entry's date is missing or differs, so false at the
                // end means every entry shares one date.
                bool unsetLastReviewTimes = true;
                for (int i = 0; i < ids.Length; ++i)
                {
                    LFDocument doc = null;

                    // Either retrieve the LFDocument from the shortcut's EntryReferenced
                    // or just cast the LFEntry
                    LFEntry entry = (LFEntry)db.GetEntryByID(int.Parse(ids[i]));
                    // Shortcuts are resolved to the document they point at; the cast to LFDocument
                    // requires the entry, or its target, to be a document.
                    if (entry.EntryType == EntryType.eEntryTypeLFShortcut)
                    {
                        doc = (LFDocument)((LFShortcut)entry).EntryReferenced;
                    }
                    else
                    {
                        doc = (LFDocument)entry;
                    }


                    // One entry lacking the right is enough to mark the whole dialog read-only;
                    // nothing in the loop sets the flag back to false.
                    if (!((ILFEffectiveRights)doc.EffectiveRights).get_HasRight(Access_Right.arModifyRecordProperties))
                    {
                        hasAtLeastOneReadonlyEntry = true;
                        IsReadonly = hasAtLeastOneReadonlyEntry;
                    }

                    LFRecordProperties recProps = doc.RecordProperties;
                    LFRecordFolderProperties rfProps = recProps.RecordFolder.RecordFolderProperties;

                    // Review Cycle
                    LFCycle reviewCycle = rfProps.ReviewCycle;
                    bool docUsesReviewCycle = false;
                    bool docUsesReviewInterval = false;
                    string docReviewCycleString = null;
                    int docReviewInterval = -1;
                    Review_Interval_Unit docReviewIntervalUnit = Review_Interval_Unit.rintNone;
                    // A folder review cycle takes precedence. The interval is read only when no
                    // cycle is set and its unit is not rintNone, so an entry counts toward at most
                    // one of the two.
                    if (reviewCycle != null)
                    {
                        docReviewCycleString = string.Format("{0} ({1})", reviewCycle.Code, reviewCycle.Description);
                        docUsesReviewCycle = true;
                        someDocsUseReviewCycle = true;
                    }
                    // Review Interval
                    else if (rfProps.ReviewIntervalUnit != Review_Interval_Unit.rintNone)
                    {
                        docReviewInterval = rfProps.ReviewInterval;
                        docReviewIntervalUnit = rfProps.ReviewIntervalUnit;
                        docUsesReviewInterval = true;
                        someDocsUseReviewInterval = true;
                    }

                    // Last Review Date
                    object docLastReviewDate = recProps.LastReviewDate;
                    // A missing date may come back as null or as DBNull.Value; both count as "not
                    // reviewed".
                    bool docHasLastReview = (docLastReviewDate != null && !(docLastReviewDate == DBNull.Value));

                    if (i == 0)
                    {
                        if (docUsesReviewCycle)
                        {
                            firstDocReviewCycleString = docReviewCycleString;
                        }
                        else if (docUsesReviewInterval)
                        {
                            firstDocReviewInterval = docReviewInterval;
                            firstDocReviewIntervalUnit = docReviewIntervalUnit;
                        }

                        if (docHasLastReview)
                        {
                            firstDocLastReviewDate = (DateTime)docLastReviewDate;
                            someDocLastReviewIsSet = true;
                            unsetLastReviewTimes = false;
                        }
                    }
                    else
                    {
                        if (!mixedReviewCycles)
                        {
                            // Only entries that use a cycle are compared. If the first entry used
                            // an interval, its cycle string is null, so any cycle entry here
                            // differs from it.
                            if (docUsesReviewCycle && string.Compare(firstDocReviewCycleString, docReviewCycleString) != 0)
                            {
                                mixedReviewCycles = true;
                            }
                        }

                        if (!mixedReviewIntervals)
                        {
                            if (docUsesReviewInterval)
                            {
                                // Interval entries match only when both the number and the unit
                                // equal the first entry's; 12 of one unit against 1 of another
                                // counts as mixed.
                                if (firstDocReviewInterval != docReviewInterval
                                    || firstDocReviewIntervalUnit != docReviewIntervalUnit)
                                {
                                    mixedReviewIntervals = true;
                                }
                            }
                        }

                        if (!someDocLastReviewIsNotSet)
                        {
                            // someDocLastReviewIsSet is assigned only for the first entry, so this
                            // flags any entry whose "has a date" state differs from the first one,
                            // e.g. the first is reviewed and the third is not.
                            if (docHasLastReview != someDocLastReviewIsSet)
                            {
                                someDocLastReviewIsNotSet = true;
                                unsetLastReviewTimes = true;
                            }
                        }
                        // The cast is reached only when this entry has a date: if it lacked one
                        // while the first had one, the check above has already set
                        // unsetLastReviewTimes.
                        if (!unsetLastReviewTimes)
                        {
                            if (firstDocLastReviewDate != (DateTime)docLastReviewDate)
                            {
                                unsetLastReviewTimes = true;
                            }
                        }
                    }

                    // Each document is released inside the loop before the next ID is opened.
                    doc.Dispose();
                }  // end for each document

                // Display in UI controls

                // Review cycle/interval descriptions
                if (someDocsUseReviewCycle && someDocsUseReviewInterval != false)
                {
                    // The first matching case wins: cycles mixed with intervals, then differing
                    // cycles, then differing intervals, then the shared cycle or interval of the
                    // first entry. With neither in use, both labels are left unchanged.
                    this.ReviewType.InnerText = Resources.StringTable.GetString("REVIEW_CYCLE_PROMPT");
                    this.ReviewDescription.InnerText = Resources.StringTable.GetString("MIXED_CYCLES");
                }
                else if (mixedReviewCycles)
                {
                    this.ReviewType.InnerText = Resources.StringTable.GetString("REVIEW_CYCLE_PROMPT");
                    this.ReviewDescription.InnerText = Resources.StringTable.GetString("MIXED_CYCLES");
                }
                else if (mixedReviewIntervals)
                {
                    this.ReviewType.InnerText = Resources.StringTable.GetString("REVIEW_INTERVAL_PROMPT");
                    this.ReviewDescription.InnerText = Resources.StringTable.GetString("MIXED_REVIEW_INTERVALS");
                }
                else if (someDocsUseReviewCycle)
                {
                    this.ReviewType.InnerText = Resources.StringTable.GetString("REVIEW_CYCLE_PROMPT");
                    this.ReviewDescription.InnerText = firstDocReviewCycleString;
                }
                else if (someDocsUseReviewInterval)
                {
                    this.ReviewType.InnerText = Resources.StringTable.GetString("REVIEW_INTERVAL_PROMPT");
                    // The unit text is looked up in the string table under the enum member's name
                    // and follows the interval number.
                    this.ReviewDescription.InnerText = firstDocReviewInterval + " " + Resources.StringTable.GetString(firstDocReviewIntervalUnit.ToString());
                }

                // review is set?
                this.ReviewCheck.Checked = someDocLastReviewIsSet;

                // last reviewed date
                if (someDocLastReviewIsSet && !someDocLastReviewIsNotSet && !unsetLastReviewTimes)
                {
                    // A date is prefilled only when every entry has one and all of them are equal;
                    // otherwise the picker is not filled.
                    this.ReviewDatePicker.DateString = DateTimeUtil.GetShortDateString(firstDocLastReviewDate);
                }

                // has some checkbox
                if (someDocLastReviewIsNotSet)
                {
                    // The checkbox was set from the first entry alone; when entries disagree it is
                    // unchecked and a "some" image stands in for an indeterminate state. Editable
                    // dialogs wire a click to SwapOutIndeterminateCheck, while read-only ones hide
                    // the checkbox and leave only the image.
                    this.SomeReviewCheck.Src = "../Assets/images/_some.gif";
                    this.SomeReviewCheck.Visible = true;
                    this.ReviewCheck.Checked = false;
                    if (!hasAtLeastOneReadonlyEntry)
                    {
                        this.SomeReviewCheck.Attributes["onclick"] = @"SwapOutIndeterminateCheck();";
                    }
                    else
                    {
                        this.ReviewCheck.Visible = false;
                    }
                }
                else
                {
                    this.SomeReviewCheck.Visible = false;
                }

                // If any entry is readonly, lock down the controls
                if (hasAtLeastOneReadonlyEntry)
                {
                    // Read-only also swaps the indeterminate image for its disabled variant, which
                    // shows only when that image is visible.
                    this.ReviewCheck.Enabled = false;
                    this.ReviewDatePicker.ReadOnly = true;
                    this.SomeReviewCheck.Src = "../Assets/images/_some_d.gif";
                }

            }  // end non-postback

            // Set Titles and UI
            Title = IDs.Length > 1 ? Resources.StringTable.GetString("REVIEW_VITAL_RECORDS") : Resources.StringTable.GetString("REVIEW_VITAL_RECORD");
            // Titles and labels are set on every request, postbacks included, and switch to plural
            // wording when more than one ID was passed.
            ReviewCheckLabel.InnerText = IDs.Length > 1 ? Resources.StringTable.GetString("RECORDS_HAVE_BEEN_REVIEWED") : Resources.StringTable.GetString("RECORD_HAS_BEEN_REVIEWED");
            ReviewDateLabel.InnerText = IDs.Length > 1 ? Resources.StringTable.GetString("LAST_REVIEWED_ON_MULTI") : Resources.StringTable.GetString("LAST_REVIEWED_ON");

            // Read-only dialogs get no OK handler and hide Cancel.
            if (!IsReadonly)
            {
                // OK button
                OKFunc = "OKClick";
                ShowCancel = true;
            }
            else
            {
                ShowCancel = false;
            }

            ShowButtons = true;
            HelpFile = Configuration.GetHelpUrl("#Review%20Vital%20Record.htm");
            base.OnLoad(e);
        }
        #endregion

        #region Processors
        protected void SubmitButton_Click(object sender, EventArgs e)
        {
            // Nothing is written when the dialog is read-only or the hidden ChangesMade field is
            // not "1"; the dialog just closes.
            if (IsReadonly || ChangesMade.Value != "1")
            {
                Closed = true;
                this.UpdateInitializeScript();
                return;
            }
            try
            {
                ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
                LFDatabase db = cm.GetRepositoryByName(Database);
                string[] ids = IDs;
                Exception actual = null;
                int failedUpdatesCount = 0;

                // DBNull.Value is written when the box is unchecked, which clears the last review
                // date on every entry.
                object lastReviewDate = DBNull.Value;
                if (ReviewCheck.Checked)
                {
                    string reviewDateStr = ReviewDatePicker.DateString;
                    // Validation failures throw localized messages, which the outer catch shows in
                    // ErrorMessage while the dialog stays open.
                    if (string.IsNullOrEmpty(reviewDateStr))
                    {
                        throw new Exception(Resources.StringTable.GetString("PROVIDE_REVIEW_DATE"));
                    }

                    try
                    {
                        lastReviewDate = ReviewDatePicker.DateValue;
                    }
                    catch (Exception)
                    {
                        throw new Exception(Resources.StringTable.GetString("INVALID_DATE"));
                    }
                }

                // Every ID is attempted even after a failure. The failure count and the last
                // exception are kept for the summary below, and entries already updated stay
                // updated.
                for (int i = 0; i < ids.Length; i++)
                {
                    LFDocument targetDoc = null;
                    try
                    {
                        // Either retrieve the LFDocument from the shortcut's EntryReferenced
                        // or just cast the LFEntry
                        LFEntry targetEntry = (LFEntry)db.GetEntryByID(int.Parse(ids[i]));
                        if (targetEntry.EntryType == EntryType.eEntryTypeLFShortcut)
                        {
                            targetDoc = (LFDocument)((LFShortcut)targetEntry).EntryReferenced;
                        }
                        else
                        {
                            targetDoc = (LFDocument)targetEntry;
                        }

                        // Set new last review date
                        LFRecordProperties recProps = targetDoc.RecordProperties;
                        recProps.LastReviewDate = lastReviewDate;
                        recProps.Update();
                    }
                    catch (Exception ex)
                    {
                        ++failedUpdatesCount;
                        actual = ex;
                    }
                    finally
                    {
                        // Disposal in finally releases the document whether or not the update
                        // threw.
                        if (targetDoc != null)
                        {
                            targetDoc.Dispose();
                        }
                    }
                }

                // Example with 5 IDs: all 5 failing reports the last exception's message, 1
                // failing uses the single-failure text, and 2 failing uses the multi text with 2
                // filled in. With one ID, a failure always takes the first branch.
                if (failedUpdatesCount > 0)
                {
                    if (failedUpdatesCount == ids.Length)
                    {
                        actual = ErrorHandler.Standardize(actual);
                        throw new Exception(string.Format(Resources.StringTable.GetString("REVIEW_STATUS_UPDATE_FAILED"), actual.Message));
                    }
                    else if (failedUpdatesCount == 1)
                    {
                        throw new Exception(Resources.StringTable.GetString("REVIEW_STATUS_UPDATE_FAILED_SINGLE"));
                    }

                    throw new Exception(string.Format(Resources.StringTable.GetString("REVIEW_STATUS_UPDATE_FAILED_MULTI"), failedUpdatesCount));
                }

                // success! turn off the dialog and close
                ValueToSet = "true";
                // Reached only when every update succeeded, so ValueToSet carries "true" only in
                // that case.
                Closed = true;
                this.UpdateInitializeScript();
            }
            catch (Exception ex)
            {
                Exception actual = Common.Util.ErrorHandler.Standardize(ex);
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = actual.Message;
            }
        }
        #endregion

        #region State Management
        #region query string loading
        /// <summary>
        /// Parses a raw "name=value&amp;name=value" string. Each piece must contain '=', and any
        /// text after a second '=' in a piece is dropped.
        /// </summary>
        public void LoadQueryString(string querystring)
        {
            NameValueCollection args = new NameValueCollection();
            string[] splitted = querystring.Split('&');
            foreach (string s in splitted)
            {
                string[] kvpair = s.Split('=');
                args.Add(kvpair[0], kvpair[1]);
            }
            LoadQueryString(args);
        }
        /// <summary>
        /// "db" names the repository, and "id" must be present as a comma-separated list, e.g.
        /// "12,40" gives IDs {"12","40"}. Marking QueryStringLoaded stops OnLoad from reading it
        /// again.
        /// </summary>
        protected void LoadQueryString(NameValueCollection args)
        {
            Database = args["db"];
            IDs = args["id"].Split(',');
            QueryStringLoaded = true;
        }
        #endregion
        #endregion
    } // end class
}
