using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Named user licensing and device registration.
    /// </summary>
    public interface INamedUser
    {
        /// <summary>
        ///     Gets all of the webnameduser objects in the repository
        /// </summary>
        /// <returns>an array of all of the web named users object</returns>
        NamedUsersDevice[] GetContents(bool isAvante);

        /// <summary>
        ///     Determines if the repository has a LF or LDAP account
        /// </summary>
        /// <returns>False if the repository has a LF or LDAP Account</returns>
        bool HasLFNamedUsers(string repository);

        /// <summary>
        ///     Deletes webnameduser objects from a list of entries
        /// </summary>
        /// <param name="entryList">array of entries</param>
        void DeleteNamedUser(string[] entryList);

        /// <summary>
        ///     Edits the webnameduserstatus for the specified Sid
        /// </summary>
        /// <param name="Sid">Unique identifier of the named user</param>
        /// <param name="IsReadOnly">ReadOnly = true else ReadWrite = False</param>
        void EditNamedUser(string Sid, bool IsReadOnly);

        /// <summary>
        ///     Registers a new named user in the repository based off of the given parameters
        /// </summary>
        /// <param name="name">Name to be assigned to the registration</param>
        /// <param name="reposName">Repository being registered to</param>
        /// <param name="macAddr">MAC address of the current device</param>
        /// <param name="type">Device Type (PC, other)</param>
        /// <param name="readOnly">True if its ReadOnly, False if its ReadWrite</param>
        void RegisterNamedUser(string name, string reposName, string macAddr,
            NamedUsersDevicesType type, bool readOnly);

        /// <summary>
        ///     Looks up the Mac Address of a given machine
        /// </summary>
        /// <param name="machineName">machine name to lookup</param>
        /// <returns>Mac Address if found, empty string if not found</returns>
        string LookupMacAddr(string machineName);

        /// <summary>
        ///     Gets all of the repositories that can be registered
        /// </summary>
        /// <returns>An array of available repositories that have not be registered yet</returns>
        string[] GetAllRepos();

        /// <summary>
        ///     Pastes multiple named user objects based off of the clipboard object
        /// </summary>
        /// <param name="clipFieldObject">ClipboardObject that holds the web objects</param>
        void PasteAccounts(ClipboardObject clipFieldObject);
    }
}
