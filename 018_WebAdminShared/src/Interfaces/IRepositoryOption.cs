using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Repository option settings.
    /// </summary>
    public interface IRepositoryOption
    {
        /// <summary>
        ///     Determines if the current user has the configure settings privilege
        /// </summary>
        /// <returns>True if the user has privilege, false if user does not</returns>
        bool HasConfigureSettingsPrivileges();

        /// <summary>
        ///     Loads the Database information for the database options page
        /// </summary>
        /// <returns>database information wrapper object</returns>
        WebDatabaseInfo LoadDatabaseInfo();

        /// <summary>
        ///     Loads the repository options and populates a repository options wrapping object
        /// </summary>
        /// <returns>A repository options wrapping object</returns>
        WebRepositoryOption LoadRepositoryOptions();

        /// <summary>
        ///     Loads the display last login information for the Preferences tab on repository options
        /// </summary>
        /// <returns>Repository Options</returns>
        LastSessionLoginInfo LoadDisplayLastLogin();

        /// <summary>
        ///     Sets the repository information for the general repository options tab
        /// </summary>
        /// <param name="webOption">Web option object containing all the properties from the page</param>
        WebRepositoryOption SetRepositoryOptionsGeneral(WebRepositoryOption webOption);

        /// <summary>
        ///     Sets the Outlook Import Repository Options
        /// </summary>
        /// <param name="webOption">Web option object containing the Outlook import settings</param>
        /// <param name="isClear">Flag to determine if the settings should be cleared</param>
        /// <returns>A webrepositoryoption object</returns>
        WebRepositoryOption SetOutlookImport(WebRepositoryOption webOption, bool isClear);

        /// <summary>
        /// templateName selects whose field properties are returned.
        /// </summary>
        WebProperty[] GetFieldsProperty(string templateName);
    }
}
