using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// This class is the Horizontal version of ParallelActivityUI.  The rational for using a separate class is that not all
    /// composite activities should show the ability to switch from vertical to horizontal.  This class always sets the orientation
    /// to horizontal and doesn't allow it to be changed to vertical.
    /// </summary>
    [PrintableActivityUI(typeof(PrintableCompositeActivityUI), Orientation.Horizontal)]
    public class HorizontalCompositeActivityUI : CompositeActivityUI
    {
        #region Constructors

        /// <summary>
        /// Horizontal is set once here and is never switched back by this class.
        /// </summary>
        public HorizontalCompositeActivityUI(ICompositeActivityProxyEx activity)
            : base(activity)
        {
            Orientation = Orientation.Horizontal;
        }

        #endregion Constructors
    }
}
