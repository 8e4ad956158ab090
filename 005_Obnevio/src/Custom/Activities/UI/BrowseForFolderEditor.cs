using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.Connection.Lfso;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// An editor that is displayed for a field. Allows to user to pick a folder.
    /// </summary>
    public class BrowseForFolderEditor : ITextboxEditor
    {
        #region IEnabled Members

        /// <summary>
        /// Checks whether the browse for folder dialog is enabled.
        /// </summary>
        /// <param name="context">The context to the component, whether a connection profile is set.</param>
        /// <returns>True if the context holds a component with a connection profile set.</returns>
        public bool IsEnabled(ITypeDescriptorContext context)
        {
            // Enabled only when the instance implements IConnectionProfile and has a profile set.
            // A null context or any other instance type disables browsing.
            if (context != null
                && context.Instance != null
                && context.Instance is IConnectionProfile profile)
            {
                return profile.ConnectionProfile != null;
            }
            return false;
        }

        #endregion

        #region IEditor Members

        /// <summary>
        /// Specify the function to edit the value.
        /// </summary>
        /// <param name="owner">The IWin32Window the dialog will belong to.</param>
        /// <param name="context">The context to the component, whether a connection profile is set.</param>
        /// <param name="currentFolder">The initial value.</param>
        /// <returns>The resultant folder.</returns>
        public string EditValue(IWin32Window owner, ITypeDescriptorContext context, string currentFolder)
        {
            // Unlike IsEnabled, the context itself is not null-checked here, so callers must pass
            // a non-null context.
            if (context.Instance == null)
            {
                return currentFolder;
            }

            Obnevio.Connection.ConnectionProfile profile = null;
            var profileOwner = context.Instance as IConnectionProfile;
            if (profileOwner != null)
            {
                profile = profileOwner.ConnectionProfile;
            }

            // Without a profile no dialog is shown and the current value comes back unchanged.
            if (profile != null)
            {
                try
                {
                    // A connection is opened for each browse and disposed as soon as the dialog
                    // closes.
                    using (var con = LFConnection.OpenConnection(profile.ToConnectionInfo()))
                    {
                        var options = new FolderBrowserOptions();
                        options.RightToLeft = owner.GetRightToLeftSetting();
                        options.InitialPath = currentFolder;
                        options.ParentWindow = owner;

                        var result = con.Repository.ShowFolderBrowser(options);
                        // Cancel and error results fall through, so the original folder is
                        // returned.
                        if (result.Result == DialogResult.OK)
                        {
                            return result.SelectedPath;
                        }

                        if (result.Error != null)
                        {
                            ShortErrorDialog.ShowDialog(result.Error, owner);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Connection and dialog failures are shown to the user, and the value is left
                    // unchanged.
                    ShortErrorDialog.ShowDialog(ex, owner);
                }
            }

            return currentFolder;
        }

        #endregion
    }
}
