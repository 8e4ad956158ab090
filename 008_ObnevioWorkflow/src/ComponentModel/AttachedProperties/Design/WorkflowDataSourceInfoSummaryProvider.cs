/*
 * Turns a WorkflowDataSourceInfo into display strings for a data-source summary: the source kind,
 * whether there is a host and what it is, and the authentication. Each property checks the info's
 * flags in a fixed order, so an info carrying several flags is classified by the first branch that
 * matches. HasHost and Host walk the same branch order, so they describe the same case. A null
 * info gives empty strings and false from HasHost, yet true from AuthenticationRequired.
 */
using Obnevio.Workflow.ComponentModel.BusinessProcess;
using Obnevio.Project.Data.Design;
using Obnevio.Workflow;
using Obnevio;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties.Design
{
    public class WorkflowDataSourceInfoSummaryProvider
    {
        /// <summary>
        /// May be null, and every getter checks it before reading flags.
        /// </summary>
        private WorkflowDataSourceInfo info;

        public WorkflowDataSourceInfoSummaryProvider(WorkflowDataSourceInfo dataSourceInfo)
        {
            this.info = dataSourceInfo;
        }

        /// <summary>
        /// Flags are checked in the order ConnectionString, SQLServer, OleDbType, OdbcType. If none
        /// is set, the source stays Unknown.
        /// </summary>
        public string Source
        {
            get
            {
                // Determine the source
                if (info != null)
                {
                    DataSourceType dataSource = DataSourceType.Unknown;
                    // The DSN kind starts as User and becomes System only for a connection-string
                    // source that also has the DSNType flag.
                    DSNType dsn = DSNType.User;

                    if (info.HasFlag(WorkflowDataSourceInfoFlags.ConnectionString))
                    {
                        dataSource = DataSourceType.Connection;

                        if (info.HasFlag(WorkflowDataSourceInfoFlags.DSNType))
                        {
                            dsn = DSNType.System;
                        }
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.SQLServer))
                    {
                        dataSource = DataSourceType.SqlServer;
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.OleDbType))
                    {
                        dataSource = DataSourceType.OleDb;
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.OdbcType))
                    {
                        dataSource = DataSourceType.ODBC;
                    }

                    if (dataSource == DataSourceType.Connection)
                    {
                        // A connection-string source shows the SqlServer display name followed by
                        // the DSN display name in parentheses, for example the System name when
                        // DSNType is set.
                        return string.Format("{0} ({1})", AttributeHelper.GetEnumDisplayName(DataSourceType.SqlServer), AttributeHelper.GetEnumDisplayName(dsn));
                    }
                    else if (dataSource == DataSourceType.Unknown)
                    {
                        // Sources with none of the four kind flags show the connection-string
                        // resource text.
                        return Resources.WorkflowDataSourceInfo_Summary_ConnectionString;
                    }
                    else if (!string.IsNullOrEmpty(info.AdapterName))
                    {
                        // The other kinds need an adapter name. Without one the getter falls
                        // through to an empty string.
                        return string.Format("{0} ({1})", info.AdapterName, AttributeHelper.GetEnumDisplayName(dataSource));
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this source is a host or not
        /// </summary>
        /// <value><c>true</c> if this instance has host; otherwise, <c>false</c>.</value>
        public bool HasHost
        {
            // A connection-string source has a host only if HostName is set. A direct-type source
            // has one unless its provider is not set or not found. A server-database source has
            // one whenever DatabaseName is set, with or without a host name. Either DSN flag
            // always counts as having a host.
            get
            {
                if (info != null)
                {
                    if (info.HasFlag(WorkflowDataSourceInfoFlags.ConnectionString))
                    {
                        return !string.IsNullOrEmpty(info.HostName);
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.DirectType))
                    {
                        if (info.HasFlag(WorkflowDataSourceInfoFlags.ProviderNotSet))
                        {
                            return false;
                        }
                        else if (info.HasFlag(WorkflowDataSourceInfoFlags.ProviderNotFound))
                        {
                            return false;
                        }

                        return true;
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.ServerDatabase))
                    {
                        if (!string.IsNullOrEmpty(info.HostName) &&
                            !string.IsNullOrEmpty(info.DatabaseName))
                        {
                            return true;
                        }
                        else if (string.IsNullOrEmpty(info.HostName) &&
                                 !string.IsNullOrEmpty(info.DatabaseName))
                        {
                            return true;
                        }
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.SystemDSN) ||
                             info.HasFlag(WorkflowDataSourceInfoFlags.UserDSN))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Gets the host.
        /// </summary>
        /// <value>The host.</value>
        public string Host
        {
            get
            {
                if (info != null)
                {
                    if (info.HasFlag(WorkflowDataSourceInfoFlags.ConnectionString))
                    {
                        // A connection-string source with an empty HostName falls through to the
                        // empty string at the end.
                        if (!string.IsNullOrEmpty(info.HostName))
                        {
                            return info.HostName;
                        }
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.DirectType))
                    {
                        if (info.HasFlag(WorkflowDataSourceInfoFlags.ProviderNotSet))
                        {
                            return string.Empty;
                        }
                        else if (info.HasFlag(WorkflowDataSourceInfoFlags.ProviderNotFound))
                        {
                            // A missing provider is shown as a message rather than an adapter
                            // name.
                            return Resources.WorkflowDataSourceInfo_Summary_ProviderNotFound;
                        }

                        return info.AdapterName;
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.ServerDatabase))
                    {
                        if (!string.IsNullOrEmpty(info.HostName) &&
                            !string.IsNullOrEmpty(info.DatabaseName))
                        {
                            // The database name is argument 0 of the host format and the host name
                            // is argument 1.
                            return string.Format(Resources.WorkflowDataSourceInfo_Summary_HostFormat, info.DatabaseName, info.HostName);
                        }
                        else if (string.IsNullOrEmpty(info.HostName) &&
                            !string.IsNullOrEmpty(info.DatabaseName))
                        {
                            return info.DatabaseName;
                        }
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.SystemDSN) ||
                                info.HasFlag(WorkflowDataSourceInfoFlags.UserDSN))
                    {
                        return info.DatabaseName;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether authentication is required for this source.
        /// </summary>
        /// <value>
        ///   <c>true</c> if authentication required; otherwise, <c>false</c>.
        /// </value>
        public bool AuthenticationRequired
        {
            // Authentication is needed unless the source is direct-type or a file path. A null
            // info is also treated as needing it.
            get
            {
                if (info != null)
                {
                    if (info.HasFlag(WorkflowDataSourceInfoFlags.DirectType) ||
                        info.HasFlag(WorkflowDataSourceInfoFlags.Filepath))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets the authentication.
        /// </summary>
        /// <value>The authentication.</value>
        public string Authentication
        {
            // A null info gives an empty string before AuthenticationRequired is consulted, even
            // though that property would return true. Otherwise the text is "not applicable",
            // Windows authentication when SSPI is used, or else the stored user name, which may
            // itself be empty.
            get
            {
                if (info != null)
                {
                    if (!AuthenticationRequired)
                    {
                        return Workflow.CommonWorkflowStrings.NotApplicable;
                    }
                    else if (info.HasFlag(WorkflowDataSourceInfoFlags.UseSSPI))
                    {
                        return Workflow.CommonWorkflowStrings.WindowsAuthentication;
                    }
                    else
                    {
                        return info.UserName;
                    }
                }

                return string.Empty;
            }
        }
    }
}
