using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Obnevio.Connection;
using Obnevio.Connection.Lfso;
using LFSO80Lib;
using LFSO81Lib;
using LFSO82Lib;
using LFSO83Lib;
using LFSO90Lib;
using Obnevio.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Runtime.InteropServices;

namespace Obnevio.Workflow.ComponentModel
{
    /* 
     * This is an internal class. Do not inherit from it in a custom activity.
     */

    /// <summary>
    /// Information passed to methods of custom activities. This abstract class defines the base properties.
    /// </summary>
    public abstract class ObnevioExecutionContextBase : EventArgs, IDisposable
    {
        /// <summary>
        /// Constructors in this class hierarchy never set entry, so the Entry... properties throw
        /// NullReferenceException until EntryData is assigned.
        /// </summary>
        private ActivityExecutionContext workflowContext = null;
        private EntryInformation82 entry = null;
        private ConnectionInfo connectionInformation;
        private object activityEntry = null;
        private object connection = null;
        /// <summary>
        /// Weak references mean items collected before Dispose are skipped and this list never
        /// keeps them alive.
        /// </summary>
        private List<WeakReference> disposables = new List<WeakReference>();

        internal ObnevioExecutionContextBase(object connection, object activityEntry, ActivityExecutionContext context)
        {
            this.connection = connection;
            this.activityEntry = activityEntry;
            this.workflowContext = context;
        }

