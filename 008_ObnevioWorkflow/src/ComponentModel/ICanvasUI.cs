using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Obnevio.ComponentModel;
using Obnevio.UI;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// The canvas that shows a whole workflow and handles painting, printing, dragging and edit
    /// commands.
    /// </summary>
    public interface ICanvasUI : IWorkflowUI, IWorkflowNotifyTarget, IServiceProvider, IXmlSerializable, IDisposable, ICanvasDragSupport, ISupportEditMenu, ISupportCompactLayout, ISupportPrinting
    {
        bool ShowExpandCollapseAdornment { get; set; }
        bool ShowActivityDescriptionsByDefault { get; set; }
        bool ShowActivitySummariesByDefault { get; set; }
        /// <summary>
        /// Null leaves activity descriptions without a width limit.
        /// </summary>
        int? MaxDescriptionWidth { get; set; }

        /// <remarks>
        /// Setting the zoom level will auto-update the canvas.
        /// </remarks>
        decimal ZoomLevel { get; set; }

        #region Methods

        /// <returns>The topmost activity, or a null reference if there is no activity at this location.</returns>
        IActivityUI GetActivityAtPoint(Point point);

        /// <returns>The topmost adornment, or a null reference if there is no adornment at this location.</returns>
        IActivityUIAdornment GetAdornmentAtPoint(Point point);

        /// <summary>
        /// Moves keyboard focus between activities in the way the navigation type describes.
        /// </summary>
        IActivityUI GetNextActivity(IActivityUI startingPoint, ActivityNavigationType action);

        /// <summary>
        /// Only the given part of the canvas is marked to be redrawn.
        /// </summary>
        void Invalidate(Rectangle rect);

        void Update(string reason);

        #endregion
    }
}
