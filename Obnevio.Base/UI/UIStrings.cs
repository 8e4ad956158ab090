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
    }
}
