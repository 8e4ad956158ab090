/*
 * Shows and edits the record-series properties of a repository folder entry. ProcessQueryString
 * reads the entry id, the repository name and the mode flags. It must run before InitUI, which
 * styles and locks controls from those flags. FillData then loads values from the entry's RM info
 * and builds a JavaScript text. That text holds one detail object per cutoff-criterion and
 * retention-schedule dropdown item, plus "original…" variables recording the initial selections.
 * JavascriptData wraps it in a script element for the markup.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
	public class RecordSeriesProperties : DialogPage
	{
		/// <summary>
		/// String-table key for the "not applicable" text shown in any detail field that has no
		/// value.
		/// </summary>
		private const string CutoffDoesNotApply = "NOT_APPLICABLE";

		private bool       m_readonly;
		private bool       m_isNARA;
		private int        m_id;
		private string     m_repository;
		/// <summary>
		/// Appended to only by FillData, so on postbacks it stays empty and JavascriptData renders
		/// an empty script element.
		/// </summary>
		private string     m_javascriptData = "";
		private string     m_errorScript = "";
		/// <summary>
		/// True when the database does not require a unique series code; stays false if reading
		/// that option throws.
		/// </summary>
		private bool       m_allowEmptyCode;
		private bool       m_create;
		private LFFolder   m_folderParent;

		public bool Readonly { get { return m_readonly;               } }
		public bool IsNARA   { get { return m_isNARA;                 } }
		public int  EntryID  { get { return m_id;                     } }
		public string Repository { get { return m_repository;         } }

		/// <summary>
		/// Gets the javascript blob including &lt;script&gt;
		/// </summary>
		public string  JavascriptData { get { return "<script>" + m_javascriptData + "</script>"; } }
		public bool    AllowEmptyCode { get { return m_allowEmptyCode; } }
		public string  ErrorScript    { get { return m_errorScript;    } }
		public bool    Create         { get { return m_create;         } }
		public LFFolder FolderParent  { get { return m_folderParent;   } }

		/// <summary>
		/// "right" when the string table's _DIRECTION is "rtl", otherwise "left".
		/// </summary>
		protected string hDirection;

		protected HtmlHead Head1;
		protected HtmlForm form1;
		protected TextBox CodeTextBox;
		protected TextBox NameTextBox;
		protected TextBox DescriptionTextBox;
		protected CheckBox PermanentCheckBox;
		protected DropDownList CutoffInstructionDropDown;
		protected HtmlInputText CutoffType;
		protected HtmlInputText CutoffCycle;
		protected HtmlInputText CutoffInterval;
		protected HtmlInputText DocumentRelationship;
		protected HtmlInputText LinkedDocAction;
		protected HtmlInputText Location;
		protected DropDownList RetentionScheduleDropDown;
		protected HtmlInputText FinalDispositionType;
		protected HtmlInputText RetainFor;
		protected HtmlInputText FinalDispositionLocation;
		protected HtmlInputText KeepMetadata;
		protected HtmlInputText AltRetentionEvent;
		protected HtmlInputText AltRetentionSchedule;
		protected CheckBox VitalCheckBox;
		protected RadioButton ReviewCycleRadio;
		protected DropDownList ReviewCycleDropDown;
		protected RadioButton ReviewIntervalRadio;
		protected HtmlInputText ReviewIntervalValue;
		protected DropDownList ReviewIntervalUnit;
		protected TextBox DispositionAuthorityTextBox;
		protected CheckBox PropagateCheckBox;

		protected override void OnLoad(EventArgs e)
		{
			// Determine reading direction for horizontal menu
			if (StringTable.GetString("_DIRECTION") == "rtl")
				hDirection = "right";
			else
				hDirection = "left";

			// Must precede InitUI, which reads the read-only and NARA flags set here.
			this.ProcessQueryString();
			
			InitUI();

			// Repository values and the JavaScript data are loaded only on the first request, not
			// on postbacks.
			if ( ! (IsPostBack) )
			{
				FillData();
			}
			
			this.OKFunc     = "OKClick";
			this.OKName     = StringTable.GetString("OK");
			this.CancelName = StringTable.GetString("CANCEL");
			
			this.PropagateCheckBox.Text = StringTable.GetString("PROPAGATE_CHANGES_TO_CHILDREN");
			this.HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Record%20Series%20Properties.htm");

			base.OnLoad (e);
		}
		
		private void ProcessQueryString()
		{
			// int.Parse throws if "i" is missing or not numeric.
			m_id         = int.Parse(Request["i"]);
			m_repository =           Request["r"];

			Repository  rep  = ConnectionManager.GetConnectionManager(Session).GetRepositoryByNameEx(m_repository);

			LFDatabase  db = rep.DB;

			// With the modify privilege, a non-empty "create" parameter wins over "readonly".
			// Without the privilege the page is always read-only and never in create mode,
			// whatever the query string says.
			if (rep.Conn.get_HasPrivilege(Privilege.LFPRIV_MODIFY_RECORD_SERIES))
			{
				if ( ! (String.IsNullOrEmpty(Request[@"create"])) )
					m_create = true;
				else if (!(String.IsNullOrEmpty(Request[@"readonly"])))
					m_readonly = true;
			}
			else
			{
				m_readonly = true;
				m_create = false;
			}


			try 
			{ 
				// Each option read is wrapped separately, so a failure leaves that flag at its
				// false default without affecting the other.
				m_isNARA = db.DatabaseOptions.TransferOrAccessionToNARA; 
			} 
			catch (Exception) { }

			try 
			{ 
				m_allowEmptyCode = !db.DatabaseOptions.RequireUniqueSeriesCode; 
			} 
			catch (Exception) { }
		}

		/// <summary>
		/// Init GUI elements
		/// </summary>
		private void InitUI()
		{
			this.CodeTextBox.CssClass        = "PropertiesInput";
			this.NameTextBox.CssClass        = "PropertiesInput";
			this.DescriptionTextBox.CssClass = "PropertiesInput";
			this.DispositionAuthorityTextBox.CssClass = "PropertiesInput";
			// The same checkbox is relabelled as a transfer-to-NARA choice when the database
			// transfers or accessions to NARA.
			if (IsNARA)
				this.PermanentCheckBox.Text = StringTable.GetString("SET_TRANSFER_TO_NARA");
			else
				this.PermanentCheckBox.Text = StringTable.GetString("DESIGNATE_THESE_RECORDS_AS_PERMANENT");

			// Read-only mode appends a " Readonly" CSS class to the text boxes and disables the
			// editable controls.
			if (m_readonly)
			{
				this.CodeTextBox.CssClass        += " Readonly";
				this.NameTextBox.CssClass        += " Readonly";
				this.DescriptionTextBox.CssClass += " Readonly";
				this.DispositionAuthorityTextBox.CssClass += " Readonly";

                // Set controls to read only
				this.CodeTextBox.ReadOnly        = true;
				this.NameTextBox.ReadOnly        = true;
				this.DescriptionTextBox.ReadOnly = true;
				this.PermanentCheckBox.Enabled   = false;
				this.CutoffInstructionDropDown.Enabled      = false;
				this.RetentionScheduleDropDown.Enabled      = false;
				this.VitalCheckBox.Enabled       = false;
				this.ReviewCycleDropDown.Enabled = false;
				this.DispositionAuthorityTextBox.ReadOnly = true;
				this.ReviewIntervalValue.Disabled = true;
				this.ReviewIntervalUnit.Enabled   = false;
			}

			this.ReviewCycleRadio.Text                = StringTable.GetString("REVIEW_CYCLE_PROMPT");
			// Cycle is the default review choice; FillData switches to the interval radio when the
			// entry uses an interval instead.
			this.ReviewCycleRadio.Checked             = true;
			this.ReviewIntervalRadio.Text             = StringTable.GetString("REVIEW_INTERVAL_PROMPT");

            this.ReviewIntervalUnit.Items.Clear();
			// Item order is None, Day, Month at indices 0, 1 and 2; FillData selects a unit by
			// these positions, so the order must stay in step.
			this.ReviewIntervalUnit.Items.Add(new ListItem(StringTable.GetString(""),	Review_Interval_Unit.ReviewIntervalUnitNone.ToString()));
			this.ReviewIntervalUnit.Items.Add(new ListItem(StringTable.GetString("REVIEW_INTERVAL_UNIT_DAY"),   Review_Interval_Unit.ReviewIntervalUnitDay.ToString()));
			this.ReviewIntervalUnit.Items.Add(new ListItem(StringTable.GetString("REVIEW_INTERVAL_UNIT_MONTH"), Review_Interval_Unit.ReviewIntervalUnitMonth.ToString()));
		}

		/// <summary>
		/// Fill GUI with data
		/// </summary>
		private void FillData()
		{
			LFDatabase db  = ConnectionManager.GetConnectionManager(Session).GetRepositoryByName(m_repository);

			ILFEntry   ent            = (ILFEntry)db.GetEntryByID(m_id);
			
			RMInfo     rmInfo         = null;

			// Entry ID 1 gets no RM info, so rmInfo stays null and every rmInfo-guarded step below
			// is skipped.
			if (ent.ID != 1)
				rmInfo = RMHelper.GetRMInfo((LFFolder)ent);

			// In edit mode, code, name and description come from the entry's RM info; in create
			// mode they stay empty.
			if (!m_create)
			{
				this.CodeTextBox.Text        = rmInfo.Code;
				this.NameTextBox.Text        = rmInfo.SeriesName;
				this.DescriptionTextBox.Text = rmInfo.SeriesDescription;
			}

			if (rmInfo != null)
				this.PermanentCheckBox.Checked = rmInfo.IsPermanent;

			//
			// Fill dropdowns
			// 

			LFRecordMgrProperties rmp = db.RecordMgrProperties;

			ILFCollection cutoffs = rmp.GetAllCutoffCriteria();
			this.CutoffInstructionDropDown.Items.Clear();
			// Index 0 is a "(None)" item, selected unless a matching cutoff is found below.
			this.CutoffInstructionDropDown.Items.Add("(" + StringTable.GetString("NONE") + ")");
			this.CutoffInstructionDropDown.SelectedIndex = 0;

			// The array opens with a placeholder whose fields are all the not-applicable text.
			// Array index i therefore describes dropdown item i, including "(None)" at 0.
			m_javascriptData += String.Format(
				  "var cutoffInstructions = [{{Type: \"{0}\", Cycle: \"{0}\", Interval: \"{0}\", DocumentRelationship: \"{0}\", LinkedDocumentAction: \"{0}\", Location: \"{0}\" }}",
				  StringUtil.JsEscape(StringTable.GetString(CutoffDoesNotApply)));

			foreach (ILFCutoffCriterion cut in cutoffs)
			{
				//
				// Build the display strings
				// 

				string cycleString    = StringTable.GetString(CutoffDoesNotApply);
				string intervalString = StringTable.GetString(CutoffDoesNotApply);
				string docRelString   = StringTable.GetString(CutoffDoesNotApply);
				string linkDocString  = StringTable.GetString(CutoffDoesNotApply);
				string locationString = StringTable.GetString(CutoffDoesNotApply);

				if (cut.Cycle != null)
					cycleString = String.Format("{0} ({1})", cut.Cycle.Code, cut.Cycle.Description);

				// Interval 5 gives X_MONTHS_FORMATTER with 5, interval 1 gives ONE_MONTH, and 0 or
				// less keeps the not-applicable text.
				if (cut.Interval > 1)
					intervalString = String.Format(StringTable.GetString("X_MONTHS_FORMATTER"), cut.Interval);
				else if (cut.Interval > 0)
					intervalString = StringTable.GetString("ONE_MONTH");

				// Relationship, action and location are filled only for linked-document cutoffs;
				// other types keep the not-applicable text.
				if (cut != null && cut.Type == Disposition_Type.CutoffTypeLinkedDocument)
				{
					
					ILFLinkType link = cut.TriggerLinkType;
					if (link != null)
						docRelString = String.Format("{0}:{1}", link.SourceName, link.TargetName);

					// DoNotPerformDisposition shows "None" as the action and leaves the location
					// not applicable. Any other action shows final disposition, with either "any
					// location" or the trigger location's name.
					if (cut.TriggerAction == Disposition_Trigger_Action.DispositionTriggerActionDoNotPerformDisposition)
						linkDocString = StringTable.GetString("NONE");
					else
					{
						linkDocString = StringTable.GetString("FINAL_DISPOSITION");
						if (cut.TriggerAction == Disposition_Trigger_Action.DispositionTriggerActionPerformDispositionDuringAnyTransfer)
							locationString = StringTable.GetString("ANY_LOCATION");
						else
						{
							LFLocation loc = cut.TriggerLocation;
							locationString = loc.Name;
						}
					}
				}

				//
				// Add the item to the drop down
				// 

				this.CutoffInstructionDropDown.Items.Add(new ListItem(cut.Name, cut.ID.ToString()));
				// Matched by name, not ID; Items.Count - 1 is the item just added, and a later
				// same-named item would win.
				if (rmInfo != null && rmInfo.HasCutoffCriterion && rmInfo.CutoffName == cut.Name)
					CutoffInstructionDropDown.SelectedIndex = CutoffInstructionDropDown.Items.Count - 1;

				m_javascriptData += String.Format(
					", {{Type: \"{0}\", Cycle: \"{1}\", Interval: \"{2}\", DocumentRelationship: \"{3}\", LinkedDocumentAction: \"{4}\", Location: \"{5}\" }}",
					StringUtil.JsEscape(StringTable.GetString(cut.Type.ToString())),
					StringUtil.JsEscape(cycleString),
					StringUtil.JsEscape(intervalString),
					StringUtil.JsEscape(docRelString),
					StringUtil.JsEscape(linkDocString),
					StringUtil.JsEscape(locationString));
			}
			// Closes the cutoffInstructions array.
			m_javascriptData += @"];";

			// The original cutoff index is written only in edit mode, as the baseline the client
			// script can compare against.
			if (!Create)
				m_javascriptData += String.Format(@"var originalCutoffIndex = {0};", CutoffInstructionDropDown.SelectedIndex);

			//
			// Fill the disposition type drop down
			// 
			m_javascriptData += String.Format("var retentionSchedules = [{{Type: \"{0}\", For: \"{0}\", Location: \"{0}\", Event: \"{0}\", Metadata: \"{0}\", Schedule: \"{0}\"}}",
				StringUtil.JsEscape(StringTable.GetString(CutoffDoesNotApply)));

			ILFCollection dispositionTypes = rmp.GetAllRetentionSchedules();
			this.RetentionScheduleDropDown.Items.Clear();
			// As with cutoffs, "(None)" sits at index 0 and the JavaScript array starts with a
			// matching placeholder.
			this.RetentionScheduleDropDown.Items.Add("(" + StringTable.GetString("NONE") + ")");
			this.RetentionScheduleDropDown.SelectedIndex = 0;

			foreach (ILFRetentionSchedule rs in dispositionTypes)
			{
				this.RetentionScheduleDropDown.Items.Add(new ListItem(rs.Name, rs.ID.ToString()));
				// Selection again matches by name.
				if (rmInfo != null && rmInfo.HasRetentionSchedule && rmInfo.RetentionName == rs.Name)
					RetentionScheduleDropDown.SelectedIndex = RetentionScheduleDropDown.Items.Count - 1;

				string retentionFor   = "";
				string retentionEvent = "";
				string retentionSched = "";
				string retentionLoc   = "";

				// Meta data available
				switch (rs.KeepMetadata)
				{
					// retentionFor holds the keep-metadata text. It is emitted as the Metadata
					// field, while For receives the hold duration.
					case Retention_Instruction.InstructRecordToKeepMetadata:
					case Retention_Instruction.InstructRecordToKeepMetadataDoNotTransferRecords:
						retentionFor = StringTable.GetString("YES");
						break;
					case Retention_Instruction.InstructRecordTohonorMaxTransferCount:
						retentionFor = StringTable.GetString("NO");
						break;
					default:
						retentionFor = StringTable.GetString(CutoffDoesNotApply);
						break;
				}
				
				//Alt retention event
				if (rs.AltRetentionSchedule == null)
				{
					retentionEvent = StringTable.GetString(CutoffDoesNotApply);
					retentionSched = StringTable.GetString(CutoffDoesNotApply);
				}
				else			
				{
					retentionEvent = rs.TriggerEvent.Name;
					retentionSched = rs.AltRetentionSchedule.Name;
				}
				
				// Retention location
				if (rs.FinalDispositionLocation == null || String.IsNullOrEmpty(rs.FinalDispositionLocation.Name))
				{
					retentionLoc = StringTable.GetString(CutoffDoesNotApply);
				}
				else
					retentionLoc = rs.FinalDispositionLocation.Name;

				
				// Keys match the placeholder object although their order differs.
				m_javascriptData += String.Format(", {{Type: \"{0}\", For: \"{1}\", Location: \"{2}\", Metadata: \"{3}\", Event: \"{4}\", Schedule: \"{5}\"}}",
					StringUtil.JsEscape(StringTable.GetString(rs.FinalDispositionAction.ToString())),
					StringUtil.JsEscape(MakeHoldDurationString(rs)),
					StringUtil.JsEscape(retentionLoc),
					StringUtil.JsEscape(retentionFor),
					StringUtil.JsEscape(retentionEvent),
					StringUtil.JsEscape(retentionSched));
			}
			m_javascriptData += "];";

			if (!Create)
				m_javascriptData += string.Format(@"var originalRetentionIndex = {0};", RetentionScheduleDropDown.SelectedIndex);

			//
			// Fill the review cycle drop down
			// 
			bool useReviewCycle   = rmInfo != null && rmInfo.HasReviewCycle;
			// The interval counts as used whenever its unit is anything but None.
			bool useReviewIntvl   = rmInfo != null && rmInfo.ReviewIntervalUnit != Review_Interval_Unit.ReviewIntervalUnitNone; 

			ILFCollection reviewCycles = rmp.GetAllCycles();
			this.ReviewCycleDropDown.Items.Clear();

			// Unlike the other dropdowns there is no "(None)" item, so index 0 is the first real
			// cycle.
			foreach (ILFCycle cycle in reviewCycles)
			{
				this.ReviewCycleDropDown.Items.Add(new ListItem(
					String.Format("{0} ({1})", cycle.Code, cycle.Description), cycle.Code));

				if (rmInfo != null && rmInfo.HasReviewCycle && rmInfo.ReviewCycleCode == cycle.Code)
					ReviewCycleDropDown.SelectedIndex = ReviewCycleDropDown.Items.Count - 1;
			}

			//
			// Select the right things & record javascript postback vars
			// 
			if (rmInfo != null)
			{
				// Vital is checked when either a review cycle or a review interval is in use.
				this.VitalCheckBox.Checked = useReviewCycle || useReviewIntvl;

				// A review cycle takes precedence over an interval when both are set.
				if (useReviewCycle)
				{
					ReviewCycleRadio.Checked = true;
				}
				else if (useReviewIntvl)
				{
					ReviewIntervalRadio.Checked = true;
					ReviewIntervalValue.Value   = rmInfo.ReviewInterval.ToString();

					// Indices 1 and 2 mirror the unit item order from InitUI; any other unit
					// leaves the selection unchanged.
					switch (rmInfo.ReviewIntervalUnit)
					{
						case Review_Interval_Unit.ReviewIntervalUnitDay:
							ReviewIntervalUnit.SelectedIndex = 1; break;
						case Review_Interval_Unit.ReviewIntervalUnitMonth:
							ReviewIntervalUnit.SelectedIndex = 2; break;
					}
				}
				DispositionAuthorityTextBox.Text = rmInfo.Authority;

                //
                // Record javascript var
                //
				if (!Create)
				{
					// Baseline values for the client script, written only when editing an entry
					// that has RM info. The vital index is -1 without a review cycle, the interval
					// is the literal null when no interval is used, and the unit index is emitted
					// as a quoted string.
					m_javascriptData += string.Format(@"var originalVitalChecked = {0};", VitalCheckBox.Checked.ToString().ToLower());
					m_javascriptData += string.Format(@"var originalUseReviewCycle = {0};", useReviewCycle.ToString().ToLower());
					m_javascriptData += string.Format(@"var originalVitalIndex = {0};", rmInfo.HasReviewCycle? ReviewCycleDropDown.SelectedIndex : -1);
					m_javascriptData += string.Format(@"var originalUseReviewInterval = {0};", useReviewIntvl.ToString().ToLower());
					m_javascriptData += string.Format(@"var originalReviewInterval = {0};", useReviewIntvl? rmInfo.ReviewInterval.ToString() : @"null");
					m_javascriptData += string.Format(@"var originalReviewIntervalUnitIndex = '{0}';", ReviewIntervalUnit.SelectedIndex);
					m_javascriptData += string.Format(@"var originalDispAuthority = ""{0}"";", StringUtil.JsEscape(DispositionAuthorityTextBox.Text));
					m_javascriptData += string.Format(@"var originalPermanentChecked = {0};", rmInfo.IsPermanent? "true" : "false");
				}
			}
		}

		/// <summary>
		/// Adds the schedule's HoldDuration to the Duration of each transfer, then splits the total
		/// into years and months. For example, a hold of 6 plus transfers of 12 and 20 gives 38,
		/// which becomes 3 years and 2 months.
		/// </summary>
		private string MakeHoldDurationString(ILFRetentionSchedule retentionSchedule)
		{
			int duration = retentionSchedule.HoldDuration;
			int c = retentionSchedule.TransferCount;
			// Transfers are numbered from 1 through TransferCount, so zero transfers leave only
			// the hold duration.
			for (int j = 1; j <= c; j++)
			{
				ILFTransfer transfer = retentionSchedule.get_Transfer(j);
				duration += transfer.Duration;
			}
			int years = duration / 12;
			int months = duration % 12;
			return String.Format(StringTable.GetString("YEARS_MONTHS_FORMATTER"), years, months);
		}

	}
}
