using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.Project.TaskScheduler;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The dialog that makes or edits a starting rule of a published workflow: its name,
    /// description and whether it is enabled, and for a condition rule the repository event that
    /// starts the workflow, the entry it is given and the condition (its XML, as the rule keeps
    /// it), for a schedule its first start and how it repeats. On OK the rule is created on the
    /// server (a new or pasted rule) or updated.
    /// </summary>
    public class StartingRuleDialog : AbstractDialogForm
    {
        private readonly StartingRule rule;
        private readonly bool isNew;
        private readonly TextBox uxName = new TextBox { Name = "uxName" };
        private readonly TextBox uxDescription = new TextBox { Name = "uxDescription" };
        private readonly CheckBox uxEnabled = new CheckBox { Name = "uxEnabled", Text = "Enabled", AutoSize = true };
        private readonly ComboBox uxEvent = new ComboBox { Name = "uxEvent", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox uxTarget = new ComboBox { Name = "uxTarget", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox uxCondition = new TextBox { Name = "uxCondition", Multiline = true, ScrollBars = ScrollBars.Vertical, Height = 60 };
        private readonly ComboBox uxRepeat = new ComboBox { Name = "uxRepeat", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly DateTimePicker uxStart = new DateTimePicker { Name = "uxStart", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm" };

        /// <summary>
        /// Edits the rule (a new one when it has no id yet).
        /// </summary>
        public StartingRuleDialog(StartingRule rule)
        {
            this.rule = rule;
            // A rule id of zero or below counts as new and is created on OK; any positive id is
            // updated instead.
            isNew = rule.RuleId <= 0;
            Text = (isNew ? "New " : "Edit ") + (rule.RuleType == StartingRuleType.Schedule ? "Schedule" : "Condition Rule") + " - " + rule.WorkflowName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(9) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 300));
            AddRow(table, "Name:", uxName);
            AddRow(table, "Description:", uxDescription);
            if (rule.RuleType == StartingRuleType.Schedule)
            {
                // Only these four repeat kinds are offered. A stored trigger of any other kind
                // matches no item, so the list is left with no selection.
                uxRepeat.Items.Add(new Display<TriggerType>(TriggerType.RunOnce, "Once"));
                uxRepeat.Items.Add(new Display<TriggerType>(TriggerType.Daily, "Every day"));
                uxRepeat.Items.Add(new Display<TriggerType>(TriggerType.Weekly, "Every week, on the day of the start"));
                uxRepeat.Items.Add(new Display<TriggerType>(TriggerType.MonthlyDate, "Every month, on the day of the start"));
                AddRow(table, "Start:", uxStart);
                AddRow(table, "Repeat:", uxRepeat);
            }
            else
            {
                foreach (ConditionStartingRuleTrigger trigger in Enum.GetValues(typeof(ConditionStartingRuleTrigger)))
                {
                    // None is labelled by its event summary. Every other trigger is labelled by
                    // its summary for the Entry target, whichever target is chosen below.
                    uxEvent.Items.Add(new Display<ConditionStartingRuleTrigger>(trigger, trigger == ConditionStartingRuleTrigger.None
                        ? StartingRuleUtil.GenerateStartingEventSummary(trigger) : StartingRuleUtil.GenerateWorkflowTargetSummary(trigger, ConditionStartingRuleTarget.Entry)));
                }
                uxTarget.Items.Add(new Display<ConditionStartingRuleTarget>(ConditionStartingRuleTarget.Entry, "The entry"));
                uxTarget.Items.Add(new Display<ConditionStartingRuleTarget>(ConditionStartingRuleTarget.ParentFolder, "Its folder"));
                uxTarget.Items.Add(new Display<ConditionStartingRuleTarget>(ConditionStartingRuleTarget.OtherFolder, "The other folder (moved or copied from)"));
                uxTarget.Items.Add(new Display<ConditionStartingRuleTarget>(ConditionStartingRuleTarget.OtherEntry, "The other entry (copied from)"));
                AddRow(table, "Starting event:", uxEvent);
                AddRow(table, "Workflow runs on:", uxTarget);
                AddRow(table, "Condition (XML):", uxCondition);
            }
            // RowCount++ puts the check box in a new last row, in the value column, with no label.
            table.Controls.Add(uxEnabled, 1, table.RowCount++);

            // OK has no DialogResult, so the dialog stays open until HandleOKClick sets OK after
            // the rule has been stored.
            Button uxOK = new Button { Name = "uxOK", Text = "OK" };
            Button uxCancel = new Button { Name = "uxCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(9, 0, 9, 9) };
            buttons.Controls.Add(uxCancel);
            buttons.Controls.Add(uxOK);
            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = uxOK;
            CancelButton = uxCancel;
            // This size is taken once, after every row exists. Rows added later do not resize the
            // dialog.
            ClientSize = new Size(table.PreferredSize.Width, table.PreferredSize.Height + buttons.PreferredSize.Height);
            uxOK.Click += HandleOKClick;
            ShowRule();
        }

        private static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            control.Dock = DockStyle.Fill;
            // The label and its control share the current row index, which is raised only after
            // both are added.
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top, Margin = new Padding(3, 6, 3, 0) }, 0, table.RowCount);
            table.Controls.Add(control, 1, table.RowCount);
            table.RowCount++;
        }

        private void ShowRule()
        {
            uxName.Text = rule.Name ?? string.Empty;
            uxDescription.Text = rule.Description ?? string.Empty;
            uxEnabled.Checked = rule.IsActive;
            if (rule.RuleType == StartingRuleType.Schedule)
            {
                // A value that does not give a StartableTrigger yields null here, and the defaults
                // below are shown instead.
                StartableTrigger trigger = Trigger.Create(rule.RuleValue) as StartableTrigger;
                // For example, opened on any day, a new schedule shows tomorrow at 08:00,
                // repeating daily.
                DateTime start = DateTime.Today.AddDays(1).AddHours(8);
                TriggerType type = TriggerType.Daily;
                if (trigger != null)
                {
                    start = new DateTime(trigger.BeginYear, trigger.BeginMonth, trigger.BeginDay, trigger.StartHour, trigger.StartMinute, 0);
                    // MonthlyDOW is shown as "on the day of the start". Saving then writes a
                    // MonthlyDate trigger.
                    type = trigger.TriggerType == TriggerType.MonthlyDOW ? TriggerType.MonthlyDate : trigger.TriggerType;
                }
                uxStart.Value = start;
                Select(uxRepeat, type);
            }
            else
            {
                // A new rule with no value yet starts on EntryCreated rather than on the trigger
                // of its backing object.
                Select(uxEvent, isNew && string.IsNullOrEmpty(rule.RuleValue) ? ConditionStartingRuleTrigger.EntryCreated : rule.BackingObject.Trigger);
                Select(uxTarget, rule.BackingObject.Target);
                uxCondition.Text = string.IsNullOrEmpty(rule.RuleValue) ? "<Condition />" : rule.RuleValue;
            }
        }

        /// <summary>
        /// Value is compared with object.Equals, which compares boxed enums by value. The loop does
        /// not stop, so the last match is kept; no match leaves the selection as it was.
        /// </summary>
        private static void Select<T>(ComboBox combo, T value)
        {
            foreach (Display<T> item in combo.Items)
            {
                if (Equals(item.Value, value))
                {
                    combo.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Stores the rule; the dialog stays open (and says why) when its values are wrong or the
        /// server refuses it.
        /// </summary>
        private void HandleOKClick(object sender, EventArgs e)
        {
            try
            {
                // A name of only spaces is refused. The name is stored trimmed, the description as
                // typed.
                if (uxName.Text.Trim().Length == 0)
                {
                    throw new FormatException("The starting rule needs a name.");
                }
                rule.Name = uxName.Text.Trim();
                rule.Description = uxDescription.Text;
                rule.IsActive = uxEnabled.Checked;
                // Name, description and enabled flag are already set on the rule here, so a
                // failure below leaves them changed while the dialog stays open.
                if (rule.RuleType == StartingRuleType.Schedule)
                {
                    rule.RuleValue = CreateTrigger().ToXml();
                }
                else
                {
                    // the condition must read back as the rule manager reads it
                    ConditionSerializer.CreateCondition(uxCondition.Text);
                    // This is reached only after the condition has parsed without throwing.
                    rule.RuleValue = uxCondition.Text;
                    rule.BackingObject.Trigger = ((Display<ConditionStartingRuleTrigger>)uxEvent.SelectedItem).Value;
                    rule.BackingObject.Target = ((Display<ConditionStartingRuleTarget>)uxTarget.SelectedItem).Value;
                }
                if (isNew)
                {
                    rule.Create();
                }
                else
                {
                    rule.Update();
                }
                // This is set only after Create or Update has returned without throwing.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Every exception is shown here, whether from a check above, the condition parser
                // or the server, and the dialog stays open for another try.
                RtlMessageBox.ShowValidationError(this, ex.Message, "Starting Rule");
            }
        }

        private StartableTrigger CreateTrigger()
        {
            DateTime start = uxStart.Value;
            StartableTrigger trigger;
            // With no item selected, the cast gives null and reading Value throws. HandleOKClick
            // shows that error.
            switch (((Display<TriggerType>)uxRepeat.SelectedItem).Value)
            {
                case TriggerType.Daily:
                    trigger = new DailyTrigger();
                    break;
                case TriggerType.Weekly:
                    // DayOfWeek counts Sunday as 0, so a Wednesday start gives 1 << 3 = 8, cast to
                    // DaysOfTheWeek.
                    trigger = new WeeklyTrigger { WeekDays = (DaysOfTheWeek)(1 << (int)start.DayOfWeek) };
                    break;
                case TriggerType.MonthlyDate:
                    trigger = new MonthlyTrigger(TriggerType.MonthlyDate) { DayOfMonth = start.Day };
                    break;
                // RunOnce falls here.
                default:
                    trigger = new RunOnceTrigger();
                    break;
            }
            // Seconds are dropped, since the picker shows only minutes. Every trigger kind gets
            // the same begin date and start time.
            trigger.BeginYear = start.Year;
            trigger.BeginMonth = start.Month;
            trigger.BeginDay = start.Day;
            trigger.StartHour = start.Hour;
            trigger.StartMinute = start.Minute;
            return trigger;
        }
    }
}
