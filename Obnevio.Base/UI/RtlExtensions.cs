namespace Obnevio
{
    using System.Windows.Forms;

    /// <summary>
    /// Right-to-left helpers for windows and dialogs.
    /// </summary>
    public static class RtlExtensions
    {
        /// <summary>
        /// The reading direction of a window: that of the control, or of the active form when
        /// the window is no control.
        /// </summary>
        public static RightToLeft GetRightToLeftSetting(this IWin32Window window)
        {
            Control control = window as Control;
            if (control == null && window != null)
            {
                control = Control.FromHandle(window.Handle);
            }
            if (control == null)
            {
                control = Form.ActiveForm;
            }
            return Obnevio.UI.RtlLayout.IsRightToLeft(control) ? RightToLeft.Yes : RightToLeft.No;
        }

        /// <summary>
        /// Shows the form as a modal dialog of the owner, reading in the owner's direction. The
        /// tree views of the dialog keep the node selected when it closed, as they do on Windows
        /// (Mono's select another once their window is gone), so the caller reads what was chosen;
        /// the control that had the focus has it again.
        /// </summary>
        public static DialogResult ShowDialogRtl(this Form form, IWin32Window owner)
        {
            if (owner.GetRightToLeftSetting() == RightToLeft.Yes)
            {
                form.RightToLeft = RightToLeft.Yes;
                form.RightToLeftLayout = true;
            }
            Control control = owner as Control;
            if (control != null && !control.IsHandleCreated)
            {
                owner = null;
            }
            Control focused = FocusedControl(control);
            var selections = new System.Collections.Generic.Dictionary<TreeView, TreeNode>();
            FormClosedEventHandler keepSelections = delegate { KeepSelections(form, selections); };
            form.FormClosed += keepSelections;
            try
            {
                return owner != null ? form.ShowDialog(owner) : form.ShowDialog();
            }
            finally
            {
                form.FormClosed -= keepSelections;
                foreach (var selection in selections)
                {
                    if (selection.Key.SelectedNode != selection.Value && !selection.Key.IsDisposed)
                    {
                        selection.Key.SelectedNode = selection.Value;
                    }
                }
                GiveFocusBack(focused);
            }
        }

        /// <summary>
        /// The control with the focus in the window of the owner; null when none has it.
        /// </summary>
        public static Control FocusedControl(this IWin32Window owner)
        {
            Control top = owner is Control ? ((Control)owner).TopLevelControl : null;
            Control focused = top;
            while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
            {
                focused = ((ContainerControl)focused).ActiveControl;
            }
            return focused != top ? focused : null;
        }

        /// <summary>
        /// Gives the focus back to the control that had it before a dialog: Mono leaves the
        /// keyboard with the closed dialog's window, and a click on that control doesn't take it
        /// back, so that keys and shortcuts would go nowhere.
        /// </summary>
        public static void GiveFocusBack(Control focused)
        {
            if (focused != null && !focused.IsDisposed && !focused.Focused)
            {
                focused.Focus();
            }
        }

        private static void KeepSelections(Control parent, System.Collections.Generic.Dictionary<TreeView, TreeNode> selections)
        {
            foreach (Control child in parent.Controls)
            {
                TreeView tree = child as TreeView;
                if (tree != null && tree.SelectedNode != null)
                {
                    selections[tree] = tree.SelectedNode;
                }
                KeepSelections(child, selections);
            }
        }
    }
}
