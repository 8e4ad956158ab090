namespace Obnevio.Connection
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Obnevio.Connection.Lfso;
    using Obnevio.Connection.Utilities;

    /// <summary>
    /// How ProfileSecurityCache asks the user to log in.
    /// </summary>
    public class ProfileSecurityOptions
    {
        /// <summary>
        /// The server, repository and user the login starts from.
        /// </summary>
        public ConnectionProfile SuggestedProfile { get; set; }

        public IWin32Window Owner { get; set; }

        public string LoginDialogTitle { get; set; }

        public string LoginDialogInstructions { get; set; }

        public string LoginDialogHelpTopic { get; set; }
    }

    /// <summary>
    /// Remembers, for the life of the program, the login that worked for each repository, so
    /// the user is asked only once.
    /// </summary>
    public static class ProfileSecurityCache
    {
        /// <summary>
        /// Keys ignore case, so repository ids that differ only in case share one login. A null id
        /// is stored under the empty string.
        /// </summary>
        private static readonly Dictionary<string, ConnectionProfile> profiles = new Dictionary<string, ConnectionProfile>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Opens a connection to the repository: with the profile given, else with the login
        /// remembered for it, else with a login the user enters (asked again while it fails).
        /// Returns null when the user cancels.
        /// </summary>
        public static LFConnection OpenConnection(string repositoryId, ConnectionProfile profile, ProfileSecurityOptions options)
        {
            if (profile == null)
            {
                // The lock is held only around the dictionary, never while connecting or while a
                // dialog is open.
                lock (profiles)
                {
                    profiles.TryGetValue(repositoryId ?? string.Empty, out profile);
                }
            }
            Exception error = null;
            if (profile != null)
            {
                try
                {
                    return Remember(repositoryId, profile, LFConnection.OpenConnection(profile.ToConnectionInfo()));
                }
                catch (Exception ex) when (LFSOException.IsLFSOException(ex))
                {
                    // Only LFSO errors lead to the login dialog, which shows them. Any other
                    // exception leaves this method unchanged.
                    error = ex;
                }
            }

            // The dialog writes into this new profile, never into the given, remembered or
            // suggested one. The options are read only when no profile is known, but AskForLogin
            // reads them too, so they must be set whenever the dialog can appear.
            ConnectionProfile login = new ConnectionProfile(profile ?? options.SuggestedProfile ?? new ConnectionProfile());
            // Repeats until a login connects or the user cancels. Each failure's error is shown in
            // the next dialog.
            while (true)
            {
                if (!AskForLogin(login, options, error))
                {
                    return null;
                }
                try
                {
                    return Remember(repositoryId, login, LFConnection.OpenConnection(login.ToConnectionInfo()));
                }
                catch (Exception ex) when (LFSOException.IsLFSOException(ex))
                {
                    error = ex;
                }
            }
        }

        /// <summary>
        /// Only a profile that has just opened a connection is stored, replacing any earlier one
        /// for the repository.
        /// </summary>
        private static LFConnection Remember(string repositoryId, ConnectionProfile profile, LFConnection connection)
        {
            lock (profiles)
            {
                profiles[repositoryId ?? string.Empty] = profile;
            }
            return connection;
        }

        private static bool AskForLogin(ConnectionProfile login, ProfileSecurityOptions options, Exception error)
        {
            using (Form dialog = new Form())
            {
                LoginPanel panel = new LoginPanel();
                panel.Repository = string.Format("{0} ({1})", login.Repository, login.Server);
                panel.User = login.User;
                panel.UseWindowsAuthentication = login.WindowsAuthentication;
                panel.Error = error;
                panel.ShowError += (sender, e) => MessageBox.Show(dialog, panel.Error.Message, dialog.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Setting DialogResult on a modal form closes it; only OK counts as an accepted
                // login.
                panel.Closing += (sender, e) => dialog.DialogResult = panel.Result;
                Label instructions = new Label { Text = options.LoginDialogInstructions, AutoSize = false, Dock = DockStyle.Top, Height = 36 };
                panel.Dock = DockStyle.Fill;
                dialog.Controls.Add(panel);
                // The Fill panel is added before the Top label because WinForms docks the
                // last-added control first; the panel then fills only the space under the label.
                dialog.Controls.Add(instructions);
                dialog.Text = options.LoginDialogTitle;
                // The client area is the panel plus the 36-pixel label above it.
                dialog.ClientSize = new System.Drawing.Size(panel.Width, panel.Height + instructions.Height);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MinimizeBox = dialog.MaximizeBox = false;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ShowInTaskbar = false;
                // Focus is set once the form is visible, since controls cannot take focus before
                // that.
                dialog.Shown += (sender, e) => panel.SetDefaultFocus();
                if (dialog.ShowDialog(options.Owner) != DialogResult.OK)
                {
                    return false;
                }
                login.User = panel.User;
                login.Password = panel.Password;
                login.WindowsAuthentication = panel.UseWindowsAuthentication;
                return true;
            }
        }
    }
}
