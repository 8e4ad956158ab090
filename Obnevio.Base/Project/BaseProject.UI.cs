namespace Obnevio.Project
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Obnevio.UI;

    /// <summary>
    /// The program's settings, layouts, commands, culture, status line and error messages.
    /// </summary>
    public partial class BaseProject
    {
        private static readonly object gate = new object();
        private static string applicationName;
        private static string userDataFolder;
        private static Settings settings;
        private static LayoutManager layoutManager;
        private static CommandManager commandManager;
        private static ToolbarSystem toolbarSystem;
        private static ProjectResourceManager resourceManager;
        private static string activeCultureName;

        /// <summary>
        /// Occurs when the status line is to show another message (null clears it).
        /// </summary>
        public static event EventHandler<EventArgs<string>> StatusMessageChanged;

        /// <summary>
        /// Occurs when an error is shown to the user.
        /// </summary>
        public static event EventHandler<EventArgs<Exception>> ErrorShown;

        /// <summary>
        /// Gets or sets the program's name, which names its folder of user data and titles its
        /// messages; the entry assembly's name by default.
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                if (applicationName == null)
                {
                    Assembly entry = Assembly.GetEntryAssembly();
                    applicationName = entry != null ? entry.GetName().Name : "Obnevio";
                }
                return applicationName;
            }
            set { applicationName = value; }
        }

        /// <summary>
        /// Gets or sets the folder of the user's settings and layouts: the program's folder in the
        /// user's application data by default.
        /// </summary>
        public static string UserDataFolder
        {
            get
            {
                return userDataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obnevio", ApplicationName);
            }
            set
            {
                lock (gate)
                {
                    userDataFolder = value;
                    settings = null;
                    layoutManager = null;
                }
            }
        }

        /// <summary>
        /// The user's settings, read from Settings.xml in <see cref="UserDataFolder"/>.
        /// </summary>
        public static Settings Settings
        {
            get
            {
                lock (gate)
                {
                    return settings ?? (settings = Settings.Load(Path.Combine(UserDataFolder, "Settings.xml")));
                }
            }
        }

        /// <summary>
        /// The user's window and control layouts, kept in Layout.xml in <see cref="UserDataFolder"/>.
        /// </summary>
        public static LayoutManager LayoutManager
        {
            get
            {
                lock (gate)
                {
                    return layoutManager ?? (layoutManager = new LayoutManager(Path.Combine(UserDataFolder, "Layout.xml")));
                }
            }
        }

        /// <summary>
        /// The program's commands, by their ids.
        /// </summary>
        public static CommandManager CommandManager
        {
            get
            {
                lock (gate)
                {
                    return commandManager ?? (commandManager = new CommandManager());
                }
            }
        }

        /// <summary>
        /// The toolbars of the program's main window.
        /// </summary>
        public static ToolbarSystem ToolbarSystem
        {
            get
            {
                lock (gate)
                {
                    return toolbarSystem ?? (toolbarSystem = new ToolbarSystem());
                }
            }
        }

        /// <summary>
        /// The resources of the program's assemblies, by the ids they were registered under.
        /// </summary>
        public static ProjectResourceManager ResourceManager
        {
            get
            {
                lock (gate)
                {
                    return resourceManager ?? (resourceManager = new ProjectResourceManager());
                }
            }
        }

        /// <summary>
        /// The name of the culture the program shows its texts in.
        /// </summary>
        public static string ActiveCultureName
        {
            get { return activeCultureName ?? CultureInfo.CurrentUICulture.Name; }
        }

        /// <summary>
        /// Makes the culture the one the program shows its texts in, on this thread and on those
        /// that call <see cref="SetThreadCulture"/>.
        /// </summary>
        public static void SetActiveCulture(string cultureName)
        {
            activeCultureName = cultureName;
            SetThreadCulture();
        }

        /// <summary>
        /// Gives the current thread the program's culture.
        /// </summary>
        public static void SetThreadCulture()
        {
            if (string.IsNullOrEmpty(activeCultureName))
            {
                return;
            }
            CultureInfo culture = CultureInfo.GetCultureInfo(activeCultureName);
            Thread.CurrentThread.CurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
        }

        /// <summary>
        /// Clears the status line.
        /// </summary>
        public static void SetStatusMessage()
        {
            SetStatusMessage(null, null);
        }

        /// <summary>
        /// Shows the message in the status line.
        /// </summary>
        public static void SetStatusMessage(object source, string message)
        {
            if (StatusMessageChanged != null)
            {
                StatusMessageChanged(source, new EventArgs<string>(message));
            }
        }

        public static void ShowErrorMessage(Exception error)
        {
            ShowErrorMessage(null, error, false);
        }

        /// <param name="showDetails">Whether the inner errors are shown too.</param>
        public static void ShowErrorMessage(Exception error, bool showDetails)
        {
            ShowErrorMessage(null, error, showDetails);
        }

        public static void ShowErrorMessage(string message, Exception error)
        {
            ShowErrorMessage(message, error, false);
        }

        /// <summary>
        /// Shows the message (or the error's own) in an error box over the active window.
        /// </summary>
        /// <param name="showDetails">Whether the error's text and its inner errors are shown too.</param>
        public static void ShowErrorMessage(string message, Exception error, bool showDetails)
        {
            StringBuilder text = new StringBuilder(message ?? (error != null ? error.Message : string.Empty));
            if (showDetails && error != null)
            {
                for (Exception inner = message != null ? error : error.InnerException; inner != null; inner = inner.InnerException)
                {
                    text.AppendLine().AppendLine().Append(inner.Message);
                }
            }
            if (ErrorShown != null)
            {
                ErrorShown(null, new EventArgs<Exception>(error ?? new Exception(message)));
            }
            Form owner = Form.ActiveForm;
            if (owner != null && owner.InvokeRequired)
            {
                owner.BeginInvoke(new MethodInvoker(() => RtlMessageBox.ShowError(owner, text.ToString(), ApplicationName)));
                return;
            }
            RtlMessageBox.ShowError(owner, text.ToString(), ApplicationName);
        }
    }
}
