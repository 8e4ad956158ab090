namespace Obnevio.Workflow.UI.Canvas.Printing
{
    using Obnevio.UI;
    using Obnevio.Workflow.ComponentModel;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.IO;
    using System.Windows.Forms;

    using DrawingRectangle = System.Drawing.Rectangle;

    /// <summary>
    /// Supports exporting canvases to bitmap formats.
    /// </summary>
    public class CanvasImageExporter : IDisposable
    {
        #region Private Members

        /// <summary>
        /// The offscreen canvas and the bitmap use the same resolution, so the image's pixel size
        /// matches the canvas layout.
        /// </summary>
        private const float DPI = 100;
        private ICanvasUI canvas;
        private AbstractUIForm form;
        
        #endregion
        #region Initialization

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        public CanvasImageExporter(IWorkflowUIControl workflow, AbstractUIForm form)
        {
            this.canvas = workflow.WorkflowUI as ICanvasUI;
            this.form = form;
        }

        #endregion
        #region Dispose

        /// <summary>
        /// Releases resources used by this class.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        /// <summary>
        /// Handles saving the bitmap.
        /// </summary>
        public void Save()
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                // The suggested file name is the root activity's display name with a .png
                // extension.
                dlg.FileName = string.Format("{0}.png", this.canvas.Workflow.RootActivity.DisplayName);
                dlg.Filter = CommonWorkflowSR.Files.JoinFileFilters(
                    CommonWorkflowSR.Files.PNGFileFilter,
                    CommonWorkflowSR.Files.JPGFileFilter,
                    CommonWorkflowSR.Files.BMPFileFilter);
                dlg.Title = Obnevio.Workflow.Resources.ExportAsImage;
                dlg.AddExtension = true;
                dlg.CheckPathExists = true;
                dlg.DefaultExt = ".png";
                if (dlg.ShowDialog(this.form) == DialogResult.OK)
                {
                    string ext = Path.GetExtension(dlg.FileName);
                    // The comparison is case-sensitive, so an extension such as ".PNG" goes to the
                    // default branch.
                    switch (ext)
                    {
                        case ".png":
                            this.ExportImage(dlg.FileName, ImageFormat.Png);
                            break;
                        case ".jpg":
                            this.ExportImage(dlg.FileName, ImageFormat.Jpeg);
                            break;
                        case ".bmp":
                            this.ExportImage(dlg.FileName, ImageFormat.Bmp);
                            break;
                        default:
                            // Try default handling.
                            this.ExportImage(dlg.FileName);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles exporting the current canvas to an image of the specified format. This method gracefully handles
        /// errors by showing a warning to the user if the image could not be created.
        /// </summary>
        /// <param name="filename">The filename of the image.</param>
        /// <param name="format">The format of the image. Auto-detect will be used if null.</param>
        private void ExportImage(string filename, ImageFormat format = null)
        {
            try
            {
                // Duplicate the drawing window so the rendering can
                // be done hidden.
                ICanvasUI offscreenCanvas = CanvasPrintDocument.CreatePrintableCanvas(this.canvas, DPI, DPI, null);
                IWorkflowUI offscreenUI = offscreenCanvas;
                // The offscreen canvas and the bitmap are disposed even when drawing or saving
                // throws.
                using (offscreenCanvas)
                using (Bitmap img = new Bitmap(offscreenUI.Width, offscreenUI.Height))
                {
                    img.SetResolution(DPI, DPI);
                    using (Graphics g = Graphics.FromImage(img))
                    {
                        // Hack the top to ensure that adornments are drawn correctly.
                        offscreenUI.Top = 1;
                        offscreenUI.Top = 0;
                        // A new bitmap starts out transparent. Clearing it to white gives formats
                        // without alpha, such as JPEG and BMP, a white background.
                        g.Clear(Color.White);
                        offscreenUI.Draw(g);
                    }

                    if (format != null)
                        img.Save(filename, format);
                    else
                        img.Save(filename);
                }
            }
            catch (Exception)
            {
                // Any failure, including file I/O errors, is reported to the user in a dialog and
                // is not rethrown.
                ShortErrorDialog.ShowDialog(Obnevio.Workflow.WER.NewException(Obnevio.Workflow.CommonWorkflowResult.UI_CanvasWarning_ExportImageFailed));
            }
        }
    }
}
