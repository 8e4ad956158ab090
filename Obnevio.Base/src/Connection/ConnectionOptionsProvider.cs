namespace Obnevio.Connection
{
    using System;

    /// <summary>
    /// The connection options of the program: the name of its default connection profile. The
    /// program sets ApplicationDefaultProfile from its own settings and is told, through
    /// DefaultProfileChanged, when another part saves a new default.
    /// </summary>
    public class ConnectionOptionsProvider
    {
        public ConnectionOptionsProvider()
        {
            this.DefaultProfileName = ApplicationDefaultProfile;
        }

        /// <summary>
        /// Raised when Save changes the default profile.
        /// </summary>
        public static event EventHandler DefaultProfileChanged;

        /// <summary>
        /// The default profile name of the program (setting it raises no event).
        /// </summary>
        public static string ApplicationDefaultProfile { get; set; }

        public string DefaultProfileName { get; set; }

        /// <summary>
        /// Makes DefaultProfileName the program's default.
        /// </summary>
        public void Save()
        {
            if (ApplicationDefaultProfile != this.DefaultProfileName)
            {
                ApplicationDefaultProfile = this.DefaultProfileName;
                if (DefaultProfileChanged != null)
                {
                    DefaultProfileChanged(null, EventArgs.Empty);
                }
            }
        }
    }
}
