using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Obnevio.Collections;
using Obnevio.UI;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// The drawn view of one activity on the canvas. Positions are canvas-relative, while
    /// ComponentBounds are relative to the activity itself.
    /// </summary>
    public interface IActivityUI : IDisposable, IXmlSerializable
    {
        #region Properties

        /// <summary>
        /// Links this view to the proxy that holds the activity's settings.
        /// </summary>
        IActivityProxyEx Activity { get; }

        /// <summary>Reference back to the parent composite activity UI.</summary>
        ICompositeActivityUI Parent { get; set; }

        /// <summary>Gets or sets the horizontal (X) location of the upper-left corner of the activity in Canvas-relative coordinates.</summary>
        int Left { get; set; }

        /// <summary>Gets or sets the vertical (Y) location of the upper-left corner of the activity in Canvas-relative coordinates.</summary>
        int Top { get; set; }
        
        /// <summary>Gets the current height of the activity.</summary>
        int Height { get; }

        /// <summary>Gets the current width of the activity.</summary>
        int Width { get; }

        /// <summary>Gets the bounds of the activity in Canvas-relative coordinates.</summary>
        Rectangle Bounds { get; }

        /// <summary>
        /// IsSelected can be true for several activities at once, while IsSelectionFocus is true
        /// for only one of them.
        /// </summary>
        bool IsSelected { get; }

        bool IsSelectionFocus { get; }

        /// <summary>
        /// Set between SuspendLayout and ResumeLayout, which must be called as a pair.
        /// </summary>
        bool IsLayoutSuspended { get; }

        /// <summary>
        /// Shows the run state of the activity while it is being executed or debugged.
        /// </summary>
        ExecutionState ExecutionState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether layout should currently show this activity as a hot activity (e.g. a breakpoint).
        /// This property should not be used as an indicator of whether the activity is mouse-hot. For that, see ActivityDesignerLayoutEventArgs.CursorInActivity.
        /// </summary>
        bool IsHot { get; set; }

        /// <summary>
        /// Marks an activity that has been cut but not yet pasted, so it can be drawn differently.
        /// </summary>
        bool IsCut { get; set; }

        bool Enabled { get; }

        bool ReadOnly { get; set; }

        bool RightToLeft { get; set; }

        /// <summary>
        /// The zoom is a decimal scale factor that is applied when the activity is drawn.
        /// </summary>
        decimal ZoomLevel { get; set; }

        bool IsAncestorDisabled { get; }

        bool IsAncestorCollapsed { get; }

        Padding Padding { get; }

        /// <summary>
        /// Lets bulk changes skip change events, which should be turned back on afterwards.
        /// </summary>
        bool SuppressPropertyChangedNotifications { get; set; }

        System.Collections.ObjectModel.ReadOnlyCollection<IActivityUIAdornment> Adornments { get; }

        /// <summary>Gets the calculated bounds (location and size) of components of the activity, in relative Activity coordinates, as stored by layout from the last execution.</summary>
        ReadOnlyDictionary<string, Rectangle> ComponentBounds { get; }

        /// <summary>Gets the locked constants, as stored by layout from the last execution.</summary>
        ReadOnlyDictionary<string, int> LayoutConstants { get; }

        bool ShowDescription { get; }
        bool ShowSummary { get; }

        #endregion

        #region Methods

        /// <summary>Invalidates (and refreshes) the location and size of the activity, without immediately redrawing.</summary>
        void Invalidate(int? previousLeft = null, int? previousTop = null);

        /// <summary>Invalidates (and refreshes) the location and size of the activity, optionally causing an immediate redraw.</summary>
        void Invalidate(bool forceImmediateRedraw = false);

        /// <summary>
        /// Returns true when the click was handled here, so the canvas does not process it further.
        /// </summary>
        bool HandleClick(Point location, MouseButtons button);

        bool HandleDoubleClick(Point location, MouseButtons button);

        /// <summary>
        /// The flags decide whether the tooltip shows the activity's description and summary text.
        /// </summary>
        void OnBeforeShowingToolTip(Obnevio.UI.ToolTipEx.ShowingToolTipEventArgs e, bool includeDescription, bool includeSummary);

        /// <remarks>
        /// Creating additional graphics objects can cause significant performance reduction. (Everything else here is cached, except graphics).
        /// </remarks>
        void Draw(Graphics g);

        /// <remarks>
        /// This method is intended to be called by the parent container. There is no need to call it unless you are implementing your own parent container.
        /// </remarks>
        void Update(string reason);

        void OnIsSelectionFocusChanged();

        void OnSelectedChanged();

        /// <summary>
        /// Returns the workflow view that contains this activity.
        /// </summary>
        IWorkflowUI GetWorkflowUI();

        bool IsPointWithinBounds(Point point);

        void SuspendLayout();

        /// <summary>
        /// Pass true to recalculate the layout at once for changes made while it was suspended.
        /// </summary>
        void ResumeLayout(bool updateLayout);

        #endregion
    }

    /// <summary>These will be implemented by the standard composite designers </summary>
    public interface IActivityUI902
    {
        /// <summary>
        /// Keeps the property category that is selected for this activity.
        /// </summary>
        string SelectedPropertyCategory { get; set; }
    }

    [Flags]
    public enum ActivityUIAdornmentFlags
    {
        None = 0,
        /// <summary>
        /// An adornment flagged Unselectable is drawn, but clicks on it do not select it.
        /// </summary>
        Unselectable = 1
    }
    public interface IActivityUIAdornment : IDisposable
    {
        #region Properties

        IActivityUI Activity { get; }

        Rectangle Bounds { get; set; }

        string ToolTipText { get; set; }

        bool IsHot { get; set; }

        bool Visible { get; set; }

        /// <summary>
        /// Adornments with a higher ZOrder are drawn on top and hit-tested first.
        /// </summary>
        int ZOrder { get; }

        ActivityUIAdornmentFlags Flags { get; }

        #endregion

        #region Methods

        void Draw(Graphics g);

        bool HandleClick(Point location, MouseButtons button);

        bool HandleDoubleClick(Point location, MouseButtons button);

        /// <summary>
        /// Returns true when this adornment handled the hover, for example to show its tooltip.
        /// </summary>
        bool HandleMouseHover(Point location);

        #endregion
    }
}
