using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// An interface for defining adaptors for editing the dialog text box.
    /// </summary>
    public interface ITextboxEditor
    {
        /// <summary>
        /// Gets a test whether to the system should call EditValue() or accept keyboard input.
        /// </summary>
        /// <param name="context">The current design context.</param>
        /// <returns>A value indicating whether or not the text box should use the EditValue()
        /// function, or should be used as a custom keyboard input.</returns>
        bool IsEnabled(ITypeDescriptorContext context);

        /// <summary>
        /// Asks the user to edit the dialog box text.
        /// </summary>
        /// <param name="owner">The window that will own any popmup windows.</param>        
        /// <param name="context">The current design context.</param>
        /// <param name="currentValue">The current string value.</param>
        /// <returns>The new value.</returns>
        string EditValue(IWin32Window owner, ITypeDescriptorContext context, string currentValue);
    }
}
