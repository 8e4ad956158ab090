/*
 * A workflow shown on screen. It lays out and draws activity UIs and handles selection, tooltips,
 * paste and expand or collapse. Because it is itself an IWorkflowNotifyTarget, it can subscribe to
 * its IWorkflow for tree changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflowUI : IWorkflowNotifyTarget, IServiceProvider, IXmlSerializable, IDisposable
    {
        IWorkflow Workflow { get; }

        IWorkflowUIControl Container { get; set; }

        string InstanceKey { get; }

        bool ReadOnly { get; set; }

        bool RightToLeft { get; set; }

        /// <summary>
        /// Left and Top are settable, while Height and Width are read-only.
        /// </summary>
        int Left { get; set; }

        int Top { get; set; }

        int Height { get; }

        int Width { get; }

        Rectangle Bounds { get; }

        Obnevio.ComponentModel.IPropertySelector PropertySelector { get; }

        IActivitySelector SelectionManager { get; }

        ICompositeActivityUI RootActivityUI { get; }

        bool NeedsContainerScrollBars { get; }

        WorkflowUIDisplayStyle Style { get; }

        IActivityUI GetActivityUI(IActivityProxyEx activity);

        ReadOnlyCollection<IActivityUI> GetAllActivities();

        void OnShowingToolTip(Obnevio.UI.ToolTipEx.ShowingToolTipEventArgs e);

        /// <summary>
        /// CanPaste and Paste take the same point, so the check can be made before pasting.
        /// </summary>
        bool CanPaste(Point point);

        void Paste(Point point);

        void Draw(Graphics g);

        void UpdateLayout();

        /// <summary>
        /// ResumeLayout takes the same allActivities flag plus updateLayout; UpdateLayout can also
        /// be called on its own.
        /// </summary>
        void SuspendLayout(bool allActivities);

        void ResumeLayout(bool allActivities, bool updateLayout);

        void ExpandCollapseActivity(ICompositeActivityUI activity, bool expand);

        void ExpandCollapseActivities(ReadOnlyCollection<ICompositeActivityUI> activities, bool expand);
    }
}
