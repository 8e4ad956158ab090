namespace Obnevio.UI
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the shared controls and dialogs.
    /// </summary>
    internal static class UIStrings
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("Obnevio.UI.UIStrings", typeof(UIStrings).Assembly);

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Looks up a localized string similar to &amp;Undo.
        /// </summary>
        internal static string Edit_Undo
        {
            get { return resourceManager.GetString("Edit_Undo", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Cu&amp;t.
        /// </summary>
        internal static string Edit_Cut
        {
            get { return resourceManager.GetString("Edit_Cut", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Copy.
        /// </summary>
        internal static string Edit_Copy
        {
            get { return resourceManager.GetString("Edit_Copy", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Paste.
        /// </summary>
        internal static string Edit_Paste
        {
            get { return resourceManager.GetString("Edit_Paste", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Delete.
        /// </summary>
        internal static string Edit_Delete
        {
            get { return resourceManager.GetString("Edit_Delete", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Select &amp;All.
        /// </summary>
        internal static string Edit_SelectAll
        {
            get { return resourceManager.GetString("Edit_SelectAll", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to The help for &quot;{0}&quot; is not installed..
        /// </summary>
        internal static string Help_NotInstalled
        {
            get { return resourceManager.GetString("Help_NotInstalled", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Do not show this message again.
        /// </summary>
        internal static string MessagePrompt_DontShowAgain
        {
            get { return resourceManager.GetString("MessagePrompt_DontShowAgain", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to OK.
        /// </summary>
        internal static string Button_OK
        {
            get { return resourceManager.GetString("Button_OK", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string Button_Cancel
        {
            get { return resourceManager.GetString("Button_Cancel", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Abort.
        /// </summary>
        internal static string Button_Abort
        {
            get { return resourceManager.GetString("Button_Abort", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Retry.
        /// </summary>
        internal static string Button_Retry
        {
            get { return resourceManager.GetString("Button_Retry", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Ignore.
        /// </summary>
        internal static string Button_Ignore
        {
            get { return resourceManager.GetString("Button_Ignore", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Yes.
        /// </summary>
        internal static string Button_Yes
        {
            get { return resourceManager.GetString("Button_Yes", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;No.
        /// </summary>
        internal static string Button_No
        {
            get { return resourceManager.GetString("Button_No", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Connection Profiles.
        /// </summary>
        internal static string Profiles_Title
        {
            get { return resourceManager.GetString("Profiles_Title", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Add.
        /// </summary>
        internal static string Profiles_Add
        {
            get { return resourceManager.GetString("Profiles_Add", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Remove.
        /// </summary>
        internal static string Profiles_Remove
        {
            get { return resourceManager.GetString("Profiles_Remove", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Profile name:.
        /// </summary>
        internal static string Profiles_Name
        {
            get { return resourceManager.GetString("Profiles_Name", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Server:.
        /// </summary>
        internal static string Profiles_Server
        {
            get { return resourceManager.GetString("Profiles_Server", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Repository:.
        /// </summary>
        internal static string Profiles_Repository
        {
            get { return resourceManager.GetString("Profiles_Repository", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to User name:.
        /// </summary>
        internal static string Profiles_User
        {
            get { return resourceManager.GetString("Profiles_User", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Password:.
        /// </summary>
        internal static string Profiles_Password
        {
            get { return resourceManager.GetString("Profiles_Password", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Use &amp;Windows authentication.
        /// </summary>
        internal static string Profiles_WindowsAuthentication
        {
            get { return resourceManager.GetString("Profiles_WindowsAuthentication", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to New profile.
        /// </summary>
        internal static string Profiles_NewName
        {
            get { return resourceManager.GetString("Profiles_NewName", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Toolbox.
        /// </summary>
        internal static string Toolbox_Title
        {
            get { return resourceManager.GetString("Toolbox_Title", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Remove &quot;{0}&quot; from the toolbox?.
        /// </summary>
        internal static string Toolbox_ConfirmDelete
        {
            get { return resourceManager.GetString("Toolbox_ConfirmDelete", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Test values:.
        /// </summary>
        internal static string Test_Values
        {
            get { return resourceManager.GetString("Test_Values", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Results:.
        /// </summary>
        internal static string Test_Results
        {
            get { return resourceManager.GetString("Test_Results", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Test.
        /// </summary>
        internal static string Test_Button
        {
            get { return resourceManager.GetString("Test_Button", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Edit Token....
        /// </summary>
        internal static string Token_Edit
        {
            get { return resourceManager.GetString("Token_Edit", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Token Editor.
        /// </summary>
        internal static string Token_EditorTitle
        {
            get { return resourceManager.GetString("Token_EditorTitle", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Token:.
        /// </summary>
        internal static string Token_Name
        {
            get { return resourceManager.GetString("Token_Name", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Value number:.
        /// </summary>
        internal static string Token_Index
        {
            get { return resourceManager.GetString("Token_Index", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Regular expression:.
        /// </summary>
        internal static string Token_RegularExpression
        {
            get { return resourceManager.GetString("Token_RegularExpression", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Format:.
        /// </summary>
        internal static string Token_Format
        {
            get { return resourceManager.GetString("Token_Format", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;All values.
        /// </summary>
        internal static string Token_AllValues
        {
            get { return resourceManager.GetString("Token_AllValues", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to &amp;Token Dialog....
        /// </summary>
        internal static string Token_Dialog
        {
            get { return resourceManager.GetString("Token_Dialog", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Tokens.
        /// </summary>
        internal static string Token_DialogTitle
        {
            get { return resourceManager.GetString("Token_DialogTitle", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to References.
        /// </summary>
        internal static string Script_References
        {
            get { return resourceManager.GetString("Script_References", Culture); }
        }

        /// <summary>
        /// Looks up a localized string similar to A {0} can&#x27;t hold a {1}..
        /// </summary>
        internal static string Script_CannotHold
        {
            get { return resourceManager.GetString("Script_CannotHold", Culture); }
        }
    }
}
