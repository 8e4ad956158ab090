using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.Project.TaskScheduler;
using Obnevio.UI;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;
using Xunit;

namespace Workflow.Tests.DesignerApp
{
    /// <summary>
    /// Shares the "Designer" collection so these never run alongside the start test on the same
    /// window.
    /// </summary>
    [Collection("Designer")]
    public class StartingRuleTests
    {
        /// <summary>
        /// Selects the published workflow in the rule manager's tree; its rules are listed below it.
        /// </summary>
        internal static StartingRulesControl ShowRulesOf(DUIManager designer, string workflow)
        {
            designer.Form.Activate(designer.RuleManager);
            RuleManagerTree tree = Designer.Find<RuleManagerTree>(designer.RuleManager);
            // The "all workflows" category node is found by its name, "Category" plus the enum's
            // number, so any published workflow is listed under it.
            TreeNode all = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Name == "Category" + (int)WorkflowCategory.SpecialCategory.AllWorkflows);
            all.Expand();
            // First throws if no workflow has this text, so a name that is not published fails
            // here.
            tree.SelectedNode = all.Nodes.Cast<TreeNode>().First(n => n.Text == workflow);
            return Designer.Find<StartingRulesControl>(designer.RuleManager);
        }

        internal static void ClickLink(Control parent, string name)
        {
            LinkLabel link = Designer.Find<LinkLabel>(parent, name);
            // OnLinkClicked is protected, so reflection raises LinkClicked as a real click would,
            // for the label's first link.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        private static StartingRule OnServer(DUIManager designer, string name)
        {
            // Reads what the server stored rather than what the control shows; SingleOrDefault
            // gives null once the rule is deleted and throws if two rules share the name.
            return designer.Connection.Database.GetPublishedWorkflow("Invoice Approval").StartingRules.SingleOrDefault(r => r.Name == name);
        }

        [Fact]
        public void AConditionRuleMadeInTheDialogIsListedPreviewedEditedDisabledAndDeleted()
        {
            Designer.Run(designer =>
            {
                StartingRulesControl rules = ShowRulesOf(designer, "Invoice Approval");
                // The handler is registered before the link is clicked because the dialog opens
                // during the click, and the rule is stored by the time ClickLink returns.
                Designer.WhenShown<StartingRuleDialog>(dialog =>
                {
                    Designer.Find<TextBox>(dialog, "uxName").Text = "Changed invoices";
                    ComboBox starting = Designer.Find<ComboBox>(dialog, "uxEvent");
                    starting.SelectedIndex = starting.FindStringExact("Entry changed");
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(rules, "uxAddRule");
                ConditionStartingRule rule = (ConditionStartingRule)OnServer(designer, "Changed invoices");
                Assert.Equal(ConditionStartingRuleTrigger.EntryChanged, rule.Trigger);
                // A rule saved without a condition stores an empty Condition element.
                Assert.Equal("<Condition />", rule.ConditionXml);
                Assert.True(rule.IsActive);
                // The new rule is selected, and the edit, toggle and delete links below act on
                // that selection.
                Assert.Equal(rule.RuleId, rules.SelectedStartingRules.Single().RuleId);
                Assert.Contains("Entry changed", Designer.Find<RichTextBox>(designer.RuleManager, "uxSummary").Text);

                Designer.WhenShown<StartingRuleDialog>(dialog =>
                {
                    Assert.Equal("Changed invoices", Designer.Find<TextBox>(dialog, "uxName").Text);
                    Designer.Find<TextBox>(dialog, "uxDescription").Text = "Starts when an invoice changes";
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(rules, "uxEditRule");
                Assert.Equal("Starts when an invoice changes", OnServer(designer, "Changed invoices").Description);

                ClickLink(rules, "uxToggleRuleState");
                Assert.False(OnServer(designer, "Changed invoices").IsActive);

                // Deleting asks for confirmation first; accepting it lets the delete go ahead.
                Designer.WhenShown<MessagePromptDialog>(prompt => prompt.AcceptButton.PerformClick());
                ClickLink(rules, "uxDeleteRule");
                Assert.Null(OnServer(designer, "Changed invoices"));
                Assert.DoesNotContain(rules.VisibleStartingRules, r => r.Name == "Changed invoices");
            });
        }

        [Fact]
        public void AScheduleKeepsItsStartAndRepeatAndTheDialogRefusesWhatTheRuleCantHold()
        {
            Designer.Run(designer =>
            {
                StartingRulesControl rules = ShowRulesOf(designer, "Invoice Approval");
                Designer.WhenShown<StartingRuleDialog>(dialog =>
                {
                    Designer.Find<TextBox>(dialog, "uxName").Text = "Monday evenings";
                    // 7 January 2030 is a Monday, so a weekly repeat from this start runs on
                    // Mondays.
                    Designer.Find<DateTimePicker>(dialog, "uxStart").Value = new DateTime(2030, 1, 7, 22, 30, 0);
                    ComboBox repeat = Designer.Find<ComboBox>(dialog, "uxRepeat");
                    // FindString matches by prefix, so any entry starting with "Every week" is
                    // taken.
                    repeat.SelectedIndex = repeat.FindString("Every week");
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(rules, "uxAddSchedule");
                WeeklyTrigger schedule = (WeeklyTrigger)Trigger.Create(((ScheduledStartingRule)OnServer(designer, "Monday evenings")).ScheduleXml);
                Assert.Equal(DaysOfTheWeek.Monday, schedule.WeekDays);
                Assert.Equal(new[] { 2030, 1, 7, 22, 30 }, new[] { schedule.BeginYear, schedule.BeginMonth, schedule.BeginDay, schedule.StartHour, schedule.StartMinute });

                // a rule without a name, or with a condition that doesn't read, is refused (the
                // dialog stays open); cancelling stores nothing
                int count = OnServerCount(designer);
                int refused = 0;
                Designer.WhenShown<StartingRuleDialog>(dialog =>
                {
                    Designer.Find<TextBox>(dialog, "uxCondition").Text = "<Condition Type=\"No.Such.Condition\" />";
                    // A name of one space counts as no name; this is the first refusal.
                    Designer.Find<TextBox>(dialog, "uxName").Text = " ";
                    Refuse(dialog, () => refused++, delegate
                    {
                        // With a name given, the unknown condition type causes the second refusal;
                        // then the dialog is cancelled.
                        Designer.Find<TextBox>(dialog, "uxName").Text = "Broken";
                        Refuse(dialog, () => refused++, delegate { Designer.Find<Button>(dialog, "uxCancel").PerformClick(); });
                    });
                });
                ClickLink(rules, "uxAddRule");
                // Exactly two refusals: the blank name and the condition that does not read.
                Assert.Equal(2, refused);
                Assert.Equal(count, OnServerCount(designer));
            });
        }

        private static int OnServerCount(DUIManager designer)
        {
            return designer.Connection.Database.GetPublishedWorkflow("Invoice Approval").StartingRules.Count();
        }

        /// <summary>
        /// Presses OK; the dialog says why in a message box, which the user closes, and is still
        /// open (with what was typed) once the box is gone.
        /// </summary>
        private static void Refuse(Form dialog, Action refused, Action next)
        {
            // Waiting for the message box is set up before OK is pressed, since pressing OK shows
            // it; seeing the rule dialog again afterwards proves it stayed open.
            Designer.WhenShown<Form>(box =>
            {
                box.Close();
                Designer.WhenShown<StartingRuleDialog>(open =>
                {
                    refused();
                    next();
                });
            }, "Starting Rule");
            Designer.Find<Button>(dialog, "uxOK").PerformClick();
        }
    }
}
