/*
 * Checks the layout of the designer's dialogs and panes inside the shared designer of the
 * "Designer" collection, each test running as one Designer.Run job on the window thread. Most
 * tests register a Designer.WhenShown handler before the command, link or click that opens a modal
 * dialog. The handler measures controls in form coordinates through InForm and AssertShown, then
 * closes the dialog so that the opening call can return. The statically imported test classes
 * supply Command, AddFromToolbox, Select, Pane, ClickLink, AddEntryStep and ShowRulesOf. Since the
 * designer outlives each test, what a test leaves changed is what the next one sees, so some tests
 * put settings back.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.UI.AttachedProperties;
using Obnevio.Workflow.UI.Canvas;
using Obnevio.Workflow.UI.Parameters;
using Obnevio.Workflow.UI.Search;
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
            // Goes through screen coordinates, so nesting is accounted for: a borderless control
            // at (10,5) inside a borderless panel at (20,40) of the form comes out at (30,45) with
            // its size unchanged.
            return control.FindForm().RectangleToClient(control.RectangleToScreen(control.ClientRectangle));
        }

        /// <summary>
        /// Fails for a control that is hidden, shorter than minimumHeight (for example collapsed to
        /// 0), or placed even partly outside the form's client area. The message gives the
        /// control's name and bounds.
        /// </summary>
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
                // Registered before the command that opens the dialog: the command doesn't return
                // while the modal dialog is up, and the timer finds the dialog inside that
                // dialog's own loop.
                Designer.WhenShown<ParametersDialog>(dialog =>
                {
                    foreach (string name in new[] { "uxInputContainer", "uxOutputContainer" })
                    {
                        // Containers must be at least 150 px tall; the buttons below need only 20
                        // px.
                        AssertShown(Designer.Find<Panel>(dialog, name), 150);
                    }
                    foreach (string name in new[] { "uxAddInput", "uxRemoveInput", "uxAddOutput", "uxRemoveOutput", "uxOK" })
                    {
                        AssertShown(Designer.Find<Button>(dialog, name), 20);
                    }
                    // The input grid must end at or above its Add button, so the two don't
                    // overlap.
                    Assert.True(InForm(Designer.Find<Panel>(dialog, "uxInputContainer")).Bottom <= InForm(Designer.Find<Button>(dialog, "uxAddInput")).Top);
                    // Cancel ends the modal loop, which lets Command("Workflow.Parameters")
                    // return.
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
                // Names an added Sequence so that it can be recognized as the second row of the
                // summary table.
                AddFromToolbox(designer, "Sequence").DisplayName = "Review";
                // Set only inside the handler, so the assert after the menu click proves the click
                // opened the dialog.
                bool shown = false;
                Designer.WhenShown<WorkflowMetadataProperties>(dialog =>
                {
                    shown = true;
                    TabControl tabs = Designer.Find<TabControl>(dialog, "uxPropertyTabs");
                    Rectangle[] general = new[] { "uxPictureBox", "uxWorkflowName", "uxFlowPanelWithLabels" }
                        .Select(n => InForm(Designer.Find<Control>(tabs.TabPages[0], n))).ToArray();
                    // Compares every pair of the three general fields, skipping each rectangle
                    // against itself; any intersection fails.
                    Assert.False(general.Any(a => general.Any(b => a != b && a.IntersectsWith(b))));
                    Assert.True(general.All(r => InForm(tabs.TabPages[0]).Contains(r)));
                    Assert.Equal("Properties of Workflow", dialog.Text);

                    // the summary opens as text, as its unticked "Summary table" says; ticked, the table
                    tabs.SelectedIndex = 3;
                    WorkflowSummaryPage page = Designer.Find<WorkflowSummaryPage>(dialog);
                    DataGridView summary = Designer.Find<DataGridView>(page, "uxSummaryAsTable");
                    Assert.False(summary.Visible);
                    AssertShown(Designer.Find<RichTextBox>(page, "uxSummaryAsText"), 150);
                    Designer.Find<CheckBox>(page, "uxSummaryTableCheckbox").Checked = true;
                    AssertShown(summary, 150);
                    // Column 1 holds the names, with the workflow's row first and then the added
                    // Sequence.
                    Assert.Equal(new[] { "Workflow", "Review" }, summary.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value));
                    // with no workflow the summary is empty and its columns size themselves again
                    page.RootActivity = null;
                    Assert.Equal(string.Empty, Designer.Find<RichTextBox>(page, "uxSummaryAsText").Text);
                    // Clearing the root must leave the name column at Fill, the mode in which it
                    // sizes itself.
                    Assert.Equal(DataGridViewAutoSizeColumnMode.Fill, summary.Columns["uxNameColumn"].AutoSizeMode);
                    dialog.Close();
                });
                // the canvas's menu, as a right-click on the workflow opens it, and a click on the item
                WorkflowUIControl control = (WorkflowUIControl)designer.CurrentDocument.WorkflowUIControl;
                // Opens the menu at (5,5) for the workflow's root UI, as a right-click there
                // would.
                control.ShowContextMenu(new Point(5, 5), (IActivityUI)control.WorkflowUI);
                // OnItemClicked is protected, so it is invoked by reflection to raise ItemClicked
                // for uxProperties. The modal dialog and its handler run inside this call.
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(control.ContextMenu, new object[] { new ToolStripItemClickedEventArgs(control.ContextMenu.Items["uxProperties"]) });
                Assert.True(shown);
            });
        }

        [Fact]
        public void TheInstanceTokenTabShowsTheRunsTokensInAGridFillingTheTab()
        {
            Designer.Run(designer =>
            {
                InstanceSearch search = (InstanceSearch)designer.SearchManager;
                // Runs a search filtered by user and opens its first result.
                search.RunSearch(new SearchFilterOptions { WorkflowUser = "jdoe" });
                ListView results = Designer.Find<ListView>(search, "uxResults");
                results.Items[0].Selected = true;
                // OnItemActivate is protected; raising it by reflection opens the selected
                // instance, as a double-click would, and that instance becomes the form's
                // SelectedDocument.
                typeof(ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(results, new object[] { EventArgs.Empty });
                TabControl tabs = Designer.Find<TabControl>((Control)designer.Form.SelectedDocument, "uxTabContainer");
                tabs.SelectedIndex = 6;
                // The token grid is looked up within the selected tab (index 6), so the index
                // decides which page is inspected.
                TokenGridControl tokens = Designer.Find<TokenGridControl>(tabs.SelectedTab);
                DataGridView grid = Designer.Find<DataGridView>(tokens, "uxGrid");
                AssertShown(grid, 150);
                // Filling the tab means the grid ends less than 10 px above the tab's bottom: with
                // the tab ending at 400, a grid ending at 395 passes and one ending at 380 fails.
                Assert.True(InForm(tabs.SelectedTab).Bottom - InForm(grid).Bottom < 10, "grid at " + InForm(grid));
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("The tokens the instance received and their values.", tokens.Instructions);

                // the Message grid's first column holds each message's type
                tabs.SelectedIndex = 4;
                // Switching to index 4 brings up the message grid, whose first column is read
                // here.
                Assert.Equal("Type", Designer.Find<DataGridView>(Designer.Find<ErrorGridControl>(tabs.SelectedTab), "uxGrid").Columns[0].HeaderText);
            });
        }

        [Fact]
        public void TheProfileBusinessProcessAndReferencedObjectDialogsShowNoPlaceholderCaptions()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                Select(designer, designer.CurrentDocument.Workflow.RootActivity);
                PropertiesPane pane = Pane(designer);
                // Counts the dialogs checked, so the final assert catches a link that opened
                // nothing.
                int shown = 0;
                Action<Form> check = dialog =>
                {
                    // no placeholder caption, nor the referenced objects' refresh strip (status and
                    // Cancel), which their code never shows
                    string[] placeholders = { "Dialog caption", "Profile details", "Instruction caption" };
                    // Walks every nested control and lists the names of visible ones that show a
                    // placeholder text or are uxRefreshPanel, so a failure names each offender.
                    Assert.Empty(All(dialog).Where(c => c.Visible && (placeholders.Contains(c.Text) || c.Name == "uxRefreshPanel")).Select(c => c.Name));
                    shown++;
                    dialog.Close();
                };
                // Each handler is registered just before its own link click and takes the next
                // dialog of its type.
                Designer.WhenShown<WorkflowProfileManager>(check);
                ClickLink(pane.GetEditControl("ProfileCollection"), "uxManage");
                EditPanelControlBase options = pane.GetEditControl("BusinessProcessOptions");
                // The business-process box is ticked before its options link is clicked.
                Designer.Find<CheckBox>(options, "uxIsABusinessProcess").Checked = true;
                Designer.WhenShown<BusinessProcessOptionsDialog>(check);
                ClickLink(options, "uxShowOptions");
                // The Advanced category is needed to reach AttachedProperties; the pane is
                // switched back to General afterwards because the designer is shared with later
                // tests.
                pane.ActiveCategory = "Advanced";
                EditPanelControlBase objects = pane.GetEditControl("AttachedProperties");
                // A type is chosen before the Manage link is clicked.
                Designer.Find<ComboBox>(objects, "uxTypes").SelectedIndex = 0;
                Designer.WhenShown<GenericManagerDialog>(check);
                ClickLink(objects, "uxManage");
                pane.ActiveCategory = "General";
                Assert.Equal(3, shown);
            });
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            // Depth-first order: each child comes before its own descendants.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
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
                // The binding dialog opens from the uxEditBinding link of the EntryInformation
                // editor added by AddEntryStep.
                ClickLink(Pane(designer).GetEditControl("EntryInformation"), "uxEditBinding");
            });
        }

        [Fact]
        public void TheConnectionProfilePromptShowsEveryFieldAboveItsButtons()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                // The cast to WorkflowBase gives access to AddActivity and CreateActivity, used
                // after the handler is set.
                WorkflowBase workflow = (WorkflowBase)designer.CurrentDocument.Workflow;
                Designer.WhenShown<RequestConnectionProfileForm>(dialog =>
                {
                    Rectangle[] rows = new[] { "uxServer", "uxRepository", "uxUser", "uxPassword" }.Select(n => InForm(Designer.Find<TextBox>(dialog, n))).ToArray();
                    TextBox password = Designer.Find<TextBox>(dialog, "uxPassword");
                    TableLayoutPanel table = (TableLayoutPanel)password.Parent;
                    // The password's label is taken to be the control just before the box in the
                    // table's Controls order.
                    Rectangle passwordLabel = InForm(table.Controls[table.Controls.IndexOf(password) - 1]);
                    // Pairs each field with the next; every field must end at or above the top of
                    // the following one, so the four fields stack without overlap.
                    Assert.True(rows.Zip(rows.Skip(1), (a, b) => a.Bottom <= b.Top).All(ordered => ordered));
                    // the label stands beside its box
                    Assert.True(passwordLabel.Top < rows[3].Bottom && rows[3].Top < passwordLabel.Bottom, "label at " + passwordLabel + ", box at " + rows[3]);
                    Assert.True(rows[3].Bottom <= InForm(Designer.Find<CheckBox>(dialog, "uxDoNotShowAgain")).Top);
                    AssertShown(Designer.Find<Button>(dialog, "uxOK"), 20);
                    foreach (string name in new[] { "uxServer", "uxRepository", "uxUser", "uxPassword" })
                    {
                        // Server gets localhost and the other fields admin; the user name becomes
                        // the profile's name, which is checked after AddActivity returns.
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
                // WaitFor lets the window thread handle its messages until the control has a
                // handle and a height, which the size checks depend on.
                Designer.WaitFor(() => rules.IsHandleCreated && rules.Height > 0);
                AssertShown(Designer.Find<DataGridView>(rules, "uxRuleGrid"), 60);
                AssertShown(Designer.Find<LinkLabel>(rules, "uxAddRule"), 10);
                AssertShown(Designer.Find<StartingRulePreviewControl>(designer.RuleManager), 90);

                // the selected workflow's node is drawn: its text on the highlight (as when the tree
                // has the focus)
                RuleManagerTree tree = Designer.Find<RuleManagerTree>(designer.RuleManager);
                // With HideSelection off, the selected node stays highlighted without focus; it is
                // set back to true at the end for later tests.
                tree.HideSelection = false;
                // Refresh paints at once, so the screen holds the highlight before it is copied.
                tree.Refresh();
                // Screen coordinates are needed because CopyFromScreen reads what is actually on
                // screen.
                Rectangle node = tree.RectangleToScreen(tree.SelectedNode.Bounds);
                using (Bitmap shot = new Bitmap(node.Width, node.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot))
                    {
                        g.CopyFromScreen(node.Location, Point.Empty, node.Size);
                    }
                    // Samples one row of pixels through the node's middle; both the highlight
                    // background and the highlight text colour must occur in it.
                    int[] line = Enumerable.Range(0, shot.Width).Select(x => shot.GetPixel(x, node.Height / 2).ToArgb()).ToArray();
                    Assert.Contains(SystemColors.Highlight.ToArgb(), line);
                    Assert.Contains(SystemColors.HighlightText.ToArgb(), line);
                }
                tree.HideSelection = true;
            });
        }
    }
}
