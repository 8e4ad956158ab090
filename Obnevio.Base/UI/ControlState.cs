namespace Obnevio.UI
{
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// The state a control is set to, apart from that of its parents.
    /// </summary>
    internal static class ControlState
    {
        // Windows Forms keeps the control's own visibility in its state bits (.NET) or in a field
        // (Mono); Control.Visible also answers false while a parent is hidden.
        private static readonly MethodInfo getState = typeof(Control).GetMethod("GetState", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(int) }, null);
        private static readonly FieldInfo isVisible = typeof(Control).GetField("is_visible", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// True when the control is set visible, whether or not its parents show.
        /// </summary>
        public static bool IsShown(Control control)
        {
            if (control.Visible)
            {
                return true;
            }
            if (isVisible != null)
            {
                return (bool)isVisible.GetValue(control);
            }
            if (getState != null)
            {
                return (bool)getState.Invoke(control, new object[] { 2 });
            }
            return false;
        }
    }
}
