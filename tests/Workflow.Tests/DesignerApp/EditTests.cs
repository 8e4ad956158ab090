using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.UI.Parameters;
using Xunit;
using static Workflow.Tests.DesignerApp.DesignTests;

namespace Workflow.Tests.DesignerApp
{
    [Collection("Designer")]
    public class EditTests
    {
        [Fact]
        public void ThePropertiesPaneRenamesTheActivityAndTheParametersDialogAddsAToken()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                IActivityProxyEx sequence = AddFromToolbox(designer, "Sequence");
                PropertiesPane pane = (PropertiesPane)designer.PropertiesViewer;
                // Adding from the toolbox selects the activity, and the pane shows the selection.
                Assert.Same(sequence, pane.SelectedActivity);

                // the grid sets the name the user typed; it is undone like any change
                PropertyDescriptor name = TypeDescriptor.GetProperties(pane.SelectedActivity)["DisplayName"];
                // Going through the TypeDescriptor, as the grid does, records an undo step;
                // SafeName follows DisplayName.
                name.SetValue(pane.SelectedActivity, "Approve");
                Assert.Equal("Approve", sequence.DisplayName);
                Assert.Equal("Approve", sequence.SafeName);
                Command("Edit.Undo");
                Assert.Equal("Sequence", sequence.DisplayName);
                Command("Edit.Redo");
                Assert.Equal("Approve", sequence.DisplayName);

                // a workflow parameter is a token the activities can use
                Designer.WhenShown<ParametersDialog>(dialog =>
                {
                    Designer.Find<Button>(dialog, "uxAddInput").PerformClick();
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                Command("Workflow.Parameters");
                // NewInput is the name the Add button gives to the first input.
                IWorkflowParameter parameter = ((ParameterCollection)designer.CurrentDocument.Workflow.RootActivity.GetProperty("Parameters")).Single();
                Assert.Equal("NewInput", parameter.TokenName);
                // Activities get the parameter as a token through the token service.
                TokenCollection tokens = sequence.GetTokenService().RetrieveTokenDataFromContextActivity(sequence);
                Assert.Contains(tokens.GetAllTokens(typeof(object)), t => t.Name == "NewInput");
                Command("Edit.Undo");
                Assert.Empty((ParameterCollection)designer.CurrentDocument.Workflow.RootActivity.GetProperty("Parameters"));
            });
        }

        [Fact]
        public void TheCanvasMenuClosesForTheDialogOfItsItemAndTheCanvasHasTheKeysAgainAfterADialog()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                WorkflowUIControl canvas = (WorkflowUIControl)designer.CurrentDocument.WorkflowUIControl;
                // The canvas must hold focus first, so the checks below show that focus comes
                // back.
                canvas.Focus();
                Assert.True(canvas.Focused);

                // View Properties, as a click on it raises it, then Cancel
                bool menuShown = true;
                // Visibility is read when the dialog shows: the menu must already be closed then,
                // not only afterwards.
                Designer.WhenShown<WorkflowMetadataProperties>(dialog =>
                {
                    menuShown = canvas.ContextMenu.Visible;
                    dialog.Close();
                });
                canvas.ShowContextMenu(new Point(5, 5), (IActivityUI)canvas.WorkflowUI);
                // OnItemClicked is protected and is invoked by reflection as a real click would
                // raise it.
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(canvas.ContextMenu, new object[] { new ToolStripItemClickedEventArgs(canvas.ContextMenu.Items["uxProperties"]) });
                Assert.False(menuShown);
                Assert.False(canvas.ContextMenu.Visible);

                // the keys (Ctrl+S, Ctrl+F) go to the canvas again once a dialog, or the file
                // dialog of Save, is closed
                Designer.WhenShown<ParametersDialog>(dialog => Designer.Find<Button>(dialog, "uxCancel").PerformClick());
                Command("Workflow.Parameters");
                Assert.True(canvas.Focused);
                // The file dialog is found by its title; a new workflow has no path, so Save asks
                // for one.
                Designer.WhenShown<Form>(dialog => dialog.Close(), "Save As");
                Command("File.Save");
                Assert.True(canvas.Focused);
            });
        }
    }
}
