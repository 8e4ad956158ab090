using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.UI.Canvas;
using Obnevio.Workflow.UI.Parameters;
using Xunit;
using static Workflow.Tests.DesignerApp.DesignTests;
using static Workflow.Tests.DesignerApp.PropertiesPaneTests;
using static Workflow.Tests.DesignerApp.StartingRuleTests;

namespace Workflow.Tests.DesignerApp
{
    /// <summary>
    /// The dialogs and panes laid out from the recreated .resx files show every control.
    /// </summary>
    [Collection("Designer")]
    public class LayoutTests
    {
        /// <summary>
        /// The bounds of the control in the form's client area.
        /// </summary>
        private static Rectangle InForm(Control control)
        {
            return control.FindForm().RectangleToClient(control.RectangleToScreen(control.ClientRectangle));
        }

        private static void AssertShown(Control control, int minimumHeight)
        {
            Rectangle bounds = InForm(control);
            Assert.True(control.Visible && bounds.Height >= minimumHeight && control.FindForm().ClientRectangle.Contains(bounds), control.Name + " at " + bounds);
        }

        [Fact]
        public void TheParametersDialogShowsBothGridsWithTheirButtons()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                Designer.WhenShown<ParametersDialog>(dialog =>
                {
                    foreach (string name in new[] { "uxInputContainer", "uxOutputContainer" })
                    {
                        AssertShown(Designer.Find<Panel>(dialog, name), 150);
                    }
                    foreach (string name in new[] { "uxAddInput", "uxRemoveInput", "uxAddOutput", "uxRemoveOutput", "uxOK" })
                    {
                        AssertShown(Designer.Find<Button>(dialog, name), 20);
                    }
                    Assert.True(InForm(Designer.Find<Panel>(dialog, "uxInputContainer")).Bottom <= InForm(Designer.Find<Button>(dialog, "uxAddInput")).Top);
                    Designer.Find<Button>(dialog, "uxCancel").PerformClick();
                });
                Command("Workflow.Parameters");
            });
        }

        [Fact]
        public void TheWorkflowPropertiesShowTheGeneralFieldsApartAndTheSummaryOfTheActivities()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                AddFromToolbox(designer, "Sequence").DisplayName = "Review";
                Designer.WhenShown<WorkflowMetadataProperties>(dialog =>
                {
                    TabControl tabs = Designer.Find<TabControl>(dialog, "uxPropertyTabs");
                    Rectangle[] general = new[] { "uxPictureBox", "uxWorkflowName", "uxFlowPanelWithLabels" }
                        .Select(n => InForm(Designer.Find<Control>(tabs.TabPages[0], n))).ToArray();
                    Assert.False(general.Any(a => general.Any(b => a != b && a.IntersectsWith(b))));
                    Assert.True(general.All(r => InForm(tabs.TabPages[0]).Contains(r)));
                    Assert.Equal("Properties of Workflow", dialog.Text);

                    tabs.SelectedIndex = 3;
                    DataGridView summary = Designer.Find<DataGridView>(Designer.Find<WorkflowSummaryPage>(dialog), "uxSummaryAsTable");
                    AssertShown(summary, 150);
                    Assert.Equal(new[] { "Workflow", "Review" }, summary.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value));
                    dialog.Close();
                });
                // the canvas's menu, as a right-click on the workflow opens it
                WorkflowUIControl control = (WorkflowUIControl)designer.CurrentDocument.WorkflowUIControl;
                control.ShowContextMenu(new Point(5, 5), (IActivityUI)control.WorkflowUI);
                control.ContextMenu.Items.Cast<ToolStripItem>().First(i => i.Name == "uxProperties").PerformClick();
            });
        }

        [Fact]
        public void TheBindingDialogShowsItsTreeAboveTheButtons()
        {
            Designer.Run(designer =>
            {
                AddEntryStep(designer);
                Designer.WhenShown<ActivityBindingDialog>(dialog =>
                {
                    TreeView sites = Designer.Find<TreeView>(dialog);
                    AssertShown(sites, 150);
                    foreach (string name in new[] { "uxOK", "uxCancel", "uxHelpButton" })
                    {
                        AssertShown(Designer.Find<Button>(dialog, name), 20);
                    }
                    Assert.True(InForm(sites).Bottom <= InForm(Designer.Find<Button>(dialog, "uxOK")).Top);
                    // the workflow's starting entry is in view
                    Assert.True(sites.ClientRectangle.Contains(sites.Nodes[0].Nodes[0].Bounds));
                    Designer.Find<Button>(dialog, "uxCancel").PerformClick();
                });
                ClickLink(Pane(designer).GetEditControl("EntryInformation"), "uxEditBinding");
            });
        }

        [Fact]
        public void TheConnectionProfilePromptShowsEveryFieldAboveItsButtons()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                WorkflowBase workflow = (WorkflowBase)designer.CurrentDocument.Workflow;
                Designer.WhenShown<RequestConnectionProfileForm>(dialog =>
                {
                    Rectangle[] rows = new[] { "uxServer", "uxRepository", "uxUser", "uxPassword" }.Select(n => InForm(Designer.Find<TextBox>(dialog, n))).ToArray();
                    TextBox password = Designer.Find<TextBox>(dialog, "uxPassword");
                    TableLayoutPanel table = (TableLayoutPanel)password.Parent;
                    Rectangle passwordLabel = InForm(table.Controls[table.Controls.IndexOf(password) - 1]);
                    Assert.True(rows.Zip(rows.Skip(1), (a, b) => a.Bottom <= b.Top).All(ordered => ordered));
                    // the label stands beside its box
                    Assert.True(passwordLabel.Top < rows[3].Bottom && rows[3].Top < passwordLabel.Bottom, "label at " + passwordLabel + ", box at " + rows[3]);
                    Assert.True(rows[3].Bottom <= InForm(Designer.Find<CheckBox>(dialog, "uxDoNotShowAgain")).Top);
                    AssertShown(Designer.Find<Button>(dialog, "uxOK"), 20);
                    foreach (string name in new[] { "uxServer", "uxRepository", "uxUser", "uxPassword" })
                    {
                        Designer.Find<TextBox>(dialog, name).Text = name == "uxServer" ? "localhost" : "admin";
                    }
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                // an activity that needs a profile, added to a workflow that has none
                workflow.AddActivity(workflow.RootActivity, workflow.CreateActivity(typeof(EntryStepActivityProxy)), 0);
                Assert.Equal("admin", ((IAttachedPropertyContainer)workflow.RootActivity).GetProfiles().Single().GetProfile().ProfileName);
            });
        }

        [Fact]
        public void TheRuleManagerShowsTheRulesAndThePreviewAndPaintsTheSelectedWorkflow()
        {
            Designer.Run(designer =>
            {
                StartingRulesControl rules = ShowRulesOf(designer, "Invoice Approval");
                Designer.WaitFor(() => rules.IsHandleCreated && rules.Height > 0);
                AssertShown(Designer.Find<DataGridView>(rules, "uxRuleGrid"), 60);
                AssertShown(Designer.Find<LinkLabel>(rules, "uxAddRule"), 10);
                AssertShown(Designer.Find<StartingRulePreviewControl>(designer.RuleManager), 90);

                // the selected workflow's node is drawn: its text on the highlight (as when the tree
                // has the focus)
                RuleManagerTree tree = Designer.Find<RuleManagerTree>(designer.RuleManager);
                tree.HideSelection = false;
                tree.Refresh();
                Rectangle node = tree.RectangleToScreen(tree.SelectedNode.Bounds);
                using (Bitmap shot = new Bitmap(node.Width, node.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot))
                    {
                        g.CopyFromScreen(node.Location, Point.Empty, node.Size);
                    }
                    int[] line = Enumerable.Range(0, shot.Width).Select(x => shot.GetPixel(x, node.Height / 2).ToArgb()).ToArray();
                    Assert.Contains(SystemColors.Highlight.ToArgb(), line);
                    Assert.Contains(SystemColors.HighlightText.ToArgb(), line);
                }
                tree.HideSelection = true;
            });
        }
    }
}
