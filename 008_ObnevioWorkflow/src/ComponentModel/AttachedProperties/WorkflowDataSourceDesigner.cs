using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Obnevio.Connection;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties.Design;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Options;
using Obnevio.Workflow.UI;
using Obnevio.Project.Data;
using Obnevio.Project.Data.Design;
using Obnevio.Project;
using Obnevio.Workflow;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Unlike the trustee directory designer this one also supports reassign, so activities can be
    /// pointed at another data source.
    /// </summary>
    public class WorkflowDataSourceDesigner : AttachedPropertyCollectionDesigner<WorkflowDataSource>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowDataSourceDesigner"/> class.
        /// </summary>
        public WorkflowDataSourceDesigner()
        {
            Flags = AttachedPropertyDesignerFlags.SupportsManage
                | AttachedPropertyDesignerFlags.SupportsSynchronize
                | AttachedPropertyDesignerFlags.SupportsReassign;
        }

        /// <summary>
        /// Used to get the name of the attached property.
        /// </summary>
        /// <value>The name of the property.</value>
        public override string PropertyName
        {
            get { return "WorkflowDataSourceCollection"; }
        }

        /// <summary>
        /// Used to categorize the types of attached properties.
        /// </summary>
        /// <value>The type of the attached property.</value>
        public override AttachedPropertyType ActivityPropertyType
        {
            get { return AttachedPropertyType.DataSource; }
        }

        /// <summary>
        /// Used to get the name of the activity property that should reference the attached properties.
        /// </summary>
        /// <value>The name of the activity property.</value>
        public override string ActivityPropertyName
        {
            get { return "DataSourceId"; }
        }

        /// <summary>
        /// Creates a collection that is used to store attached properties.
        /// Typically there is only one collection that needs to be contained
        /// by the attached property designer.
        /// </summary>
        /// <returns>An <see cref="IAttachedPropertyCollection"/> instance that serves as a collection contianer.</returns>
        public override IAttachedPropertyCollection CreateCollection()
        {
            return new WorkflowDataSourceCollection();
        }

        /// <summary>
        /// Synchronizes the current attached property items with those from the server, using the connection profile for the current workflow.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the synchronization is a success; otherwise, <c>false</c>.
        /// </returns>
        public override bool Manage(PropertyDesignerOptions options)
        {
            try
            {
                WorkflowConnection con = options.WorkflowConnection;
                // Only a connection created here is disposed; a connection from the options
                // belongs to the caller.
                bool disposable = (null == con);

                if (disposable)
                {
                    con = WorkflowConnection.CreateDefaultConnection();
                }

                try
                {
                    using (Obnevio.Workflow.UI.DataSourceManagerDialog dialog = new Obnevio.Workflow.UI.DataSourceManagerDialog(con))
                    {
                        dialog.ShowDialog(options.OwnerWindow);
                        Synchronize(options);
                        // Returns true after synchronizing so the canvas is refreshed; the finally
                        // block still disposes the connection first.
                        return true;
                    }
                }
                finally
                {
                    if (disposable)
                    {
                        con.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }

            return false;
        }

        /// <summary>
        /// Determines whether two property instances are equal to each other for the purpose of building a state snapshot.
        /// </summary>
        /// <param name="sourceProperty">The source property.</param>
        /// <param name="targetProperty">The target property.</param>
        /// <returns>
        /// 	<c>true</c> if the specified source property is equal; otherwise, <c>false</c>.
        /// </returns>
        protected override bool PropertiesAreEqual(WorkflowDataSource sourceProperty, WorkflowDataSource targetProperty)
        {
            // Names compare case-insensitively here, while trustee directory names are compared
            // case-sensitively.
            return sourceProperty.InternalId == targetProperty.InternalId
                 || String.Equals(sourceProperty.Name, targetProperty.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether two property instances are equal to each other for the purpose of server synchronization.
        /// </summary>
        /// <param name="sourceProperty">The source property.</param>
        /// <param name="targetProperty">The target property.</param>
        /// <param name="forServerSynchronization"><c>true</c> when the properties are being compared for synchronization to the server; <c>false</c> when comparing for other reasons.</param>
        /// <returns>
        /// If <paramref name="forServerSynchronization"/> is true, returns true if the two properties are equal and are meant to be the same item on the server. Otherwise, returns false.
        /// If <paramref name="forServerSynchronization"/> is false, returns <see cref="PropertiesAreEqual(WorkflowDataSource, WorkflowDataSource)"/>.
        /// </returns>
        /// <remarks>
        /// For example, a save or publish operation first tries to find data sources with the same name on the server using <see cref="PropertiesAreEqual(WorkflowDataSource, WorkflowDataSource)"/>.
        /// If such a data source is not found, this method is called to check whether a data source with the same ID can be found. If one is found, the local data source
        /// is updated with the server data source information. This method can also allow a data source name mismatch so that the local data source is updated with the name
        /// of the server data source.
        /// </remarks>
        protected override bool PropertiesAreEqual(WorkflowDataSource sourceProperty, WorkflowDataSource targetProperty, bool forServerSynchronization)
        {
            if (forServerSynchronization)
            {
                if (PropertiesAreEqual(sourceProperty, targetProperty))
                {
                    return true;
                }
                else if (sourceProperty.Id == targetProperty.Id)
                {
                    return true;
                }
                return false;
            }
            // Non-synchronization comparisons keep the base behaviour.
            return base.PropertiesAreEqual(sourceProperty, targetProperty, forServerSynchronization);
        }

        /// <summary>
        /// Gets the references from the server given the current host name.
        /// </summary>
        /// <param name="connection">The connection to reference to get the items.</param>
        /// <returns>An <see cref="List&lt;WorkflowDataSource&gt;"/> of available items.</returns>
        protected override List<WorkflowDataSource> GetAllLinkedPropertiesFromServer(WorkflowConnection connection)
        {
            List<WorkflowDataSource> returnVal = new List<WorkflowDataSource>();

            WorkflowDataSource workflowDataSource;
            foreach (DataSource dataSource in connection.Settings.DataSources.GetAllItems())
            {
                workflowDataSource = new WorkflowDataSource();
                workflowDataSource.Id = dataSource.Id;
                workflowDataSource.Name = dataSource.Name;
                // Info is null when the data source options carry no SourceInformation.
                workflowDataSource.Info = CreateSourceInformation(dataSource);
                returnVal.Add(workflowDataSource);
            }

            return returnVal;
        }

        /// <summary>
        /// Called after a server and local item are synchronized.
        /// </summary>
        /// <param name="localItem">The local item.</param>
        /// <param name="serverItem">The server item.</param>
        protected override void SynchronizeLocalItem(WorkflowDataSource localItem, WorkflowDataSource serverItem)
        {
            localItem.Info = serverItem.Info;

            // update the name as well
            localItem.Name = serverItem.Name;
            base.SynchronizeLocalItem(localItem, serverItem);
        }

        /// <summary>
        /// Gets a string representation of the attached properties.
        /// </summary>
        /// <returns>A window title bar "version" of the attached properties.</returns>
        protected internal override string GetSummaryOfAttachedProperties()
        {
            IAttachedPropertyCollection collection = GetReferencedProperties(true);

            if (collection.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendSummaryLine("{0}:", CommonWorkflowStrings.DataSources);

                string datasourceType, datasourceInfo;
                foreach (WorkflowDataSource current in collection)
                {
                    if (null == current.Info)
                    {
                        sb.AppendBulletLine("{0}", current.Name);
                        continue;
                    }
                    // The database name is the fallback label when the summary provider gives
                    // nothing usable.
                    datasourceType = current.Info.DatabaseName;
                    datasourceInfo = GetSummaryOfDataSourceInfo(current.Info);
                    if (!String.IsNullOrEmpty(datasourceInfo))
                    {
                        datasourceType = datasourceInfo;                        
                    }
                    sb.AppendBulletLine("{0} ({1})", current.Name, datasourceType);
                }

                return sb.ToString();
            }
            return base.GetSummaryOfAttachedProperties();
        }

        /// <summary>
        /// Joins source, host and authentication, leaving out empty parts and the parts the
        /// provider marks as not applicable; returns an empty string if none remain.
        /// </summary>
        private string GetSummaryOfDataSourceInfo(WorkflowDataSourceInfo info)
        {
            WorkflowDataSourceInfoSummaryProvider provider = new WorkflowDataSourceInfoSummaryProvider(info);
            
            List<string> parts = new List<string>();
            string part = provider.Source;
            if (!String.IsNullOrEmpty(part))
            {
                parts.Add(part);
            }
            if (provider.HasHost)
            {
                part = provider.Host;
                if (!String.IsNullOrEmpty(part))
                {
                    parts.Add(part);
                }
            }

            if (provider.AuthenticationRequired)
            {
                part = provider.Authentication;
                if (!String.IsNullOrEmpty(part))
                {
                    parts.Add(part);
                }
            }

            return String.Join(CommonWorkflowStrings.CommaSeperator, parts);
        }

        private WorkflowDataSourceInfo CreateSourceInformation(DataSource dataSource)
        {
            // The "as" cast yields null for other SourceInformation types, which leads to a null
            // Info.
            SourceInformation src = dataSource.GetDataSourceOptions().SourceInformation as SourceInformation;
            if (null != src)
            {
                WorkflowDataSourceInfo info = new WorkflowDataSourceInfo();
                info.HostName = src.HostName;
                info.DatabaseName = src.DatabaseName;
                info.ServerInstanceName = src.ServerInstanceName;
                info.UserName = src.UserName;
                info.SetFlag(WorkflowDataSourceInfoFlags.UseSSPI, src.UseSSPI);

                switch (src.DsnSource)
                {
                    case DataSourceType.Custom:
                        info.SetFlag(WorkflowDataSourceInfoFlags.DirectType, true);
                        // AdapterByType is set only when there is no custom adapter.
                        info.SetFlag(WorkflowDataSourceInfoFlags.ProviderNotSet, null == src.CustomAdapter);
                        if (null != src.CustomAdapter)
                        {
                            info.AdapterName = src.CustomAdapter.Description;
                            info.SetFlag(WorkflowDataSourceInfoFlags.ProviderNotFound, src.CustomAdapter.IsNotFoundProvider);
                        }
                        break;
                    case DataSourceType.ODBC:
                        info.SetFlag(WorkflowDataSourceInfoFlags.OdbcType, true);
                        // System and user DSN flags follow DsnType; for any other DSN type neither
                        // is set.
                        info.SetFlag(WorkflowDataSourceInfoFlags.SystemDSN, DSNType.System == src.DsnType);
                        info.SetFlag(WorkflowDataSourceInfoFlags.UserDSN, DSNType.User == src.DsnType);
                        break;
                    case DataSourceType.OLEDB:
                        info.SetFlag(WorkflowDataSourceInfoFlags.OleDbType, true);
                        break;
                    case DataSourceType.ISAM:
                        info.SetFlag(WorkflowDataSourceInfoFlags.ISAMDatasource, true);
                        break;
                    case DataSourceType.ORACLE:
                        info.SetFlag(WorkflowDataSourceInfoFlags.OracleDatasource, true);
                        break;
                }

                switch (src.LocationType)
                {
                    case LocationType.Server:
                        info.SetFlag(WorkflowDataSourceInfoFlags.CurrentServer, true);
                        break;
                    case LocationType.CurrentDatabase:
                        info.SetFlag(WorkflowDataSourceInfoFlags.CurrentDatabase, true);
                        break;
                    case LocationType.ExternalObject:
                        info.SetFlag(WorkflowDataSourceInfoFlags.ExternalObjectDatabase, true);
                        break;
                    case LocationType.CurrentUserProfile:
                        info.SetFlag(WorkflowDataSourceInfoFlags.CurrentUserProfile, true);
                        break;
                }

                // This runs after the switch, so an adapter type's display name overwrites a
                // custom adapter's description when both are present.
                if( null != src.AdapterType )
                {
                    info.AdapterName = src.AdapterType.DisplayName;
                }

                return info;
            }
            return null;
        }
    }
}
