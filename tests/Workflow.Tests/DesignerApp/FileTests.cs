using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow;
using Obnevio.Workflow.Actions;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Parser;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;
using Xunit;
using static Workflow.Tests.DesignerApp.DesignTests;
using static Workflow.Tests.DesignerApp.PropertiesPaneTests;

namespace Workflow.Tests.DesignerApp
{
    [Collection("Designer")]
    public class FileTests
    {
        [Fact]
        public void ValidationListsTheErrorsOfTheWorkflow()
        {
            // Both are filled inside Run and checked only once it has returned.
            List<string> rows = new List<string>();
            string nameError = null;
            Designer.Run(designer =>
            {
                Command("File.New");
                IActivityProxyEx sequence = AddFromToolbox(designer, "Sequence");
                // An empty name, set as the grid sets it, leaves exactly one validation error.
                TypeDescriptor.GetProperties(sequence)["DisplayName"].SetValue(sequence, string.Empty);
                Assert.False(sequence.IsValid);
                nameError = sequence.ValidationErrors.Single().ErrorText;
                // the user closes the list once validation has finished
                Designer.WhenShown<ValidationForm>(form =>
                {
                    // Reading before the result label shows could see an incomplete grid.
                    Designer.WaitFor(() => Designer.Find<Label>(form, "uxResultLabel").Visible);
                    DataGridView errors = Designer.Find<DataGridView>(form);
                    rows.AddRange(errors.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value + ": " + r.Cells[2].Value));
                    form.Close();
                });
                Command("Workflow.Validate");
            });
            // The first cell read is empty for this error, so the row is ": " followed by the
            // message.
            Assert.Equal(new[] { ": " + nameError }, rows);
        }

        [Fact]
        public void AWorkflowSavedToAFileOpensAgain()
        {
            // A random temp name keeps runs from clashing; the file is removed in finally.
            string path = Path.Combine(Path.GetTempPath(), "designer-" + Path.GetRandomFileName() + ".wfx");
            try
            {
                Designer.Run(designer =>
                {
                    Command("File.New");
                    IActivityProxyEx parallel = AddFromToolbox(designer, "Parallel");
                    IActivityProxyEx sequence = AddFromToolbox(designer, "Sequence");
                    sequence.DisplayName = "Approve";
                    IWorkflowUIDocument saved = designer.CurrentDocument;
                    // Saving sets the document's path and puts it first in the recent files.
                    designer.SaveWorkflow(saved, path);
                    Assert.Equal(path, saved.FilePath);
                    Assert.Equal(path, designer.RecentFiles[0]);

                    // Opening gives a new document even though the saved one is still open, and it
                    // becomes current.
                    IWorkflowUIDocument opened = designer.OpenWorkflow(path);
                    Assert.NotSame(saved, opened);
                    Assert.Same(opened, designer.CurrentDocument);
                    IList<IActivityProxyEx> children = opened.Workflow.RootActivity.Children;
                    Assert.Equal(new[] { parallel.DisplayName, "Approve" }, children.Select(a => a.DisplayName));
                    // Keys survive the round trip, not only the names.
                    Assert.Equal(new[] { parallel.Key, sequence.Key }, children.Select(a => a.Key));
                    // A new parallel starts with two branches.
                    Assert.Equal(2, ((ICompositeActivityProxyEx)children[0]).Children.Count);
                    Assert.IsType<SequentialWorkflowCanvasUI>(opened.WorkflowUI);
                    Assert.False(opened.Modified);
                });
                // the runtime reads the same file
                Assert.Equal("SequentialWorkflowActivityProxy", WfxParser.CreateFromFile(path).WorkflowElement.Name);
            }
            finally
            {
                // File.Delete does not throw when the file was never written.
                File.Delete(path);
            }
        }

