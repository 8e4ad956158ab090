using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.UI.Search;
using Xunit;
using static Workflow.Tests.DesignerApp.DesignTests;
using static Workflow.Tests.DesignerApp.StartingRuleTests;

namespace Workflow.Tests.DesignerApp
{
    /// <summary>
    /// The search of the instances the workflow server stand-in's seed recorded.
    /// </summary>
    [Collection("Designer")]
    public class InstanceSearchTests
    {
        /// <summary>
        /// The designer's search manager is cast, so every helper here throws InvalidCastException
        /// if it is not the instance search.
        /// </summary>
        private static InstanceSearch Search(DUIManager designer)
        {
            return (InstanceSearch)designer.SearchManager;
        }

        /// <summary>
        /// Rows come back in the list's order, each row's Tag holding the run it shows.
        /// </summary>
        private static WorkflowInstance[] Results(DUIManager designer)
        {
            return Designer.Find<ListView>(Search(designer), "uxResults").Items.Cast<ListViewItem>().Select(i => (WorkflowInstance)i.Tag).ToArray();
        }

        private static string[] Found(DUIManager designer)
        {
            // Each row reads as path and the fourth column's status, for example
            // "\Invoices\INV-1003 Running", so the assertions check the order of the rows as well
            // as their content.
            return Designer.Find<ListView>(Search(designer), "uxResults").Items.Cast<ListViewItem>()
                .Select(i => ((WorkflowInstance)i.Tag).StartingEntry.FullPath + " " + i.SubItems[3].Text).ToArray();
        }

