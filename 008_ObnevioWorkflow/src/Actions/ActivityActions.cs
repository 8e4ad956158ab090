using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Connection;
using Obnevio.Connection.Lfso;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.DirectoryServices;
using Obnevio.Workflow.Objects.Options;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    /// <summary>
    /// Class that defines generic methods that can be used during design time by activities.
    /// </summary>
    public static class ActivityActions
    {
        #region Helpers

        /// <summary>
        /// Gets a value indicating whether a connection is established with the Web service.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                // Reads the shared default connection without creating one, so this check never
                // opens a new connection.
                WorkflowConnection connection = WorkflowConnection.DefaultConnection;
                return connection != null && connection.IsHealthy;
            }
        }

        #endregion

        #region Email Functions

        /// <summary>
        /// Gets the default email server.
        /// </summary>
        /// <returns>The default email server.</returns>
        public static EmailServer GetDefaultEmailServer()
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return connection.Settings.EmailServers.GetDefaultEmailServer();
            }
        }

        /// <summary>
        /// Gets all email servers.
        /// </summary>
        /// <returns>An enumerable containing the email servers. Empty if the connection has not been established.</returns>
        public static IEnumerable<EmailServer> GetEmailServers()
        {
            // The shared default connection is only read here and is not disposed, since it was
            // not created here.
            WorkflowConnection connection = WorkflowConnection.DefaultConnection;
            {
                if (connection == null)
                {
                    return new List<EmailServer>();
                }

                // A non-null connection always takes the Settings branch of the overload, so the
                // two methods do not call each other in a loop here.
                return GetEmailServers(connection);
            }
        }

        /// <summary>
        /// Gets all email servers.
        /// </summary>
        /// <param name="connection">The connection to use</param>
        /// <returns>An enumerable containing the email servers. Empty if the connection has not been established.</returns>
        public static IEnumerable<EmailServer> GetEmailServers(WorkflowConnection connection)
        {
            // A null connection falls back to the parameterless overload, which returns an empty
            // list when there is no default connection.
            if (connection != null)
            {
                return connection.Settings.EmailServers.GetAllItems();
            }
            else
            {
                return ActivityActions.GetEmailServers();
            }
        }

        #endregion

        #region Workflow Functions

        /// <summary>
        /// Gets all published workflows in the default connection.
        /// </summary>
        /// <returns>.</returns>
        public static IEnumerable<PublishedWorkflow> GetPublishedWorkflows()
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return connection.Database.GetAllPublishedWorkflows();
            }
        }

        /// <summary>
        /// Gets all published workflows in the connection specified by the given information
        /// </summary>
        public static IEnumerable<PublishedWorkflow> GetPublishedWorkflows(string server, string applicationName)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateConnection(server, applicationName))
            {
                // Only a connection that is both connected and healthy is queried; otherwise the
                // caller gets an empty list instead of an error.
                if (connection.IsConnected && connection.IsHealthy)
                {
                    return connection.Database.GetAllPublishedWorkflows();
                }
                else
                {
                    return new List<PublishedWorkflow>();
                }
            }
        }

        /// <summary>
        /// Gets a published workflow by its id
        /// </summary>
        /// <param name="server">Name of the server</param>
        /// <param name="applicationName">Application Name</param>
        /// <param name="id">Id of the workflow to retrieve</param>
        /// <returns>The workflow, or null if the workflow could not be found.</returns>
        public static PublishedWorkflow GetPublishedWorkflow(string server, string applicationName, int id)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateConnection(server, applicationName))
            {
                // The connection is disposed after the lookup, so the returned workflow must not
                // depend on it staying open.
                return ActivityActions.GetPublishedWorkflow(id, connection);
            }
        }

        /// <summary>
        /// Gets a published workflow by using its id
        /// </summary>
        /// <param name="workflowId">The id of the workflow to use.</param>
        /// <param name="connection">The connection to use.</param>
        /// <returns>The specified workflow, or <c>null</c> if the workflow could not be retrieved.</returns>
        public static PublishedWorkflow GetPublishedWorkflow(int workflowId, WorkflowConnection connection)
        {
            // Returns null instead of throwing when the connection is down, so callers must handle
            // null for both "not found" and "not connected".
            if (connection.IsConnected && connection.IsHealthy)
            {
                return connection.Database.GetPublishedWorkflow(workflowId);     
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the published workflow.
        /// </summary>
        /// <param name="workflowName">Name of the workflow.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>.</returns>
        public static PublishedWorkflow GetPublishedWorkflow(string workflowName, WorkflowConnection connection)
        {
            // Same rule as the id overload: an unhealthy or closed connection yields null rather
            // than an exception.
            if (connection.IsConnected && connection.IsHealthy)
            {
                return connection.Database.GetPublishedWorkflow(workflowName);
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Directory Functions

        /// <summary>
        /// Gets the trustee directories
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<TrusteeDirectory> GetTrusteeDirectories()
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return ActivityActions.GetTrusteeDirectories(connection);
            }
        }

        /// <summary>
        /// Gets all TrusteeDirectory objects available in the database
        /// </summary>
        /// <returns>An enumberable containing all the TrusteeDirectory objects
        /// in the database.</returns>
        public static IEnumerable<TrusteeDirectory> GetTrusteeDirectories(WorkflowConnection connection)
        {
            // Neither this method nor its callers check the connection, so a null connection
            // causes a NullReferenceException here.
            return connection.Settings.Directories.GetAllItems();
        }

        /// <summary>
        /// Gets the trustee directory with the given qualified name.
        /// </summary>
        /// <param name="name">Qualified name of TrusteeDirectory to look for.</param>
        /// <returns>.</returns>
        public static TrusteeDirectory GetTrusteeDirectory(string name)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return connection.Settings.Directories.GetItemByQualifiedName(name);
            }
        }

        /// <summary>
        /// Gets the trustee directory.
        /// </summary>
        /// <param name="directoryReference">The directory workflow trustee directory reference.</param>
        /// <returns>The found Trustee Directory or null if the directory could not be found.</returns>
        public static TrusteeDirectory GetTrusteeDirectory(WorkflowTrusteeDirectory directoryReference)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                // directoryReference is dereferenced directly, so a null reference throws before
                // any lookup.
                return connection.Settings.Directories.GetItemByQualifiedName(directoryReference.QualifiedName);
            }
        }

        /// <summary>
        /// Given the qualified name of a user or group, gets that user or group
        /// </summary>
        /// <param name="qualifiedName">Fully Qualified Name of the user or group to get.</param>
        /// <param name="directories">Directories to search on</param>
        /// <returns>The requested trustee given its full name.</returns>
        public static Trustee GetTrustee(string qualifiedName, IEnumerable<TrusteeDirectory> directories)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                // A null directory list means "search all directories"; an empty list is kept as
                // it is and finds nothing.
                if(directories == null)
                {
                    directories = ActivityActions.GetTrusteeDirectories(connection);
                }

                if (directories != null)
                {
                    // Directories are searched in order and the first match wins, so a name found
                    // in two directories resolves to the earlier one.
                    foreach (TrusteeDirectory directory in directories)
                    {
                        // The false argument is passed through to the directory lookup; a null
                        // result just moves on to the next directory.
                        Trustee trustee = directory.GetTrusteeByQualifiedName(qualifiedName, false);
                        if (trustee != null)
                        {
                            return trustee;
                        }
                    }
                }
            }
            // Also reached when no directory holds the name, so null means "not found" as well as
            // "no directories".
            return null;
        }

        /// <summary>
        /// Get a list of trustee through the given string.
        /// </summary>
        /// <param name="searchText">The search string.</param>
        /// <param name="directories">The directories.</param>
        /// <returns>Return the found list of trustee</returns>
        public static IList<TrusteeSearchResult> SearchForTrustee(string searchText, IEnumerable<TrusteeDirectory> directories)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                if (directories == null)
                {
                    directories = ActivityActions.GetTrusteeDirectories(connection);
                }

                // The null second argument is passed unchanged to TrusteeUtilites.Search.
                return TrusteeUtilites.Search(connection, null, searchText, directories);
            }
        }

        #endregion

        #region Attachments Functions

        /// <summary>
        /// Retrieves an attachment by the specified Id.
        /// </summary>
        /// <param name="attachmentId">The attachment Id.</param>
        /// <returns>The matching <see cref="Attachment"/> or null if one isn't found.</returns>
        public static Attachment GetAttachment(int attachmentId)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return connection.Settings.Attachments.GetItem(attachmentId);
            }
        }

        /// <summary>
        /// Retrieves an attachment by the specified Id.
        /// </summary>
        /// <param name="attachmentId">The attachment Id.</param>
        /// <param name="connection">The connection to the workflow server.</param>
        /// <returns>The matching <see cref="Attachment"/> or null if one isn't found.</returns>
        public static Attachment GetAttachment(WorkflowConnection connection, int attachmentId)
        {
            return connection.Settings.Attachments.GetItem(attachmentId);
        }   

        /// <summary>
        /// Creates an <see cref="Attachment"/> from a local file.
        /// </summary>
        /// <param name="filepath">The file path of the attachment.</param>
        /// <param name="name">The name of the attachment.</param>
        /// <returns>The created <see cref="Attachment"/>.</returns>
        public static Attachment CreateAttachment(string filepath, string name)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return ActivityActions.CreateAttachment(connection, filepath, name);
            }
        }

        /// <summary>
        /// Creates an <see cref="Attachment"/> from a local file.
        /// </summary>
        /// <param name="connection">The connection to the workflow server.</param>
        /// <param name="filepath">The file path of the attachment.</param>
        /// <param name="name">The name of the attachment.</param>
        /// <returns>The created <see cref="Attachment"/>.</returns>
        public static Attachment CreateAttachment(WorkflowConnection connection, string filepath, string name)
        {
            // The check is on the connection passed in, so no shared default connection is needed
            // when another connection is supplied.
            if (connection.IsHealthy)
            {
                Attachment output = connection.Settings.Attachments.ConstructNewItem();
                output.Name = name;
                // The file is only marked for upload here; the upload happens as part of Create
                // below.
                output.SetPendingFileUpload(filepath);

                output.Create();
                return output;
            }

            // Null means no attachment was created because the connection was unavailable.
            return null;
        }

        /// <summary>
        /// Gets all the attachments in the Web service.
        /// </summary>
        /// <returns>An enumerable contain the <see cref="Attachment"/>s available.</returns>
        public static IEnumerable<Attachment> GetAllAttachments()
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return ActivityActions.GetAllAttachments(connection);
            }
        }

        /// <summary>
        /// Gets all the attachments in the Web service.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>An enumerable contain the <see cref="Attachment"/>s available.</returns>
        public static IEnumerable<Attachment> GetAllAttachments(WorkflowConnection connection)
        {
            // A null connection is replaced by a new default connection through the parameterless
            // overload, which calls back here with a non-null value.
            if (connection == null)
            {
                return ActivityActions.GetAllAttachments();
            }

            if (connection.IsConnected)
            {
                return connection.Settings.Attachments.GetAllItems();
            }

            // no connection or settings are not loaded
            return new List<Attachment>();
        }
        #endregion

        #region Data Source
        /// <summary>
        /// Gets all data sources in the Web Service.
        /// </summary>
        /// <returns>A <see cref="IEnumerable{DataSource}"/> enumerable containing the data sources in the Web service.</returns>
        public static IEnumerable<DataSource> GetAllDataSources()
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return ActivityActions.GetAllDataSources(connection);
            }
        }

        /// <summary>
        /// Gets all data sources in the Web Service.
        /// </summary>
        /// <param name="connection">The connection to the workflow server.</param>
        /// <returns>A <see cref="IEnumerable{DataSource}"/> enumerable containing the data sources in the Web service.</returns>
        public static IEnumerable<DataSource> GetAllDataSources(WorkflowConnection connection)
        {
            // Order matters: a live connection is used first, a null one falls back to the default
            // connection, and a non-null but disconnected one gets an empty list.
            if (connection != null && connection.IsConnected)
            {
                return connection.Settings.DataSources.GetAllItems();
            }

            if (connection == null)
            {
                return ActivityActions.GetAllDataSources();
            }

            return new List<DataSource>();
        }

        /// <summary>
        /// Gets a data source that matches the specified id.
        /// </summary>
        /// <param name="dataSourceId">The id of the data source.</param>
        /// <param name="throwIfNotFound">Throw if the data source is not found.</param>
        /// <returns>The data source</returns>
        public static DataSource GetDataSource(int dataSourceId, bool throwIfNotFound = true)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return ActivityActions.GetDataSource(connection, dataSourceId, throwIfNotFound);
            }
        }

        /// <summary>
        /// Gets a data service that matches the specified name.
        /// </summary>
        /// <param name="dataSourceName">Name of the data source.</param>
        /// <param name="throwIfNotFound">Throw if the data source is not found.</param>
        /// <returns>The data source</returns>
        public static DataSource GetDataSource(string dataSourceName, bool throwIfNotFound = true)
        {
            using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
            {
                return ActivityActions.GetDataSource(connection, dataSourceName, throwIfNotFound);
            }
        }

        /// <summary>
        /// Gets a data source that matches the specified id.
        /// </summary>
        /// <param name="connection">The connection to use.</param>
        /// <param name="dataSourceId">The id of the data source.</param>
        /// <param name="throwIfNotFound">Throw if the data source is not found.</param>
        /// <returns>.</returns>
        public static DataSource GetDataSource(WorkflowConnection connection, int dataSourceId, bool throwIfNotFound = true)
        {
            // With throwIfNotFound false the lookup's own not-found result is returned; with true
            // a missing id raises an error instead.
            return connection.Settings.DataSources.GetItem(dataSourceId, throwIfNotFound);
        }

        /// <summary>
        /// Gets a data service that matches the specified name.
        /// </summary>
        /// <param name="connection">The connection to use.</param>
        /// <param name="dataSourceName">Name of the data source.</param>
        /// <param name="throwIfNotFound">Throw if the data source is not found.</param>
        /// <returns>.</returns>
        public static DataSource GetDataSource(WorkflowConnection connection, string dataSourceName, bool throwIfNotFound = true)
        {
            return connection.Settings.DataSources.GetItem(dataSourceName, throwIfNotFound);
        }
        #endregion

        #region Obnevio API Browsers
        /// <summary>
        /// Shows the browse for folder dialog using the given profile.
        /// </summary>
        /// <param name="profile">The connection profile to get the return value from.</param>
        /// <param name="currentFolder">The currently selected folder.</param>
        /// <param name="owner">The window that invokes the dialog.</param>
        /// <param name="activity">The activity that invokes the dialog.</param>
        /// <param name="returnId">If this value is true, the browse dialog will return
        /// the selected entry's Id instead of it's path.</param>
        /// <returns>The selected entry's Id if returnId is true, otherwise, its full path.
        /// If the user cancels, null is returned; on error the currentFolder argument is returned unchanged.</returns>
        public static string ShowFolderBrowser(
            ConnectionProfile profile,
            string currentFolder,
            IWin32Window owner = null,
            IActivityProxyEx activity = null,
            bool returnId = false)
        {
            FolderBrowserOptions options = new FolderBrowserOptions();
            options.ReturnId = returnId;
            options.InitialPath = currentFolder;
            options.ParentWindow = owner;
            if (owner != null)
            {
                // The dialog's reading direction is taken from the owner window so it matches
                // right-to-left layouts.
                options.RightToLeft = owner.GetRightToLeftSetting();
            }

            FolderBrowserResults results = ShowFolderBrowser(profile, options);
            // Order matters: success is checked first, then an error (which falls through to
            // return currentFolder), and only then a plain cancel returns null.
            if (results.Result == DialogResult.OK)
            {
                // With ReturnId set the entry id is turned into text, so the caller must parse it
                // back to a number.
                return options.ReturnId ? results.SelectedEntryId.ToString()
                    : results.SelectedPath;
            }
            else if (results.Error != null)
            {
                ShortErrorDialog.ShowDialog(results.Error, owner);
            }
            else if (results.Result == DialogResult.Cancel)
            {
                return null;
            }
            // Reached after an error or any result other than OK and Cancel, so the caller keeps
            // its previous value.
            return currentFolder;
        }

        /// <summary>
        /// Shows the browse for entries dialog using the given profile.
        /// </summary>
        /// <param name="profile">The connection profile to get the return value from.</param>
        /// <param name="currentFolder">The currently selected folder.</param>
        /// <param name="owner">The window that invokes the dialog.</param>
        /// <param name="activity">The activity that invokes the dialog.</param>
        /// <param name="returnId">If this value is true, the browse dialog will return
        /// the selected entry's Id instead of it's path.</param>
        /// <returns>The selected entry's Id if returnId is true, otherwise, its full path.
        /// If the user cancels, null is returned; on error the currentFolder argument is returned unchanged.</returns>
        public static string ShowEntryBrowser(
            ConnectionProfile profile,
            string currentFolder,
            IWin32Window owner = null,
            IActivityProxyEx activity = null,
            bool returnId = false)
        {
            FolderBrowserOptions options = new FolderBrowserOptions();
            options.ReturnId = returnId;
            // Unlike ShowFolderBrowser, documents as well as folders can be picked here.
            options.FoldersOnly = false;
            options.InitialPath = currentFolder;
            options.ParentWindow = owner;
            options.HelpTopic = "Browse Obnevio Entries";
            if (owner != null)
            {
                options.RightToLeft = owner.GetRightToLeftSetting();
            }

            FolderBrowserResults results = ShowFolderBrowser(profile, options);
            if (results.Result == DialogResult.OK)
            {
                return options.ReturnId ? results.SelectedEntryId.ToString()
                    : results.SelectedPath;
            }
            else if (results.Error != null)
            {
                ShortErrorDialog.ShowDialog(results.Error, owner);
            }
            else if (results.Result == DialogResult.Cancel)
            {
                return null;
            }
            return currentFolder;
        }

        /// <summary>
        /// Shows the folder browser.
        /// </summary>
        /// <param name="profile">The connection profile to get the return value from.</param>
        /// <param name="options">Folder Browser options to use.</param>
        /// <param name="activity">The activity to use.</param>
        /// <returns>.</returns>
        public static FolderBrowserResults ShowFolderBrowser(ConnectionProfile profile, FolderBrowserOptions options, IActivityProxyEx activity = null)
        {
            // Result starts as None so that a cancelled profile choice or an exception ends in the
            // "return currentFolder" path of the callers, not in the Cancel path.
            FolderBrowserResults output = new FolderBrowserResults()
                {
                    Result = DialogResult.None,
                    SelectedPath = options.InitialPath,
                };

            // The wait cursor covers the profile dialog and the connection open; finally always
            // restores it, even if an error is thrown.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                //
                //  Pick a connection profile
                //
                if (profile == null)
                {
                    using (ChooseConnectionProfileDialog connectionProfileDialog = new ChooseConnectionProfileDialog(activity))
                    {
                        // If the profile dialog is cancelled, profile stays null and the browser
                        // is never shown.
                        if (connectionProfileDialog.ShowDialogRtl(options.ParentWindow) == DialogResult.OK)
                        {
                            profile = connectionProfileDialog.SelectedConnectionProfile;
                        }
                    }
                }

                //
                //  Show the obnevio browse dialog
                //
                if (profile != null)
                {
                    using (LFConnection connection = LFConnection.OpenConnection(profile.ToConnectionInfo()))
                    {
                        // The cursor is reset before the modal browser opens so the user does not
                        // see a wait cursor while choosing.
                        Cursor.Current = Cursors.Default;
                        output = connection.Repository.ShowFolderBrowser(options);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are stored in the result instead of being thrown, so callers must
                // check Error themselves.
                output.Error = ex;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            return output;
        }
        #endregion
    }
}
