using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using Xunit;

namespace Workflow.Tests.DesignerApp
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel; these share the designer and the static
    /// command manager.
    /// </summary>
    [Collection("Designer")]
    public class DesignTests
    {
        /// <summary>
        /// Activates the toolbox item (Enter on its node), as the user adds an activity.
        /// </summary>
        internal static IActivityProxyEx AddFromToolbox(DUIManager designer, string item)
        {
            ICanvasUI canvas = (ICanvasUI)designer.CurrentDocument.WorkflowUI;
            // Selecting the root each time makes every added activity a child of the root, in
            // order.
            canvas.SelectionManager.SelectActivity(canvas.RootActivityUI, true);
            TreeView tree = Designer.Find<TreeView>((Control)designer.ToolboxContainer);
            // Toolbox items sit one level below category nodes; First throws if no item has this
            // text.
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()).First(n => n.Text == item);
            // OnKeyDown is protected, so it is invoked by reflection, just as the Enter key would
            // be.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { new KeyEventArgs(Keys.Enter) });
            // The activity just added becomes the selection focus.
            return canvas.SelectionManager.SelectionFocus.Activity;
        }

        internal static void Select(DUIManager designer, IActivityProxyEx activity)
        {
            ICanvasUI canvas = (ICanvasUI)designer.CurrentDocument.WorkflowUI;
            canvas.SelectionManager.SelectActivity(canvas.GetActivityUI(activity), true);
        }

        internal static void Command(string id)
        {
            BaseProject.CommandManager[id].Execute();
        }

        [Fact]
        public void ActivitiesFromTheToolboxAreMovedUndoneRedoneAndCopied()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                IWorkflow workflow = designer.CurrentDocument.Workflow;
                Assert.IsType<LfSequentialWorkflowProxy>(workflow.RootActivity);
                Assert.Empty(workflow.RootActivity.Children);

                IActivityProxyEx sequence = AddFromToolbox(designer, "Sequence");
                IActivityProxyEx parallel = AddFromToolbox(designer, "Parallel");
                Assert.Equal(new[] { sequence, parallel }, workflow.RootActivity.Children);
                // Children[0] of the parallel is its first branch.
                ICompositeActivityProxyEx branch = (ICompositeActivityProxyEx)((ICompositeActivityProxyEx)parallel).Children[0];

                // move: cut the sequence and paste it into the parallel's first branch
                Select(designer, sequence);
                Command("Edit.Cut");
                Select(designer, branch);
                Command("Edit.Paste");
                Assert.Same(branch, sequence.Parent);
                // Cut and paste is a move: the same object, now with a new parent.
                Assert.Equal(new[] { parallel }, workflow.RootActivity.Children);
                Assert.True(designer.CurrentDocument.Modified);

                // One Undo reverses the whole move, cut included.
                Command("Edit.Undo");
                Assert.Equal(new[] { sequence, parallel }, workflow.RootActivity.Children);
                Command("Edit.Redo");
                Assert.Same(branch, sequence.Parent);

                // copy the parallel and paste the copy at the end of the workflow
                Select(designer, parallel);
                Command("Edit.Copy");
                Select(designer, workflow.RootActivity);
                Command("Edit.Paste");
                Assert.Equal(2, workflow.RootActivity.Children.Count);
                IActivityProxyEx copy = workflow.RootActivity.Children[1];
                Assert.NotSame(parallel, copy);
                Assert.IsType<ParallelActivityProxy>(copy);
                // The copy is a new object with a new name, and it carries its content: the moved
                // sequence in its first branch.
                Assert.NotEqual(parallel.DisplayName, copy.DisplayName);
                Assert.Single(((ICompositeActivityProxyEx)((ICompositeActivityProxyEx)copy).Children[0]).Children);

                // the canvas lays the copy out below the original
                ICanvasUI canvas = (ICanvasUI)designer.CurrentDocument.WorkflowUI;
                // The copy must start below the original's bottom edge, not overlap it.
                Assert.True(canvas.GetActivityUI(copy).Top > canvas.GetActivityUI(parallel).Top + canvas.GetActivityUI(parallel).Height);
            });
        }
    }
}