        /// <summary>
        /// Opens the found instance (double-click or Enter on its row).
        /// </summary>
        private static InstanceDetails Open(DUIManager designer, string entry)
        {
            // When two runs share the entry path, the first row with that path is the one opened.
            ListView results = Designer.Find<ListView>(Search(designer), "uxResults");
            results.Items.Cast<ListViewItem>().First(i => ((WorkflowInstance)i.Tag).StartingEntry.FullPath == entry).Selected = true;
            // OnItemActivate is protected, so it is invoked by reflection to raise ItemActivate as
            // a double-click or Enter would.
            typeof(ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(results, new object[] { EventArgs.Empty });
            // The cast fails unless activating the row made the details the selected document.
            return (InstanceDetails)designer.Form.SelectedDocument;
        }

        [Fact]
        public void TheSearchFindsTheRecordedInstancesAndOpensTheDetailsOfOne()
        {
            Designer.Run(designer =>
            {
                // The four fields are emptied so that nothing typed into them before this point
                // narrows the search.
                Command("Tools.SearchInstances");
                foreach (string field in new[] { "uxWorkflow", "uxInitiator", "uxEntryPath", "uxEntryName" })
                {
                    Designer.Find<Control>(Search(designer), field).Text = string.Empty;
                }
                Designer.Find<Button>(Search(designer), "uxSearch").PerformClick();
                // INV-1001 is listed twice because two runs started on that entry, a parent and
                // its child; the second test opens both.
                Assert.Equal(new[] { @"\Invoices\INV-1003 Running", @"\Invoices\INV-1002 Terminated", @"\Invoices\INV-1001 Completed", @"\Invoices\INV-1001 Completed" }, Found(designer));

                InstanceDetails details = Open(designer, @"\Invoices\INV-1002");
                Assert.Equal("Terminated", details.Details.Status.ToString());
                TabControl tabs = Designer.Find<TabControl>(details, "uxTabContainer");
                // no tasks tab: the instance stopped before the server's task clean-up time
                Assert.Equal(new[] { "Workflow", "Details", "Entries", "Activities", "Message", "Condition", "Token", "Parameters" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                // The first tab holds the canvas of the workflow the run used, and it is
                // read-only.
                WorkflowUIControl canvas = Designer.Find<WorkflowUIControl>(tabs.TabPages[0]);
                Assert.True(canvas.ReadOnly);
                // The names are sorted so the assertion does not depend on the order
                // GetAllActivities returns.
                Assert.Equal(new[] { "Approve", "Finance", "Invoice Approval", "Manager", "Review" }, canvas.WorkflowUI.GetAllActivities().Select(a => a.Activity.DisplayName).OrderBy(n => n));
                Assert.False(Designer.Find<Label>(tabs.TabPages[0], "uxWorkflowLoadFailed").Visible);
                // The message grid lists the run's two messages.
                Assert.Equal(2, Designer.Find<DataGridView>(Designer.Find<ErrorGridControl>(details), "uxGrid").RowCount);
                DataGridView tokens = Designer.Find<DataGridView>(Designer.Find<TokenGridControl>(tabs.TabPages[6]), "uxGrid");
                Assert.Equal(new[] { "Amount 8400", "Vendor Northwind" }, tokens.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value).OrderBy(t => t));
                // the filter keeps the tokens whose name or value holds what is typed
                foreach (string[] typedAndFound in new[] { new[] { "Vend", "Vendor" }, new[] { "840", "Amount" } })
                {
                    Designer.Find<SearchTextBox>(tabs.TabPages[6], "uxFilter").Text = typedAndFound[0];
                    // The grid is polled rather than checked at once after the text is set; "840"
                    // keeps only the Amount row because its value 8400 contains it.
                    Designer.WaitFor(() => tokens.RowCount == 1 && typedAndFound[1].Equals(tokens.Rows[0].Cells[0].Value));
                }
                // cleared, as the details stay open for the next test
                Designer.Find<SearchTextBox>(tabs.TabPages[6], "uxFilter").Text = string.Empty;
                // Both tokens are back once the filter is empty.
                Designer.WaitFor(() => tokens.RowCount == 2);
            });
        }

        [Fact]
        public void TheFilterArchiveStatusAndTheLinksOfTheDetailsChooseWhatIsFound()
        {
            Designer.Run(designer =>
            {
                // The user is matched regardless of case: the lower-case name in the saved-search
                // test finds the same single run.
                Search(designer).RunSearch(new SearchFilterOptions { WorkflowUser = "JDOE" });
                Assert.Equal(new[] { @"\Invoices\INV-1002 Terminated" }, Found(designer));
                Search(designer).RunSearch(new SearchFilterOptions { WorkflowName = "Notify Vendor" });
                Assert.Equal(new[] { @"\Invoices\INV-1001 Completed" }, Found(designer));
                // RunSearch also fills the form's fields, so the later Search clicks keep this
                // workflow filter until the box is emptied.
                Assert.Equal("Notify Vendor", Designer.Find<ComboBox>(Search(designer), "uxWorkflow").Text);

                // the archive status the settings keep
                WFSettings.Current.SearchArchiveStatus = SearchFilterOptions.ArchiveStatus.Archived;
                // The archive setting is global, so it is reset to Active in finally even when an
                // assertion fails.
                try
                {
                    Designer.Find<Button>(Search(designer), "uxSearch").PerformClick();
                    // No archived run belongs to this workflow.
                    Assert.Equal(new string[0], Found(designer));
                    Designer.Find<ComboBox>(Search(designer), "uxWorkflow").Text = string.Empty;
                    Designer.Find<Button>(Search(designer), "uxSearch").PerformClick();
                    // With the workflow box empty, the archived INV-0990 is the only run found.
                    Assert.Equal(new[] { @"\Invoices\INV-0990 Completed" }, Found(designer));
                }
                finally
                {
                    WFSettings.Current.SearchArchiveStatus = SearchFilterOptions.ArchiveStatus.Active;
                }

                // the child's starting entry finds both runs on it; its parent opens in a document
                // of its own, the one already open when opened again
                Designer.Find<Button>(Search(designer), "uxSearch").PerformClick();
                // After this search, of the two INV-1001 rows the last is the parent run; Open
                // takes the first, which is the child.
                WorkflowInstance parent = Results(designer).Last();
                InstanceDetails child = Open(designer, parent.StartingEntry.FullPath);
                Assert.Equal("Notify Vendor", child.Details.WorkflowName);
                // The starting-entry link searches by that entry and lists both runs on it.
                ClickLink(Designer.Find<Details>(child, "uxStartingEntryDetails"), "uxDescriptionLabel");
                Assert.Equal(new[] { @"\Invoices\INV-1001 Completed", @"\Invoices\INV-1001 Completed" }, Found(designer));
                ClickLink(Designer.Find<Details>(child, "uxParentWorkflowDetails"), "uxDescriptionLabel");
                InstanceDetails opened = (InstanceDetails)designer.Form.SelectedDocument;
                Assert.Equal(parent.InstanceId, opened.Details.InstanceId);
                // Opening a run whose details are already open adds no document. It only switches
                // that document to the tab asked for.
                int documents = designer.Items.Count;
                Search(designer).OpenDetails(parent, null, SearchInstanceView.Tokens);
                Assert.Equal(documents, designer.Items.Count);
                Assert.Equal("Token", Designer.Find<TabControl>(opened, "uxTabContainer").SelectedTab.Text);
            });
        }

        [Fact]
        public void ASearchSavedUnderANameIsTheUsersAndRunsAgainWhenChosen()
        {
            Designer.Run(designer =>
            {
                // The name is unique because saved searches persist under the Windows user, and
                // Single below would throw on a duplicate.
                string name = "Runs of " + Guid.NewGuid().ToString("N");
                Search(designer).RunSearch(new SearchFilterOptions { WorkflowUser = "jdoe" });
                ComboBox saved = Designer.Find<ComboBox>(Search(designer), "uxSavedSearches");
                saved.Text = name;
                // the saved searches are read off the window's thread when the search is shown
                Designer.WaitFor(delegate
                {
                    // The save is repeated inside the wait until the list shows the name.
                    Designer.Find<Button>(Search(designer), "uxSaveSearch").PerformClick();
                    return saved.Items.Cast<object>().Any(i => i.ToString() == name);
                });
                // Reading the store back shows that the filter was saved for this user with its
                // options.
                SearchFilter filter = SavedSearches().Single(f => f.Name == name);
                Assert.Equal("jdoe", filter.Options.WorkflowUser);

                // A search for everything runs first, so the single result below can only come
                // from the saved search.
                Search(designer).RunSearch(new SearchFilterOptions());
                saved.SelectedIndex = saved.FindStringExact(name);
                // SelectionChangeCommitted is not raised when SelectedIndex is set in code, so the
                // protected method is invoked directly.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(saved, new object[] { EventArgs.Empty });
                Assert.Equal(new[] { @"\Invoices\INV-1002 Terminated" }, Found(designer));
            });
        }

        [Fact]
        public void TheTokensOfTheActivitiesLeftSelectedAreShown()
        {
            Designer.Run(designer =>
            {
                Search(designer).RunSearch(new SearchFilterOptions { WorkflowName = "Invoice Approval" });
                InstanceDetails details = Open(designer, @"\Invoices\INV-1001");
                TabControl tabs = Designer.Find<TabControl>(details, "uxTabContainer");
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Token");
                ListBox activities = Designer.Find<ListBox>(tabs.SelectedTab, "uxActivityListBox");
                DataGridView tokens = Designer.Find<DataGridView>(tabs.SelectedTab, "uxGrid");
                // Activities are listed as "Name - …"; a missing name gives -1, and SetSelected
                // throws on -1.
                Func<string, int> item = name => activities.Items.Cast<object>().ToList().FindIndex(i => i.ToString().StartsWith(name + " - "));
                // Review, then Manager with it, then Review alone again
                activities.ClearSelected();
                activities.SetSelected(item("Review"), true);
                activities.SetSelected(item("Manager"), true);
                // Review and Manager selected together show three token rows.
                Assert.Equal(3, tokens.RowCount);
                activities.SetSelected(item("Manager"), false);
                // With Manager deselected, only Review's two tokens remain, including the amount
                // 1200.
                Assert.Equal(new[] { "Amount 1200", "Vendor Acme Supplies" }, tokens.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value).OrderBy(t => t));
            });
        }

        private static System.Collections.Generic.IEnumerable<SearchFilter> SavedSearches()
        {
            // The saved searches stored for the current Windows user.
            return Obnevio.Workflow.Actions.UtilityActions.RetrieveUserSearchFilters(Environment.UserName, false);
        }
    }
}
