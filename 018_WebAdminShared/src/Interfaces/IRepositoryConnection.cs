using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// One connection to one repository. Every other interface is obtained through it, so each of
    /// those wrappers works within this connection's session and privileges. ConnectToRepository
    /// must succeed before any accessor is used.
    /// </summary>
    public interface IRepositoryConnection
    {
        /// <summary>
        ///     Connects to the Repository, throws an exception if the username, password, hostname or repository isn't valid
        /// </summary>
        /// <param name="repositoryname">Name of the repository</param>
        /// <param name="servername">Name of the server</param>
        /// <param name="username">Username of the user</param>
        /// <param name="password">Password of the user (plain text)</param>
        /// <param name="authType">Type of authentication to use</param>
        /// <param name="useSSL">Flag to determine if SSL should be used</param>
        void ConnectToRepository(string repositoryname, string servername, string username, string password,
            AuthType authType, bool useSSL);

        /// <summary>
        ///     Disconnects from the server, returns a value indicating if the disconnect was successful or not
        /// </summary>
        /// <returns>True if success, False if Error</returns>
        bool DisconnectRepository();

        /// <summary>
        ///     Checks to see if the password for the current user has expired
        /// </summary>
        bool PasswordHasExpired();

        /// <summary>
        ///     Returns the number of days left until a password expires
        /// </summary>
        /// <returns>Number of days left until password expiration</returns>
        int PasswordExpirationWarningDays();

        /// <summary>
        ///     Changes the password of the current user
        /// </summary>
        int ChangeaPassword(string oldPassword, string newPassword);

        /// <summary>
        ///     Retrieves an integer indicating the user privileges
        /// </summary>
        int RetrievePrivileges();

        /// <summary>
        ///     Gets an IRecycleBin wrapper for deleted entries in the repository
        /// </summary>
        /// <returns>An interface for the recycle bin that can be used to make database calls</returns>
        IRecycleBin RecycleBin();

        /// <summary>
        ///     Gets an IPublicStamp wrapper for the public stamps in the repository
        /// </summary>
        /// <returns>An interface for the PublicStamp that can be used to make database calls</returns>
        IPublicStamp PublicStamp();

        /// <summary>
        ///     Gets an ITag wrapper for the tags in the repository
        /// </summary>
        /// <returns>An interface for the Tag that can be used to make database calls</returns>
        ITag Tag();

        /// <summary>
        ///     Gets an IDocLink wrapper for the doclinks in the repository
        /// </summary>
        /// <returns>An interface for the DocLink that can be used to make database calls</returns>
        IDocLink DocLink();

        /// <summary>
        ///     Gets an ICheckoutDoc wrapper for the Checkout Docs in the repository
        /// </summary>
        /// <returns>An interface for the CheckoutDoc that can be used to make database calls</returns>
        ICheckoutDoc CheckoutDoc();

        /// <summary>
        ///     Gets an IRepositoryInfo wrapper for the IRepositoryInfo in the repository
        /// </summary>
        /// <returns>An interface for the IRepositoryInfo that can be used to make database calls</returns>
        IRepositoryInfo RepositoryInfo();

        /// <summary>
        ///     Gets an IVolume wrapper for the top volume in the repository
        /// </summary>
        /// <returns>An interface for the IVolume that can be used to make database calls</returns>
        IVolume Volume();

        /// <summary>
        ///     Gets an ITrustee wrapper for the top trustee (Everyone) in the repository
        /// </summary>
        /// <returns>An interface for the ITrustee that can be used to make database calls</returns>
        ITrustee Trustee();

        /// <summary>
        ///     Gets a IServerProfile wrapper for the directory services (Server Profiles) in the repository
        /// </summary>
        /// <returns>An interface for IServerProfile that can be used to make database calls</returns>
        IServerProfile ServerProfile();

        /// <summary>
        ///     Gets a ITrustee wrapper for the created trustee in the repository
        /// </summary>
        /// <returns>An interface for the ITrustee that can be used to make database calls</returns>
        ITrustee LFUser();

        /// <summary>
        ///     Gets a ITrustee wrapper for the created trustee in the repository
        /// </summary>
        /// <returns>An interface for the ITrustee that can be used to make database calls</returns>
        ITrustee LFGroup();

        /// <summary>
        ///     Gets a ITrustee wrapper for the created trustee in the repository
        /// </summary>
        /// <returns>An interface for the ITrustee that can be used to make database calls</returns>
        ITrustee LFWindows();

        /// <summary>
        ///     Gets a ITrustee wrapper for the created trustee in the repository
        /// </summary>
        /// <returns>An interface for the ITrustee that can be used to make database calls</returns>
        ITrustee LFLDAP();

        /// <summary>
        ///     Gets a ITrustee wrapper for the created trustee in the repository
        /// </summary>
        /// <returns>An interface for the ITrustee that can be used to make database calls</returns>
        ITrustee LFWindowsLDAP();

        /// <summary>
        ///     Gets a IRepositoryIndex wrapper for the server status of the repository
        /// </summary>
        /// <returns>An interface for the IRepositoryIndex that can be used to make database calls</returns>
        IRepositoryIndex ServerIndex();

        /// <summary>
        ///     Gets a ITemplate wrapper for the templates in the repository
        /// </summary>
        /// <returns>An interface for a template that can be used to make database calls</returns>
        ITemplate Template();

        /// <summary>
        ///     Gets a IField wrapper for the fields in the repository
        /// </summary>
        /// <returns>An interface for a field that can be used to make database calls</returns>
        IField Field();

        /// <summary>
        ///     Gets a IRepositoryOption wrapper for the repository options in the repository
        /// </summary>
        /// <returns>An interface for repository options that can be used to make database calls</returns>
        IRepositoryOption RepositoryOption();

        /// <summary>
        ///     Gets a IAuditing wrapper for the auditing options in the repository
        /// </summary>
        /// <returns>An interface for auditing that can be used to make database calls</returns>
        IAuditing Auditing();

        /// <summary>
        ///     Gets a ISession wrapper for the session in the repository
        /// </summary>
        /// <returns>An interface for session that can be used to make database calls</returns>
        ISession RepositorySession();

        /// <summary>
        ///     Gets a ILocation wrapper for the locations in the repository
        /// </summary>
        /// <returns>An interface for locations that can be used to make database calls</returns>
        ILocation Location();

        /// <summary>
        ///     Gets a ICycle wrapper for the cycles in the repository
        /// </summary>
        /// <returns>An interface for cycle that can be used to make database calls</returns>
        ICycle Cycle();

        /// <summary>
        ///     Gets a ICutoff wrapper for the cutoffs in the repository
        /// </summary>
        /// <returns>An interface for cutoff that can be used to make database calls</returns>
        ICutoff Cutoff();

        /// <summary>
        ///     Gets a IRetSchedule wrapper for the retention schedules in the repository
        /// </summary>
        /// <returns>An interface for retention schedule that can be used to make database calls</returns>
        IRetSchedule RetSchedule();

        /// <summary>
        ///     Gets a IEvent wrapper for the events in the repository
        /// </summary>
        /// <returns>An interface for event that can be used to make database calls</returns>
        IEvent Event();

        /// <summary>
        ///     Gets a IEntryLock wrapper for the entry locks in the repository
        /// </summary>
        /// <returns>An interface for entry lock that can be used to make database calls</returns>
        IEntryLock EntryLock();

        /// <summary>
        ///     Gets a ILongOperation wrapper for the long operations in the repository
        /// </summary>
        /// <returns>An interface for long operation that can be used to make database calls</returns>
        ILongOperation LongOperation();

        /// <summary>
        ///     Gets a IExtTable wrapper for the external tables in the repository
        /// </summary>
        /// <returns>An interface for external tables that can be used to make database calls</returns>
        IExtTable ExtTable();

        /// <summary>
        ///     Gets a IDynamicField wrapper for the dynamic fields in the repository
        /// </summary>
        /// <returns>An interface for dynamic fields that can be used to make database calls</returns>
        IDynamicField DynamicField();

        /// <summary>
        ///     Gets a ICertificateManagement wrapper for the certificates in the repository
        /// </summary>
        /// <returns>An interface for certificate management that can be used to make database calls</returns>
        ICertificateManagement CertificateManagement();

        /// <summary>
        ///     Gets a IClassificationLevel wrapper for the classification levels in the repository
        /// </summary>
        /// <returns>An interface for classification levels that can be used to make database calls</returns>
        IClassificationLevel ClassificationLevel();
    }
}
