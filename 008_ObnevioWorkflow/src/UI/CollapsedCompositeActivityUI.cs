using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// This activity UI class is the same as CompositeActivityUI except it doesn't draw its 
    /// children.  The functionality exists in case we need this behavior elsewhere.
    /// </summary>
    [PrintableActivityUI(typeof(PrintableActivityUI))]
    public class CollapsedCompositeActivityUI : CompositeActivityUI, ICustomCommandHandler
    {
        #region Constructors

        /// <summary>
        /// Property-change notifications are suppressed while the base expanded state is forced to
        /// false, so construction raises no change notification for the collapse.
        /// </summary>
        public CollapsedCompositeActivityUI(ICompositeActivityProxyEx activity)
            : base(activity)
        {
            SuppressPropertyChangedNotifications = true;
            base.IsExpanded = false;
            SuppressPropertyChangedNotifications = false;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Always reports collapsed, and assignments are ignored, so nothing outside this class can
        /// expand it and draw its children.
        /// </summary>
        public override bool IsExpanded
        {
            get { return false; }
            set
            {
                // do nothing
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returning false leaves double-clicks unhandled, so they never toggle expansion.
        /// </summary>
        public override bool HandleDoubleClick(Point location, MouseButtons button)
        {
            return false;
        }

        /// <summary>
        /// Every update reason except the expand/collapse adornment change goes to the base class.
        /// </summary>
        public override void Update(string reason)
        {
            // CollapsedCompositeActivityUI doesn't have the concept of expand/collapse,
            // so it shouldn't display the expand/collapse adornment
            if (reason != "ShowExpandCollapseAdornmentChanged")
            {
                base.Update(reason);
            }
        }

        #region ICustomCommandHandler methods

        bool ICustomCommandHandler.HandleCommandKeyPress(ref Message msg, Keys key) { return false; }
        bool ICustomCommandHandler.HandleDialogKeyPress(Keys key) { return false; }
        void ICustomCommandHandler.HandleKeyUp(Keys key) { }

        /// <summary>
        /// The collapse menu item is hidden because this activity cannot be expanded or collapsed;
        /// menus without that item are left unchanged.
        /// </summary>
        void ICustomCommandHandler.HandleContextMenuOpening(ContextMenuStrip contextMenu, IActivityUI target, System.ComponentModel.CancelEventArgs e)
        {
            if (contextMenu.Items["uxCollapse"] != null)
            {
                contextMenu.Items["uxCollapse"].Visible = false;
            }
        }

        bool ICustomCommandHandler.HandleContextMenuItemClicked(ContextMenuStrip contextMenu, IActivityUI target, ToolStripItem item) { return false; }

        #endregion ICustomCommandHandler methods

        #endregion Methods

        #region Protected Members

        /// <summary>
        /// The base adornments are built first, and then the expand/collapse adornment is hidden
        /// and removed from the returned list so it is never drawn or hit-tested.
        /// </summary>
        protected override IActivityUIAdornment[] CreateAdornments()
        {
            // Remove the ExpandCollapseAdornment
            List<IActivityUIAdornment> adornments = new List<IActivityUIAdornment>(base.CreateAdornments());
            ExpandCollapseAdornment.Visible = false;
            adornments.Remove(ExpandCollapseAdornment);
            return adornments.ToArray();
        }

        /// <summary>
        /// Overriden to insure no drop zones are created or taken larger than the activity itself.
        /// </summary>
        protected override void UpdateDropZones(int width, int height, object additionalData)
        {
        }

        #endregion Protected Members
    }
}
