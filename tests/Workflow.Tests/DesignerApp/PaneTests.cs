using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using Xunit;
using static Workflow.Tests.DesignerApp.DesignTests;

namespace Workflow.Tests.DesignerApp
{
    /// <summary>
    /// The find and minimap panes.
    /// </summary>
    [Collection("Designer")]
    public class PaneTests
    {
        /// <summary>
        /// Clicks Find Next and reads the match from the canvas's selection focus, so each call
        /// checks what the canvas shows rather than what the pane reports.
        /// </summary>
        private static IActivityProxyEx FindNext(FindActivitiesPane pane)
        {
            Designer.Find<Button>(pane, "uxFindNext").PerformClick();
            return DUIManagerBase.Instance.SelectedWorkflowUIControl.WorkflowUI.SelectionManager.SelectionFocus.Activity;
        }

        [Fact]
        public void FindSelectsEachMatchOnTheCanvasInTurn()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                // Two names hold "invoice" in lower case and are searched for in upper case, so a
                // match ignores case; "Archive" sits between them and must be skipped.
                IActivityProxyEx review = AddFromToolbox(designer, "Sequence");
                review.DisplayName = "Review invoice";
                AddFromToolbox(designer, "Sequence").DisplayName = "Archive";
                IActivityProxyEx approve = AddFromToolbox(designer, "Sequence");
                approve.DisplayName = "Approve invoice";
                // The search starts from the selection, so with the root selected the first match
                // going down is "Review invoice".
                Select(designer, designer.CurrentDocument.Workflow.RootActivity);

                Command("Edit.Find");
                FindActivitiesPane pane = (FindActivitiesPane)designer.FindReplace;
                // Edit.Find brings the pane to the front.
                Assert.True(designer.Form.IsActive(pane));
                Designer.Find<TextBox>(pane, "uxName").Text = "INVOICE";
                // The combo's index is the FindScope value, so the items must stay in the enum's
                // order.
                Designer.Find<ComboBox>(pane, "uxScope").SelectedIndex = (int)Obnevio.Workflow.ComponentModel.Find.FindScope.CurrentWorkflow;
                Assert.Same(review, FindNext(pane));
                Assert.Same(approve, FindNext(pane));
                // After the last match the search wraps to the first.
                Assert.Same(review, FindNext(pane));
                // The result names the match and the workflow it was found in.
                Assert.Equal("Found \"Review invoice\" in Workflow.", Designer.Find<Label>(pane, "uxResult").Text);
                Designer.Find<CheckBox>(pane, "uxSearchUp").Checked = true;
                // Going up from "Review invoice" wraps round to the last match.
                Assert.Same(approve, FindNext(pane));
            });
        }

        [Fact]
        public void FindGoesThroughTheOpenWorkflowsByTheCheckedCriteria()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                IWorkflowUIDocument first = designer.CurrentDocument;
                IActivityProxyEx parallel = AddFromToolbox(designer, "Parallel");
                Command("File.New");
                IWorkflowUIDocument second = designer.CurrentDocument;
                IActivityProxyEx unnamed = AddFromToolbox(designer, "Sequence");
                // The name is emptied through its property descriptor, and the empty name gives
                // the activity the validation error the search looks for.
                TypeDescriptor.GetProperties(unnamed)["DisplayName"].SetValue(unnamed, string.Empty);
                // The first workflow is brought back to the front and its root selected, so the
                // match has to come from the next open workflow.
                designer.Form.Activate(first);
                Select(designer, first.Workflow.RootActivity);

                Command("Edit.Find");
                FindActivitiesPane pane = (FindActivitiesPane)designer.FindReplace;
                Designer.Find<ComboBox>(pane, "uxScope").SelectedIndex = (int)Obnevio.Workflow.ComponentModel.Find.FindScope.OpenWorkflows;
                Designer.Find<CheckBox>(pane, "uxSearchUp").Checked = false;
                Designer.Find<CheckBox>(pane, "uxFindByName").Checked = false;
                Designer.Find<CheckBox>(pane, "uxFindByErrors").Checked = true;
                // the activity with errors, in the next open workflow, whose document comes to the front
                Assert.Same(unnamed, FindNext(pane));
                Assert.Same(second, designer.CurrentDocument);

                // every checked criterion must match: no activity both has errors and that name
                Designer.Find<CheckBox>(pane, "uxFindByName").Checked = true;
                Designer.Find<TextBox>(pane, "uxName").Text = parallel.DisplayName;
                // With conjunctive matching, both name and errors must hold for the same activity.
                Designer.Find<CheckBox>(pane, "uxConjunctive").Checked = true;
                Designer.Find<Button>(pane, "uxFindNext").PerformClick();
                Assert.Equal("No activity matches.", Designer.Find<Label>(pane, "uxResult").Text);
                // Put back so these criteria do not carry into later finds in the same designer.
                Designer.Find<CheckBox>(pane, "uxConjunctive").Checked = false;
                Designer.Find<CheckBox>(pane, "uxFindByErrors").Checked = false;
            });
        }

        [Fact]
        public void TheMinimapFollowsTheCurrentWorkflow()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                // Each new document becomes the minimap's target.
                Assert.Same(designer.CurrentDocument.WorkflowUIControl, designer.MinimapContainer.Minimap.Target);
                Command("File.New");
                Assert.Same(designer.CurrentDocument.WorkflowUIControl, designer.MinimapContainer.Minimap.Target);
                Assert.Equal("Minimap", designer.MinimapContainer.Title);
            });
        }
    }
}
