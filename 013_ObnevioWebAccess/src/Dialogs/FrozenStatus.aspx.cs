/*
 * Shows and edits the freeze status of one or more repository entries, given by the "db" and
 * comma-separated "id" query string values. On the first GET it opens each entry, resolves
 * shortcuts, reads its freeze data, decides whether the freeze status and reason are the same
 * across entries, and collects the distinct freezes that apply. The database name, IDs, read-only
 * flag, single-record flag and freeze list go into ViewState so later postbacks can use them.
 * SubmitButton_Click reads them back and freezes, re-reasons or unfreezes each entry.
 * BuildFreezeList turns the stored freezes into table rows unless the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs
{
	public class FrozenStatus : DialogPage
	{
        /// <summary>
        /// Leading and trailing horizontal sides for the current text direction; OnLoad sets them
        /// on every request, swapping to right/left when the string table reports "rtl".
        /// </summary>
        protected string hDirection;
        protected string opp_hDirection;

        /// <summary>
        /// Filled only by BuildFreezeList, so it stays empty when no freeze list is stored in
        /// ViewState.
        /// </summary>
        protected string EffectiveFreezeRowsHTML = "";       // Used to render effective freeze information.
        protected string FrozenCheckLabel_String;

        protected HtmlForm form1;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlImage SomeFrozenCheck;
        protected CheckBox FrozenCheck;
        protected HtmlGenericControl FreezeReasonLabel;
        protected HtmlTextArea FreezeReason;
        protected HtmlGenericControl AppliedFreezesLabel;
        protected HtmlInputHidden ChangesMade;
        protected Button SubmitButton;

		protected override void OnLoad(EventArgs e)
		{
            if (StringTable.GetString("_DIRECTION") == "rtl")
            {
                hDirection = "right";
                opp_hDirection = "left";
            }
            else
            {
                hDirection = "left";
                opp_hDirection = "right";
            }

			// Only the first request with both parameters gathers state; postbacks rely on what
			// this block saved to ViewState.
			if (!IsPostBack && !IsCallback
				&& !String.IsNullOrEmpty(Request.QueryString["db"])
				&& !String.IsNullOrEmpty(Request.QueryString["id"]))
			{
                List<FreezeInfo> freezesToDisplay = new List<FreezeInfo>();

                // Asks only for entry ID and name columns, which is all each freeze's single-entry
                // listing is read for below.
                LFSO91Lib.LFSingleListingParams unfrozenEffectivefreezeParams = new LFSO91Lib.LFSingleListingParamsClass();
                unfrozenEffectivefreezeParams.AddStandardColumn(LFSO91Lib.Column_Type.Column_EntryId);
                unfrozenEffectivefreezeParams.AddStandardColumn(LFSO91Lib.Column_Type.Column_Name);

                bool mixedFreezeStatus = false;      // If there is a mix of frozen and non-frozen records, this is true.
				bool isReadOnly = false;
                
				// When Freeze Status is called, the current database is passed so that
				// we don't have to find it.  The id is a comma-delimited list of id numbers
				string dbName = Request.QueryString["db"];
				// Kept because SubmitButton_Click reopens the repository by this name on postback.
				Database = dbName;
				// For example, "12,40,7" gives three IDs; a non-numeric piece makes int.Parse
				// throw inside the loop.
				string[] selIDs = Request.QueryString["id"].Split(new char[] { ',' });
			    IDs = selIDs;
				
				// Starts true only for one ID and is cleared below unless that entry is an
				// electronic document.
				bool singleRecord = (selIDs.Length == 1);

                ConnectionManager conMan = ConnectionManager.GetConnectionManager(this.Page.Session);
				LFSO91Lib.LFDatabase db = conMan.GetRepositoryByName(dbName);
                Nullable<bool> startStatus = null;   // Used when checking if status is consistent.
                string freezeReason = null;          // Used to show reason of all selected items when freeze ststus is consistent.
                bool singleFreezecountIsAllowed = false;
				for(int i=0; i<selIDs.Length; i++)
				{
					LFSO91Lib.ILFEntry curEntry = (LFSO91Lib.ILFEntry) db.GetEntryByID(int.Parse(selIDs[i]));
                    // A shortcut is swapped for its target, so rights and freeze data come from
                    // the referenced entry.
                    if (curEntry.EntryType == LFSO91Lib.EntryType.EntryType_Shortcut)
                        curEntry = (LFSO91Lib.ILFEntry)((LFSO91Lib.LFShortcut)curEntry).EntryReferenced;

					// A single entry lacking the freeze right makes the whole dialog read-only,
					// and the flag is saved to ViewState at once.
					if (!curEntry.EffectiveRights.get_HasRight(LFSO91Lib.Access_Right.Effective_FreezeRight))
					{
						isReadOnly = true;
						IsReadonly = isReadOnly;
					}

                    if (singleRecord && (curEntry.EntryType != LFSO91Lib.EntryType.EntryType_ElectronicDocument))
                        singleRecord = false;

                    LFSO91Lib.LFFreezeData myFreezes = null;

					// The flag bits choose where freeze data lives: record folder properties
					// first, then record series, otherwise the entry's own record properties.
					if ((curEntry.Flags & Convert.ToInt32(LFSO91Lib.EntryAttribute.EntryAttribute_IsRecordFolder)) > 0)
						myFreezes = ((LFSO91Lib.LFFolder)curEntry).RecordFolderProperties.FreezeData;
					else if ((curEntry.Flags & Convert.ToInt32(LFSO91Lib.EntryAttribute.EntryAttribute_IsRecordSeries)) > 0)
						myFreezes = ((LFSO91Lib.LFFolder)curEntry).RecordSeriesProperties.FreezeData;
					else
						myFreezes = curEntry.RecordProperties.FreezeData;

                    LFSO91Lib.LFFreeze currentFreeze = myFreezes.RetrieveFreeze();
                    bool curIsFrozen = currentFreeze != null;
                    string curFreezeReason = curIsFrozen ? currentFreeze.Reason : null;


                    // The first entry sets the baseline status and reason that later entries are
                    // compared against. Frozen then unfrozen entries set mixedFreezeStatus; two
                    // frozen entries with reasons "A" and "B" only set singleFreezecountIsAllowed,
                    // which keeps the reason box empty.
                    if (i == 0)
                    {
                        startStatus = curIsFrozen;
                        if (curIsFrozen)
                            freezeReason = curFreezeReason;
                    }
                    else
                    {
                        if (!mixedFreezeStatus && startStatus != curIsFrozen)
                        {
                            mixedFreezeStatus = true;
                            singleFreezecountIsAllowed = true;
                        }
                        if (!singleFreezecountIsAllowed && freezeReason != curFreezeReason)
                            singleFreezecountIsAllowed = true;
                    }
                    //load set for all records

                    int currentFreezeCount = myFreezes.Count;
                    // Freezes are indexed from 1, hence j + 1.
                    for (int j = 0; j < currentFreezeCount; j++)
                    {
                        LFSO91Lib.LFFreeze f = myFreezes[j + 1];
                        // Row 1 of the listing is the entry that carries the freeze, giving its ID
                        // and name.
                        LFSO91Lib.ILFObjectListing singleEntry = f.GetSingleEntryListing(unfrozenEffectivefreezeParams);

                        FreezeInfo freeze = new FreezeInfo();
                        freeze.EntryID = (int)singleEntry.get_DatumByColType(1, LFSO91Lib.Column_Type.Column_EntryId);
                        freeze.Name = singleEntry.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.Column_Name);
                        freeze.Reason = f.Reason;
                        freeze.Date = f.Date;

                        // Keeps one row per freezing entry, so a freeze shared by several selected
                        // entries is listed once and its icon is looked up once.
                        if (!freezesToDisplay.Any(curFreeze => curFreeze.EntryID == freeze.EntryID))
                        {
                            freeze.Icon = EntryHelper.GetIconPathFromEntry(freeze.EntryID, db, Server);

                            freezesToDisplay.Add(freeze);
                        }
                    }
   
                    curEntry.Dispose();
				}
                FrozenCheck.Checked = startStatus.Value;

                // The reason is prefilled only when every entry is frozen with the same reason.
                if (startStatus.Value && !mixedFreezeStatus && !singleFreezecountIsAllowed)
                {
                    FreezeReason.InnerText = freezeReason;
                }
                
                //display the double-checkbox with whatever equals true
                if (mixedFreezeStatus)
                {
                    // A mixed status shows the indeterminate image and unchecks the real box. When
                    // editable, clicking the image runs the client-side swap; when read-only, the
                    // checkbox is hidden and only the image remains.
                    SomeFrozenCheck.Src = "../Assets/images/_some.gif";
                    SomeFrozenCheck.Visible = true;
                    FrozenCheck.Checked = false;

                    if (isReadOnly == false)
                    {
                        SomeFrozenCheck.Attributes["onclick"] = "SwapOutIndeterminateCheck();";
                    }
                    else
                    {
                        FrozenCheck.Visible = false;
                    }
                }
                else
                {
                    SomeFrozenCheck.Visible = false;
                }

                // Switching the image to the disabled one only shows when the mixed image is
                // visible.
                if (isReadOnly)
				{
					FrozenCheck.Enabled = false;
					FreezeReason.Attributes["readonly"] = "readonly";
					FreezeReason.Attributes["class"] = "Readonly";
                    SomeFrozenCheck.Src = "../Assets/images/_some_d.gif";
				}

                EffectiveFreezes = freezesToDisplay;

				IsSingleRecord = singleRecord;
			}

			// Set localized labels
            FrozenCheckLabel_String = IsSingleRecord ? StringTable.GetString("FREEZE_RECORD") : StringTable.GetString("FREEZE_RECORDS");
			FreezeReasonLabel.InnerText = (IsSingleRecord
				? StringTable.GetString("ENTER_FREEZE_REASON_SINGLE")
				: StringTable.GetString("ENTER_FREEZE_REASON")) + ":";
			AppliedFreezesLabel.InnerText = (IsSingleRecord
				? StringTable.GetString("FREEZES_APPLIED_SINGLE")
				: StringTable.GetString("FREEZES_APPLIED")) + ":";

			// A read-only dialog gets no OK handler and no cancel button.
			if(!IsReadonly)
			{
				OKFunc = "OKClick";
				ShowCancel = true;
			}
			else
			{
				ShowCancel = false;
			}

			ShowButtons = true;

			HelpFile = Configuration.GetHelpUrl("#Frozen%20Status.htm");

			base.OnLoad(e);

			if(!Closed)
			{
				// After closed, there should be no more data in a closed dialog
				BuildFreezeList();
			}
		}

		protected void SubmitButton_Click (Object sender, System.EventArgs e)
		{
			// Without the freeze right or a "1" in ChangesMade, the dialog just closes and nothing
			// is written.
			if(IsReadonly || ChangesMade.Value != "1")
			{
				// Close the dialog.
				Closed = true;
				UpdateInitializeScript();
				return;
			}
			try
			{
                ConnectionManager conMan = ConnectionManager.GetConnectionManager(this.Page.Session);
				LFSO91Lib.LFDatabase db = conMan.GetRepositoryByName(this.Database);

				string[] curIDs = IDs;
				Exception lastException = null;
				int failures = 0;

				bool doFreeze = FrozenCheck.Checked;
				// Freezing needs a reason; throwing here reaches the outer catch before any entry
				// is touched.
				if(doFreeze && string.IsNullOrEmpty(FreezeReason.Value))
				{
					// Throw new exception.
					throw new Exception(StringTable.GetString("PROVIDE_FREEZE_REASON"));
				}
				for(int i=0; i<curIDs.Length; i++)
				{
					LFSO91Lib.ILFEntry curEntry = null;
					try
					{
						curEntry = (LFSO91Lib.ILFEntry) db.GetEntryByID(int.Parse(curIDs[i]));
                        if (curEntry.EntryType == LFSO91Lib.EntryType.EntryType_Shortcut)
                            curEntry = (LFSO91Lib.ILFEntry)((LFSO91Lib.LFShortcut)curEntry).EntryReferenced;

						LFSO91Lib.LFFreezeData myFreezes = null;
						if ((curEntry.Flags & Convert.ToInt32(LFSO91Lib.EntryAttribute.EntryAttribute_IsRecordFolder)) > 0)
							myFreezes = ((LFSO91Lib.LFFolder)curEntry).RecordFolderProperties.FreezeData;
						else if ((curEntry.Flags & Convert.ToInt32(LFSO91Lib.EntryAttribute.EntryAttribute_IsRecordSeries)) > 0)
							myFreezes = ((LFSO91Lib.LFFolder)curEntry).RecordSeriesProperties.FreezeData;
						else
							myFreezes = curEntry.RecordProperties.FreezeData;

						// Three outcomes: an unfrozen entry gets a new freeze, an already frozen
						// one only has its reason replaced, and unfreezing happens only if a
						// freeze exists.
						if(doFreeze)
						{
							LFSO91Lib.LFFreeze curFreezes = myFreezes.RetrieveFreeze();
							if(curFreezes == null)
							{
								myFreezes.Freeze(FreezeReason.Value);
								myFreezes.Update();
							}
							else
							{
								curFreezes.Reason = FreezeReason.Value;
								curFreezes.Update();
							}
						}
						else
						{
							LFSO91Lib.LFFreeze curFreezes = myFreezes.RetrieveFreeze();
							if(curFreezes != null)
							{
								myFreezes.Unfreeze();
								myFreezes.Update();
							}
						}
					}
					catch(Exception err)
					{
						// A failed entry is counted and the loop continues, so the other entries
						// are still processed.
						failures++;
						lastException = err;
					}
					finally
					{
						if(curEntry != null) curEntry.Dispose();
					}
				}
				// With 5 IDs and 2 failures the MULTI message shows 2. If every ID failed,
				// including a lone ID, the last error's message is shown instead. A single failure
				// among several gets the SINGLE text.
				if(failures > 0)
				{
					if(failures == curIDs.Length)
					{
						Exception failure = ErrorHandler.Standardize(lastException);
						throw new Exception(string.Format(StringTable.GetString("FREEZE_STATUS_UPDATE_FAILED"), failure.Message));
					}
					else if(failures == 1)
					{
						throw new Exception(StringTable.GetString("FREEZE_STATUS_UPDATE_FAILED_SINGLE"));
					}
					else
					{
						throw new Exception(string.Format(StringTable.GetString("FREEZE_STATUS_UPDATE_FAILED_MULTI"), failures));
					}
				}
				// Reached only when every entry succeeded; any failure throws first, leaving the
				// dialog open with the error shown.
				ValueToSet = "true";

				// Close the dialog
				Closed = true;
				UpdateInitializeScript();
			}
			catch(Exception ex)
			{
				// Show an error and move on
				Exception err = ErrorHandler.Standardize(ex);
				ErrorMessage.Visible = true;
				ErrorMessage.InnerText = err.Message;
			}
		}

		protected void BuildFreezeList()
		{
            List<FreezeInfo> freezeItems = EffectiveFreezes;
            // Null when the first request lacked db or id, so nothing was stored.
            if (freezeItems == null)
                return;
			System.Text.StringBuilder b = new System.Text.StringBuilder();

            foreach (FreezeInfo curFreeze in freezeItems)
            {
                b.Append("<tr>");
                // Name and reason are HTML-encoded; the icon path and date are inserted as they
                // are.
                b.AppendFormat("<td valign=\"top\"><img src=\"../{0}\" style=\"vertical-align: middle\"/> {1}</td>",
                    curFreeze.Icon, Server.HtmlEncode(curFreeze.Name));
                b.AppendFormat("<td valign=\"top\">{0}</td>", Server.HtmlEncode(curFreeze.Reason));
                b.AppendLine(String.Format("<td valign=\"top\">{0}</td></tr>",
                    DateTimeUtil.GetShortDateString(curFreeze.Date)));
            }

			EffectiveFreezeRowsHTML = b.ToString();
		}

		protected bool IsReadonly
		{
			get
			{
				// An unset ViewState value reads as false.
				if (ViewState["IsReadonly"] == null)
					return false;

				return (bool)ViewState["IsReadonly"];
			}
			set { ViewState["IsReadonly"] = value; }
		}

		protected bool IsSingleRecord
		{
			get
			{
				if (ViewState["IsSingleRecord"] == null)
					return false;

				return (bool)ViewState["IsSingleRecord"];
			}
			set { ViewState["IsSingleRecord"] = value; }
		}

		protected string Database
		{
			get { return (string)ViewState["Database"]; }
			set { ViewState["Database"] = value; }
		}

		protected string[] IDs
		{
			get { return (string[])ViewState["IDs"]; }
			set { ViewState["IDs"] = value; }
		}

        private List<FreezeInfo> EffectiveFreezes
        {
            get { return (List<FreezeInfo>)ViewState["EffectiveFreezes"]; }
            set { ViewState["EffectiveFreezes"] = value; }
        }

        /// <summary>
        /// Serializable because instances are stored in ViewState across postbacks.
        /// </summary>
        [Serializable]
        private class FreezeInfo
        {
            public int EntryID;
            public string Icon;
            public string Name;
            public string Reason;
            public DateTime Date;
        }
	}
}
