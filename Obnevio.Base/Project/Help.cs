namespace Obnevio.Project
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;
    using Obnevio.Project.Feedback;
    using Obnevio.UI;

    /// <summary>
    /// Where help is read from.
    /// </summary>
    public enum HelpProviderMethod
    {
        /// <summary>The help file installed with the program.</summary>
        Local,
        /// <summary>The help web site.</summary>
        Online
    }

    /// <summary>
    /// What the user did to ask for help.
    /// </summary>
    public enum HelpEventSource
    {
        Button,
        ContextMenu,
        ContextMenuStrip,
        ControlButton,
        Designer,
        F1,
        F1Key,
        Focus,
        FormHelpButton,
        HelpButton,
        KeyPress,
        Keyboard,
        Menu,
        PressingF1,
        ToolbarButton,
        WorkflowProgram
    }

    /// <summary>
    /// Shows the help topics of the program, from the help web site or the installed help file,
    /// and gives controls their topic for F1.
    /// </summary>
    public static class LfHelpProvider
    {
        private static readonly Dictionary<Control, string> registered = new Dictionary<Control, string>();
        private static string helpUrl;
        private static string helpFile;

        static LfHelpProvider()
        {
            ProviderMethod = HelpProviderMethod.Online;
            CanCheckForInternet = true;
        }

        /// <summary>
        /// Gets or sets where help is read from.
        /// </summary>
        public static HelpProviderMethod ProviderMethod { get; set; }

        /// <summary>
        /// Gets or sets whether online help falls back to the help file when there is no network.
        /// </summary>
        public static bool CanCheckForInternet { get; set; }

        /// <summary>
        /// Gets or sets the address the topics are found under online: the common option
        /// "HelpUrl" by default.
        /// </summary>
        public static string HelpUrl
        {
            get { return helpUrl ?? BaseProject.Settings.CommonOptions.GetSetting<string>("HelpUrl"); }
            set { helpUrl = value; }
        }

        /// <summary>
        /// Gets or sets the help file: the program's name with ".chm", beside the program, by
        /// default.
        /// </summary>
        public static string HelpFile
        {
            get { return helpFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BaseProject.ApplicationName + ".chm"); }
            set { helpFile = value; }
        }

        /// <summary>
        /// The address (online) or file path (local) of the topic.
        /// </summary>
        public static string GetHelpRedirect(string topic)
        {
            if (UseOnline)
            {
                return HelpUrl.TrimEnd('/') + "/" + Uri.EscapeDataString(topic ?? string.Empty);
            }
            return HelpFile + "::/" + topic + ".htm";
        }

        public static void ShowHelp(Control parent, HelpNavigator navigator, string keyword)
        {
            ShowHelp(parent, navigator, keyword, true, HelpEventSource.F1Key, null);
        }

        /// <summary>
        /// Shows the topic registered for the control, else the contents of the help.
        /// </summary>
        public static void ShowHelp(Control parent, bool track, HelpEventSource source, object parameter)
        {
            string topic;
            lock (registered)
            {
                registered.TryGetValue(parent, out topic);
            }
            if (topic != null)
            {
                ShowHelp(parent, HelpNavigator.Topic, topic, track, source, parameter);
            }
            else
            {
                ShowHelp(parent, HelpNavigator.TableOfContents, string.Empty, track, source, parameter);
            }
        }

        public static void ShowHelp(Control parent, HelpNavigator navigator, string keyword, bool track, HelpEventSource source)
        {
            ShowHelp(parent, navigator, keyword, track, source, null);
        }

        /// <summary>
        /// Shows the topic.
        /// </summary>
        /// <param name="track">Whether the request is counted for the feedback program.</param>
        /// <param name="parameter">The topic's parameter, for navigators that take one.</param>
        public static void ShowHelp(Control parent, HelpNavigator navigator, string keyword, bool track, HelpEventSource source, object parameter)
        {
            if (track)
            {
                CommandTracker.RecordCommand("Help." + keyword, source.ToString());
            }
            try
            {
                if (UseOnline)
                {
                    Process.Start(GetHelpRedirect(keyword));
                }
                else if (File.Exists(HelpFile))
                {
                    if (navigator == HelpNavigator.Topic)
                    {
                        Help.ShowHelp(parent, HelpFile, navigator, keyword + ".htm");
                    }
                    else
                    {
                        Help.ShowHelp(parent, HelpFile, navigator, parameter ?? keyword);
                    }
                }
                else
                {
                    RtlMessageBox.ShowError(parent, string.Format(UIStrings.Help_NotInstalled, keyword), BaseProject.ApplicationName);
                }
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException || ex is InvalidOperationException)
            {
                RtlMessageBox.ShowError(parent, ex.Message, BaseProject.ApplicationName);
            }
        }

        /// <summary>
        /// Gives the control the topic of its class's <see cref="HelpTopicAttribute"/> for F1.
        /// </summary>
        public static void RegisterControl(Control control)
        {
            HelpTopicAttribute attribute = (HelpTopicAttribute)Attribute.GetCustomAttribute(control.GetType(), typeof(HelpTopicAttribute));
            string topic = attribute != null ? attribute.Keyword : null;
            RegisterControl(control, topic);
        }

        /// <summary>
        /// Shows the topic when F1 is pressed in the control.
        /// </summary>
        public static void RegisterControl(Control control, string topic)
        {
            lock (registered)
            {
                if (!registered.ContainsKey(control))
                {
                    control.HelpRequested += HandleHelpRequested;
                }
                registered[control] = topic;
            }
        }

        public static void UnregisterControl(Control control)
        {
            lock (registered)
            {
                if (registered.Remove(control))
                {
                    control.HelpRequested -= HandleHelpRequested;
                }
            }
        }

        public static bool IsControlRegistered(Control control)
        {
            lock (registered)
            {
                return registered.ContainsKey(control);
            }
        }

        private static bool UseOnline
        {
            get
            {
                return ProviderMethod == HelpProviderMethod.Online && !string.IsNullOrEmpty(HelpUrl)
                    && (!CanCheckForInternet || NetworkInterface.GetIsNetworkAvailable() || !File.Exists(HelpFile));
            }
        }

        private static void HandleHelpRequested(object sender, HelpEventArgs e)
        {
            string topic;
            lock (registered)
            {
                registered.TryGetValue((Control)sender, out topic);
            }
            if (topic != null)
            {
                ShowHelp((Control)sender, HelpNavigator.Topic, topic, true, HelpEventSource.F1Key);
                e.Handled = true;
            }
        }
    }
}