        /// <summary>
        /// The repository that the current activity is connected to.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // ConnectionInfo is assigned only when a connection was passed, so these
                // properties give its default values when there was none.
                return connectionInformation.Repository;
            }
        }

        /// <summary>
        /// The server that the current activity is connected to.
        /// </summary>
        public string ServerName
        {
            get
            {
                return connectionInformation.Server;
            }
        }

        /// <summary>
        /// The user name that the current activity is using to connect.
        /// </summary>
        public string UserName
        {
            get
            {
                return connectionInformation.User;
            }
        }

        /// <summary>
        /// The Obnevio entry ID of the entry that the activity is accessing.
        /// </summary>
        public int EntryId
        {
            get
            {
                return this.entry.Id;
            }
        }

        /// <summary>
        /// The name of the entry that the activity is accessing.
        /// </summary>
        public string EntryName
        {
            get
            {
                return this.entry.Name;
            }
        }

        /// <summary>
        /// The full-path of the entry that the current activity is accessing.
        /// </summary>
        public string EntryFullPath
        {
            get
            {
                return this.entry.FullPath;
            }
        }

        /// <summary>
        /// The path of the entry that the current activity is accessing without including its full path.
        /// </summary>
        public string EntryPath
        {
            get
            {
                return this.entry.Path;
            }
        }

        /// <summary>
        /// The unique identifier of the entry that the current activity is accessing.
        /// </summary>
        public Guid EntryGuid
        {
            get
            {
                return this.entry.Guid;
            }
        }

        /// <summary>
        /// The name of the repository that the current entry resides in.
        /// </summary>
        public string EntryRepository
        {
            get
            {
                return this.entry.Repository;
            }
        }

        /// <summary>
        /// The name of the server hosting the entry that the current activity is accessing.
        /// </summary>
        public string EntryServer
        {
            get
            {
                return this.entry.Server;
            }
        }

        /// <summary>
        /// The execution context of the activity.
        /// </summary>
        public ActivityExecutionContext Context
        {
            get
            {
                return this.workflowContext;
            }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <returns></returns>
        public ITokenService GetTokenService()
        {
            return Obnevio.Workflow.Activities.ActivityUtils.GetTokenService(this.Context);
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <returns></returns>
        public Activity GetRootActivity()
        {
            return Obnevio.Workflow.Activities.ActivityUtils.GetRootActivity(this.Context.Activity);
        }

        /// <summary>
        /// Gets the workflow execution context that is passed to the Execute method of the workflow activity.
        /// </summary>
        public ActivityExecutionContext WorkflowContext
        {
            get { return this.workflowContext; }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="disposableItem"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddDisposableItem(System.IDisposable disposableItem)
        {
            // Null items are ignored instead of being stored, which keeps the list free of empty
            // references.
            if (disposableItem == null)
                return;
            disposables.Add(new WeakReference(disposableItem));
        }

        internal ConnectionInfo ConnectionInfo
        {
            get { return this.connectionInformation; }
            set { this.connectionInformation = value; }
        }

        internal object ConnectionBase
        {
            get { return this.connection; }
            set { this.connection = value; }
        }

        internal object EntryBase
        {
            get { return this.activityEntry; }
            set { this.activityEntry = value; }
        }

        internal EntryInformation82 EntryData
        {
            get { return this.entry; }
            set { this.entry = value; }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The connection is closed when this context is disposed unless disposable is false, in
        /// which case the caller owns it.
        /// </summary>
        internal Obnevio.Connection.Lfso.LFConnection OpenConnection(ConnectionInfo information, bool disposable = true)
        {
            Obnevio.Connection.Lfso.LFConnection lfconnection = Obnevio.Connection.Lfso.LFConnection.OpenConnection(information);
            if (disposable)
                this.AddDisposableItem(lfconnection);
            return lfconnection;
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Iterates over a copy so that a Dispose call which adds to the list does not break
            // the loop.
            List<WeakReference> collectableDisposables = new List<WeakReference>(disposables);
            IDisposable disposable;
            foreach (WeakReference reference in collectableDisposables)
            {
                try
                {
                    // Skips targets that have already been collected.
                    if (reference == null || !reference.IsAlive)
                        continue;

                    disposable = reference.Target as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
                catch (Exception)
                {
                }
            }

            // Cleared so that a second Dispose does not dispose the same items again.
            disposables.Clear();
        }
    }

    /// <summary>
    /// Information passed to methods of version x of the custom activities.
    /// </summary>
    public class ObnevioExecutionContext90 : ObnevioExecutionContextBase
    {
        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="entry"></param>
        /// <param name="context"></param>
        public ObnevioExecutionContext90(Connection90 connection, LFSO90Lib.ILFEntry entry, ActivityExecutionContext context)
            : base(connection, entry, context)
        {
            // A null connection leaves ConnectionInfo unset and nothing registered for cleanup;
            // the entry is still stored.
            if (connection == null)
                return;

            this.AddDisposableItem(connection);
            ConnectionInfo = connection.ConnectionInformation;
        }

        /// <summary>
        /// The entry on which the activity is operating.
        /// </summary>
        public LFSO90Lib.ILFEntry Entry
        {
            get
            {
                return (LFSO90Lib.ILFEntry)EntryBase;
            }
        }

        /// <summary>
        /// The connection over which the activity will perform the operation.
        /// </summary>
        public Connection90 Connection
        {
            get
            {
                return (Connection90)ConnectionBase;
            }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The connection is disposed first and the entry afterwards; calling Dispose twice
            // disposes and releases the entry twice.
            base.Dispose(disposing);
            if (Entry != null)
            {
                Entry.Dispose();
                // Releases the runtime callable wrapper so the COM entry is freed now and not at
                // finalization.
                Marshal.ReleaseComObject(Entry);
            }
        }
    }
    /// <summary>
    /// Information passed to methods of version x of the custom activities.
    /// </summary>
    public class ObnevioExecutionContext80 : ObnevioExecutionContextBase
    {
        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="entry"></param>
        /// <param name="context"></param>
        public ObnevioExecutionContext80(Connection80 connection, LFSO80Lib.ILFEntry entry, ActivityExecutionContext context)
            : base(connection, entry, context)
        {
            if (connection == null)
                return;

            this.AddDisposableItem(connection);
            ConnectionInfo = connection.ConnectionInformation;
        }

        /// <summary>
        /// The entry on which the activity is operating.
        /// </summary>
        public LFSO80Lib.ILFEntry Entry
        {
            get
            {
                return (LFSO80Lib.ILFEntry)EntryBase;
            }
        }

        /// <summary>
        /// The connection over which the activity will perform the operation.
        /// </summary>
        public Connection80 Connection
        {
            get
            {
                return (Connection80)ConnectionBase;
            }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (Entry != null)
            {
                Entry.Dispose();
                Marshal.ReleaseComObject(Entry);
            }
        }
    }

    /// <summary>
    /// Information passed to methods of version x of the custom activities.
    /// </summary>
    public class ObnevioExecutionContext83 : ObnevioExecutionContextBase
    {
        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="entry"></param>
        /// <param name="context"></param>
        public ObnevioExecutionContext83(Connection83 connection, LFSO83Lib.ILFEntry entry, ActivityExecutionContext context)
            : base(connection, entry, context)
        {
            if (connection == null)
                return;

            this.AddDisposableItem(connection);
            ConnectionInfo = connection.ConnectionInformation;
        }

        /// <summary>
        /// The entry on which the activity is operating.
        /// </summary>
        public LFSO83Lib.ILFEntry Entry
        {
            get
            {
                return (LFSO83Lib.ILFEntry)EntryBase;
            }
        }

        /// <summary>
        /// The connection over which the activity will perform the operation.
        /// </summary>
        public Connection83 Connection
        {
            get
            {
                return (Connection83)ConnectionBase;
            }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (Entry != null)
            {
                Entry.Dispose();
                Marshal.ReleaseComObject(Entry);
            }
        }
    }
    /// <summary>
    /// Information passed to methods of version x of the custom activities.
    /// </summary>
    public class ObnevioExecutionContext81 : ObnevioExecutionContextBase
    {
        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="context"></param>
        public ObnevioExecutionContext81(Connection81 connection, LFSO81Lib.ILFEntry entry, ActivityExecutionContext context)
            : base(connection, entry, context)
        {
            if (connection == null)
                return;

            this.AddDisposableItem(connection);
            ConnectionInfo = connection.ConnectionInformation;
        }

        /// <summary>
        /// The entry on which the activity is operating.
        /// </summary>
        public LFSO81Lib.ILFEntry Entry
        {
            get
            {
                return (LFSO81Lib.ILFEntry)this.EntryBase;
            }
        }

        /// <summary>
        /// The connection over which the activity will perform the operation.
        /// </summary>
        public Connection81 Connection
        {
            get
            {
                return (Connection81)this.ConnectionBase;
            }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (Entry != null)
            {
                Entry.Dispose();
                Marshal.ReleaseComObject(Entry);
            }
        }
    }

    /// <summary>
    /// Information passed to methods of version x of the custom activities.
    /// </summary>
    public class ObnevioExecutionContext82 : ObnevioExecutionContextBase
    {
        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="entry"></param>
        /// <param name="context"></param>
        public ObnevioExecutionContext82(Connection82 connection, LFSO82Lib.ILFEntry entry, ActivityExecutionContext context)
            : base(connection, entry, context)
        {
            if (connection == null)
                return;

            this.AddDisposableItem(connection);
            ConnectionInfo = connection.ConnectionInformation;
        }

        /// <summary>
        /// The entry on which the activity is operating.
        /// </summary>
        public LFSO82Lib.ILFEntry Entry
        {
            get
            {
                return (LFSO82Lib.ILFEntry)EntryBase;
            }
        }

        /// <summary>
        /// The connection over which the activity will perform the operation.
        /// </summary>
        public Connection82 Connection
        {
            get
            {
                return (Connection82)ConnectionBase;
            }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (Entry != null)
            {
                Entry.Dispose();
                Marshal.ReleaseComObject(Entry);
            }
        }
    }
}
