/*
 * The Windows Forms host of a workflow UI. It holds the IWorkflow and the IWorkflowUI built for
 * it, and reports a change of that UI through WorkflowUIChanged. It also manages scroll bars,
 * borders, invalidation, tooltips, the context menu, the cursor and resizable components.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflowUIControl : IDisposable, IWin32Window, Obnevio.ComponentModel.ISuspendDrawing
    {
        event EventHandler<Obnevio.ChangedEventArgs<IWorkflowUI>> WorkflowUIChanged;

        /// <summary>
        /// Style and Workflow are settable here, but read-only on IWorkflowUI.
        /// </summary>
        WorkflowUIDisplayStyle Style { get; set; }

        IWorkflow Workflow { get; set; }

        IWorkflowUI WorkflowUI { get; }

        bool ReadOnly { get; set; }

        bool ShowToolTips { get; set; }

        bool PanMode { get; set; }

        bool ContainsFocus { get; }

        RightToLeft RightToLeft { get; }

        ContextMenuStrip ContextMenu { get; }

        bool DrawBorder { get; set; }

        Padding BorderThickness { get; set; }

        Size MinimumCanvasSize { get; }

        Obnevio.ComponentModel.IScrollBarEx HorizontalScrollBar { get; }

        Obnevio.ComponentModel.IScrollBarEx VerticalScrollBar { get; }

        int EffectiveHorizontalScrollBarValue { get; }

        int EffectiveVerticalScrollBarValue { get; }

        int EffectiveHorizontalScrollBarHeight { get; }

        int EffectiveVerticalScrollBarWidth { get; }

        /// <summary>
        /// Keyed by IActivityUI, so each activity UI has at most one entry. The key type is the
        /// same one RegisterResizableComponent and UnregisterResizableComponent take.
        /// </summary>
        Obnevio.Collections.ReadOnlyDictionary<IActivityUI, Obnevio.UI.ResizableEdges> ResizableComponents { get; }

        /// <summary>
        /// Invalidate has a whole-control form and a rectangle form; Redraw is a separate method.
        /// </summary>
        void Invalidate();

        void Invalidate(Rectangle bounds);

        void Redraw();

        bool Focus();

        /// <summary>
        /// Each scroll bar check is given the other bar's visibility, so the two answers depend on
        /// each other.
        /// </summary>
        bool IsVerticalScrollBarNeeded(int height, bool horizontalScrollbarIsVisible);

        bool IsHorizontalScrollBarNeeded(int width, bool verticalScrollbarIsVisible);

        /// <summary>
        /// Receives both the old and the new width and height, so growth or shrinkage on each axis
        /// can be told apart.
        /// </summary>
        void OnCanvasSizeChanged(int oldWidth, int newWidth, int oldHeight, int newHeight);

        void OnUpdate(string reason);

        /// <summary>
        /// ScrollIntoView targets an activity UI, optionally centered within the view, or a plain
        /// rectangle.
        /// </summary>
        void ScrollIntoView(IActivityUI activity);

        void ScrollIntoView(IActivityUI activity, bool centerWithinView);

        void ScrollIntoView(Rectangle bounds);

        void Scroll(int value, bool horizontal);

        void HideToolTip();

        void ShowContextMenu(Point location, IActivityUI activity);

        void UpdateCursor();

        void RegisterResizableComponent(IActivityUI activity, Obnevio.UI.ResizableEdges resizableComponent);

        void UnregisterResizableComponent(IActivityUI activity);
    }
}
