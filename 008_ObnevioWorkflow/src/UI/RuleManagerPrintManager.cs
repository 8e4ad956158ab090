/*
 * Prints a list of workflow starting rules as a grid of labelled rows, under a title and a
 * description. RuleManagerPrintManager holds the workflow name, the description and the rule
 * collection. Each CreatePrintDocument call builds a new DataGridView from those rules and hands
 * it to a RuleManagerPrintDocument, which owns the grid and disposes it along with itself. The two
 * fonts are static, created on first use and shared by every instance. The object being printed is
 * cast to WorkflowRulePreview for the owner window and the text direction, so it must be that
 * type.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Obnevio.Workflow.Objects;
using Obnevio.UI.Printing;
using Obnevio.ComponentModel;
using Obnevio.Workflow;
using Obnevio.Project.TaskScheduler;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Grid print document that keeps its own reference to the grid it prints, so it can dispose
    /// that grid when it is disposed.
    /// </summary>
    public class RuleManagerPrintDocument:DataGridViewPrintDocument
    {
        private DataGridView startingRuleInfo;

        public RuleManagerPrintDocument(ISupportPrinting objectToPrint,DataGridView startingRuleInfo,int currentPage, bool rightToLeft)
            :base(objectToPrint,startingRuleInfo,currentPage,rightToLeft)
        {
            this.startingRuleInfo = startingRuleInfo;
        }
        protected override void Dispose(bool disposing)
        {
            // The base is disposed before the grid. Setting the field to null makes a second
            // Dispose(true) skip the grid instead of disposing it again.
            base.Dispose(disposing);
            if (disposing)
            {
                if (startingRuleInfo != null)
                {
                    startingRuleInfo.Dispose();
                    startingRuleInfo = null;
                }
            }
        }
    }

    public class RuleManagerPrintManager:LfPrintManager,IDisposable
    {
        /// <summary>
        /// Static and created lazily by the properties below, so every print manager shares one
        /// title font and one description font. Nothing in this class disposes them.
        /// </summary>
        private static Font titleFont = null;
        private static Font descriptionFont = null;
        private string workflow;
        private string description;
        private System.Collections.ObjectModel.ReadOnlyCollection<StartingRule> startingRules;
        /// <summary>
        /// When true, each rule gets an extra first row naming its workflow.
        /// </summary>
        private bool includeWorkflowNameWithEachRule;

        public RuleManagerPrintManager(string workflow,string description,System.Collections.ObjectModel.ReadOnlyCollection<StartingRule> startingRules,bool includeWorkflowNameWithEachRule)
        {
            this.includeWorkflowNameWithEachRule = includeWorkflowNameWithEachRule;
            this.workflow = workflow;
            this.description = description;
            this.startingRules = startingRules;
            return;
        }

        private static Font TitleFont
        {
            get
            {
                if ( titleFont == null )
                {
          titleFont = new Font( SystemFonts.CaptionFont.FontFamily, 18, FontStyle.Bold );
                }
                return titleFont;
            }
        }

        private static Font DescriptionFont
        {
            get
            {
                if ( descriptionFont == null )
                {
          descriptionFont = new Font( SystemFonts.DefaultFont.FontFamily, 10, FontStyle.Regular );
                }
                return descriptionFont;
            }
        }
        /// <summary>
        /// Only drops the rule list. The static fonts stay alive, and each grid belongs to the
        /// print document that wraps it. After this call, CreatePrintDocument would fail with a
        /// NullReferenceException when CreateDataGridView reads startingRules.Count.
        /// </summary>
        public void Dispose()
        {
            startingRules = null;
            return;
        }

        /// <summary>
        /// The settings come from a new PrinterSettings, so they start from the default printer.
        /// The page settings are cloned from it and then linked back to that same collated,
        /// all-pages instance. Margins are in hundredths of an inch, so 50 gives half an inch on
        /// every side.
        /// </summary>
        public override PageSettings CreateDefaultPageSettings()
        {
          PrinterSettings printerSettings = new PrinterSettings();
          printerSettings.Collate = true;
          printerSettings.PrintRange = PrintRange.AllPages;
          PageSettings pageSettings = ( PageSettings ) printerSettings.DefaultPageSettings.Clone();
          pageSettings.PrinterSettings = printerSettings;
          pageSettings.Margins = new Margins( 50, 50, 50, 50 );
          return pageSettings;
        }

        protected override string GetDisplayName( ISupportPrinting objectToPrint )
        {
            return workflow;
        }

        protected override IWin32Window GetOwnerWindow( ISupportPrinting objectToPrint )
        {
          // Throws InvalidCastException if the printed object is not a WorkflowRulePreview.
          return ( WorkflowRulePreview ) objectToPrint;
        }

        protected override bool IsRightToLeft( ISupportPrinting objectToPrint )
        {
          return ( ( WorkflowRulePreview ) objectToPrint ).RightToLeft == RightToLeft.Yes;
        }

        /// <summary>
        /// Builds a new grid on every call, so it reflects the rule list as it stands at that
        /// moment. Ownership of the grid passes to the returned document.
        /// </summary>
        protected override LfPrintDocument CreatePrintDocument(ISupportPrinting objectToPrint,int currentPage, bool rightToLeft)
        {
          DataGridView startingRuleInfo = this.CreateDataGridView();
          RuleManagerPrintDocument printDocument = new RuleManagerPrintDocument(objectToPrint, startingRuleInfo, currentPage, rightToLeft);
          printDocument.DrawBorder = false;
          printDocument.Title = workflow;
          printDocument.TitleFont = TitleFont;
          printDocument.Description = description;
          printDocument.DescriptionFont = DescriptionFont;
          // The title and description are set above, but the title is printed only on the first
          // page.
          printDocument.DrawTitleOnEveryPage = false;
          printDocument.DocumentName = string.Format(Resources.PrintDocumentNameFormat, printDocument.Title);
          return printDocument;
        }

        /// <summary>
        /// The grid has one value column and hidden column headers. The row header of each row
        /// carries its label, for example "Name", and the single cell carries the value.
        /// </summary>
        private DataGridView CreateDataGridView()
        {
            DataGridView dataGridView = new DataGridView();
            dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dataGridView.ColumnHeadersVisible = false;
            dataGridView.RowHeadersVisible = true;
            dataGridView.DefaultCellStyle = new DataGridViewCellStyle();
            dataGridView.DefaultCellStyle.BackColor = Color.White;
            dataGridView.DefaultCellStyle.Font = SystemFonts.DefaultFont;
            dataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridView.RowHeadersDefaultCellStyle = new DataGridViewCellStyle();
            dataGridView.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;           
            dataGridView.RowHeadersDefaultCellStyle.BackColor = Color.White;
            dataGridView.RowHeadersDefaultCellStyle.Font = SystemFonts.DefaultFont;
            DataGridViewTextBoxColumn uxValueColumn = new DataGridViewTextBoxColumn();
            uxValueColumn.Name = "uxValueColumn";
            uxValueColumn.HeaderText = String.Empty;
            uxValueColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;

            dataGridView.Columns.Add(uxValueColumn);

            // Rows for each rule come in this order: a spacer (except before the first rule), an
            // optional workflow row, the name row, a description row if there is a description,
            // then the rows for its rule type. For example, two active condition rules with no
            // descriptions and includeWorkflowNameWithEachRule false give 4 rows for the first
            // rule and 5 for the second, 9 in all.
            for (int i = 0; i < this.startingRules.Count;i++)
            {
              StartingRule startingRule = this.startingRules[ i ];
              // Every row of an inactive rule, header included, is printed in gray.
              Color foreColor = startingRule.IsActive ? Color.Black : Color.Gray;

              DataGridViewRow spacerRow;
              // A spacer row with a single space goes only between rules, so the grid does not
              // start with a blank row.
              if ( i > 0 )
              {
                spacerRow = new DataGridViewRow();
                spacerRow.CreateCells( dataGridView, " " );
                dataGridView.Rows.Add( spacerRow );
              }

              if ( this.includeWorkflowNameWithEachRule )
              {
                DataGridViewRow workflowRow = new DataGridViewRow();
                workflowRow.HeaderCell.Value = Resources.RuleManager_Printing_Workflow;
                workflowRow.DefaultCellStyle.ForeColor = foreColor;
                workflowRow.HeaderCell.Style.ForeColor = foreColor;
                workflowRow.CreateCells( dataGridView, startingRule.WorkflowName );
                dataGridView.Rows.Add( workflowRow );
              }

              DataGridViewRow nameRow = new DataGridViewRow();
              nameRow.HeaderCell.Value = Resources.RuleManager_Printing_Name;
              nameRow.DefaultCellStyle.ForeColor = foreColor;
              nameRow.HeaderCell.Style.ForeColor = foreColor;
              // An inactive rule's name is passed through the name format resource, together with
              // the disabled text.
              nameRow.CreateCells( dataGridView, startingRule.IsActive ? startingRule.Name : string.Format( Resources.RuleManager_Printing_NameFormat, startingRule.Name, Resources.RuleManager_Printing_Disabled ) );
              dataGridView.Rows.Add( nameRow );

              if ( !string.IsNullOrEmpty( startingRule.Description ) )
              {
                DataGridViewRow descriptionRow = new DataGridViewRow();
                descriptionRow.HeaderCell.Value = Resources.RuleManager_Printing_Description;
                descriptionRow.DefaultCellStyle.ForeColor = foreColor;
                descriptionRow.HeaderCell.Style.ForeColor = foreColor;
                descriptionRow.CreateCells( dataGridView, startingRule.Description );
                dataGridView.Rows.Add( descriptionRow );
              }

              // Condition rules get three rows: the starting event, the workflow target and the
              // condition summary.
              if ( startingRule is ConditionStartingRule )
              {
                ConditionStartingRule conditionStartingRule = ( ConditionStartingRule ) startingRule;
                DataGridViewRow triggerRow = new DataGridViewRow();
                string summary = StartingRuleUtil.GenerateStartingEventSummary( conditionStartingRule.Trigger );
                triggerRow.HeaderCell.Value = Resources.StartingRulePreview_StartingEvent;
                triggerRow.DefaultCellStyle.ForeColor = foreColor;
                triggerRow.HeaderCell.Style.ForeColor = foreColor;
                triggerRow.CreateCells( dataGridView, summary );
                dataGridView.Rows.Add( triggerRow );

                DataGridViewRow targetRow = new DataGridViewRow();
                string targetSummary = StartingRuleUtil.GenerateWorkflowTargetSummary( conditionStartingRule.Trigger, conditionStartingRule.WorkflowInvokeTarget );
                // The header is the resource text with a colon added by this format.
                targetRow.HeaderCell.Value = string.Format( "{0}:", Resources.StartingRule_UseOtherEntry );
                targetRow.DefaultCellStyle.ForeColor = foreColor;
                targetRow.HeaderCell.Style.ForeColor = foreColor;
                targetRow.CreateCells( dataGridView, targetSummary );
                dataGridView.Rows.Add( targetRow );

                // Get the summary for the condition
                ComponentModel.CompositeConditionEx condition = ComponentModel.ConditionSerializer.CreateCondition( conditionStartingRule.ConditionXml );
                // If the condition XML yields no condition, the row shows the missing-condition
                // text instead of a summary.
                string conditionSummary = ( condition != null ) ? ComponentModel.ActivityConditionUtil.GetSummary( null, condition, null ) : Resources.RuleManager_Printing_StartingConditionMissing;
                DataGridViewRow conditionRow = new DataGridViewRow();
                conditionRow.HeaderCell.Value = Resources.RuleManager_Printing_StartingCondition;
                conditionRow.DefaultCellStyle.ForeColor = foreColor;
                conditionRow.HeaderCell.Style.ForeColor = foreColor;
                conditionRow.CreateCells( dataGridView, conditionSummary );
                dataGridView.Rows.Add( conditionRow );

              }
              else if ( startingRule is ScheduledStartingRule )
              {
                ScheduledStartingRule scheduledStartingRule = ( ScheduledStartingRule ) startingRule;

                Trigger trigger = Trigger.Create( scheduledStartingRule.ScheduleXml );
                // If Trigger.Create returns null or something other than a StartableTrigger, the
                // row shows the missing-schedule text.
                string summary = trigger is StartableTrigger ? StartingRuleUtil.GenerateScheduleSummary( trigger as StartableTrigger ) : Resources.RuleManager_Printing_ScheduleMissing;
                DataGridViewRow scheduleRow = new DataGridViewRow();
                scheduleRow.HeaderCell.Value = Resources.RuleManager_Printing_Schedule;
                scheduleRow.DefaultCellStyle.ForeColor = foreColor;
                scheduleRow.HeaderCell.Style.ForeColor = foreColor;
                scheduleRow.CreateCells( dataGridView, summary );
                dataGridView.Rows.Add( scheduleRow );
              }
            }

            return dataGridView;
        }
    }
}
