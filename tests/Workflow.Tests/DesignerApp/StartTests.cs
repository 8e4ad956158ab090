using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using Xunit;

namespace Workflow.Tests.DesignerApp
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so the designer tests take turns with
    /// the one window and the screen.
    /// </summary>
    [Collection("Designer")]
    public class StartTests
    {
        [Fact]
        public void TheWindowComesUpWithTheCanvasDrawn()
        {
            Designer.Run(designer =>
            {
                Assert.True(designer.Form.Visible);
                Assert.True(designer.IsDesignerOnline);
                Assert.Equal("localhost", designer.Connection.ServerName);
                IWorkflowUIDocument document = designer.WorkflowDocuments.First();
                designer.Form.Activate(document);
                SequentialWorkflowCanvasUI canvas = Assert.IsType<SequentialWorkflowCanvasUI>(document.WorkflowUI);
                Control control = (Control)document.WorkflowUIControl;
                Assert.Same(document.WorkflowUIControl, designer.SelectedWorkflowUIControl);
                // the canvas fills the pane inside its border (to an even width)
                int paneWidth = document.WorkflowUIControl.MinimumCanvasSize.Width;
                // The canvas may be one pixel narrower than the pane when it is rounded to an even
                // width, so either width passes.
                Assert.InRange(canvas.Width, paneWidth - 1, paneWidth);
                Assert.Equal(document.WorkflowUIControl.MinimumCanvasSize.Height, canvas.Height);
                Assert.Equal(new[] { "Parallel", "Sequence" }, Designer.Find<TreeView>((Control)designer.ToolboxContainer).Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                // on screen: the white canvas with the workflow's name and its connecting line
                Designer.WaitFor(() => false == control.IsDisposed && control.IsHandleCreated);
                // Paint now, before the screen is copied; otherwise the capture can catch an area
                // that has not been drawn yet.
                control.Refresh();
                Rectangle bounds = control.RectangleToScreen(new Rectangle(canvas.Left, canvas.Top, canvas.Width, canvas.Height));
                using (Bitmap shot = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot))
                    {
                        // This copies what is really on screen, so the window must be visible and
                        // not covered while it runs.
                        g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                    }
                    // Five pixels in from the bottom-left corner lies below the drawing, where
                    // only the window background shows.
                    Assert.Equal(SystemColors.Window.ToArgb(), shot.GetPixel(5, bounds.Height - 5).ToArgb());
                    int dark = 0;
                    for (int x = 0; x < shot.Width; x++)
                    {
                        // The top 60 rows hold the workflow's name and the start of its line; more
                        // than 20 dark pixels there means something was drawn.
                        for (int y = 0; y < 60; y++)
                        {
                            dark += shot.GetPixel(x, y).GetBrightness() < 0.5f ? 1 : 0;
                        }
                    }
                    Assert.True(dark > 20);
                }
            });
        }
    }
}
