namespace Obnevio.Project.Data.Design
{
    /// <summary>
    /// The kind of a data source.
    /// </summary>
    public enum DataSourceType
    {
        Unknown,
        /// <summary>A connection string of its own.</summary>
        Connection,
        SqlServer,
        OleDb,
        ODBC,
        OLEDB,
        ISAM,
        ORACLE,
        /// <summary>A data adapter of a third party.</summary>
        Custom
    }

    /// <summary>
    /// Whom an ODBC data source name belongs to.
    /// </summary>
    public enum DSNType
    {
        User,
        System
    }

    /// <summary>
    /// Where the database of a data source is.
    /// </summary>
    public enum LocationType
    {
        Server,
        CurrentDatabase,
        ExternalObject,
        CurrentUserProfile
    }

    /// <summary>
    /// A third-party data adapter a data source uses.
    /// </summary>
    public class CustomAdapterInfo
    {
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets whether the adapter stands for one that was not found.
        /// </summary>
        public bool IsNotFoundProvider { get; set; }
    }

    /// <summary>
    /// The type of data adapter a data source uses.
    /// </summary>
    public class AdapterTypeInfo
    {
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// What the designer knows of a data source: its kind, where it is and how it signs in.
    /// </summary>
    public class SourceInformation
    {
        public DataSourceType DsnSource { get; set; }

        public DSNType DsnType { get; set; }

        public LocationType LocationType { get; set; }

        public string HostName { get; set; }

        public string ServerInstanceName { get; set; }

        public string DatabaseName { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets whether the source signs in as the Windows user.
        /// </summary>
        public bool UseSSPI { get; set; }

        public CustomAdapterInfo CustomAdapter { get; set; }

        public AdapterTypeInfo AdapterType { get; set; }
    }
}