        [Fact]
        public void AWorkflowMarkedReadOnlyOpensReadOnly()
        {
            string path = Path.Combine(Path.GetTempPath(), "designer-" + Path.GetRandomFileName() + ".wfx");
            try
            {
                Designer.Run(designer =>
                {
                    Command("File.New");
                    AddFromToolbox(designer, "Sequence");
                    // the workflow's properties mark it read-only, and it is saved so
                    ((SequentialWorkflowActivityProxy)designer.CurrentDocument.Workflow.RootActivity).ReadOnly = true;
                    designer.SaveWorkflow(designer.CurrentDocument, path);

                    IWorkflowUIDocument opened = designer.OpenWorkflow(path);
                    Assert.True(opened.WorkflowUI.ReadOnly);
                    // the properties pane doesn't let the name of its activity be changed
                    Select(designer, opened.Workflow.RootActivity.Children[0]);
                    // In a read-only workflow the pane's name editor is read-only.
                    Assert.True(Pane(designer).GetEditControl("DisplayName").ReadOnly);
                });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void APublishedWorkflowIsListedFoundAndOpened()
        {
            // A random suffix keeps the name unique on the server, where it is looked up and
            // versioned by name.
            string name = "Invoice " + Path.GetRandomFileName();
            Designer.Run(designer =>
            {
                Command("File.New");
                designer.CurrentDocument.Workflow.RootActivity.DisplayName = name;
                AddFromToolbox(designer, "Sequence");
                Command("File.Publish");
                PublishedWorkflow published = designer.Connection.Database.GetPublishedWorkflow(name);
                Assert.NotNull(published);
                // The first publish is version 1; publishing again under the same name gives 2.
                Assert.Equal(1, published.Version);
                Assert.True(designer.CurrentDocument.HasBeenPublished);

                // listed in the rule manager
                RuleManagerTree tree = Designer.Find<RuleManagerTree>(designer.RuleManager);
                // Special category nodes are named "Category" plus the category's numeric value.
                TreeNode all = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Name == "Category" + (int)WorkflowCategory.SpecialCategory.AllWorkflows);
                all.Expand();
                Assert.Contains(all.Nodes.Cast<TreeNode>(), n => n.Text == name);

                // found by a search of the definitions
                new SearchWorkflowDefinitionsAction(name).Invoke();
                TreeNode results = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Name == "Category" + (int)WorkflowCategory.SpecialCategory.SearchResults);
                results.Expand();
                // Because the name is unique, the search finds exactly this workflow.
                Assert.Equal(new[] { name }, results.Nodes.Cast<TreeNode>().Select(n => n.Text));

                // opened from the server, and published again as its next version
                int documents = designer.WorkflowDocuments.Count;
                new OpenWorkflowAction(published).Invoke();
                // Opening from the server adds a document instead of reusing the open one.
                Assert.Equal(documents + 1, designer.WorkflowDocuments.Count);
                Assert.Equal(name, designer.CurrentDocument.Name);
                Command("File.Publish");
                Assert.Equal(2, designer.Connection.Database.GetPublishedWorkflow(name).Version);
            });
        }

        [Fact]
        public void TheCanvasIsExportedAsAnImage()
        {
            string path = Path.Combine(Path.GetTempPath(), "designer-" + Path.GetRandomFileName() + ".png");
            try
            {
                Designer.Run(designer =>
                {
                    Command("File.New");
                    AddFromToolbox(designer, "Parallel");
                    // the user names the file in the save dialog
                    Designer.WhenShown<Form>(dialog =>
                    {
                        // The file name box is found by its default text ending in .png, and Save
                        // by its button text.
                        Designer.Find<ComboBox>(dialog, null, c => c.Text.EndsWith(".png")).Text = path;
                        Designer.Find<Button>(dialog, null, b => b.Text == "Save").PerformClick();
                    }, "Export as Image");
                    Command("File.ExportImage");
                });
                // the workflow, its parallel and the two branches are drawn on white
                using (Bitmap image = new Bitmap(path))
                {
                    Assert.True(image.Width > 200 && image.Height > 100);
                    int dark = 0;
                    for (int x = 0; x < image.Width; x++)
                    {
                        for (int y = 0; y < image.Height; y++)
                        {
                            // Pixels with brightness under 0.5 count as dark; more than 100 of
                            // them show that shapes were drawn on the white background.
                            dark += image.GetPixel(x, y).GetBrightness() < 0.5f ? 1 : 0;
                        }
                    }
                    Assert.True(dark > 100);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
