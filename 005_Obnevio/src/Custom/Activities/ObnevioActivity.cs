/*
 * Runs a custom workflow activity against a repository. ExecuteInternal opens a writable, shared
 * connection through CreateConnection and passes the connection's instance id back through the
 * caller's ref argument. It then builds an execution context with GenerateExecutionContext and
 * hands it to the overridable OnExecuteCode. ObnevioActivity82 and ObnevioActivity81 take the same
 * steps and differ only in the library version passed to OpenConnection and the entry and database
 * types they cast to. GetEntryFromEntryInformation resolves an entry by id, then by path, then
 * from the workflow's starting entry, which OnWorkflowStarted reads from the root activity's
 * dependency properties.
 */
using System;
using System.Drawing.Design;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32;
using System.Workflow.Activities;
using System.Workflow.Runtime;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel;
using Obnevio.Connection;
using Obnevio.Connection.Lfso;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using LfNode = Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfileCollection;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Subclasses override only OnExecuteCode; connecting, building the context and disposing both
    /// happen in this class.
    /// </summary>
    public class ObnevioActivity82 : ObnevioActivityBase
    {
        /// <summary>
        /// The connection and the execution context are both held in using blocks, so the context
        /// is disposed before the connection, and both are disposed even when OnExecuteCode throws.
        /// </summary>
        internal override ActivityExecutionStatus ExecuteInternal(ActivityExecutionContext executionContext, ref string instanceId)
        {
            ActivityExecutionStatus activityExecutionStatus = ActivityExecutionStatus.Closed;
            using (Connection82 connection = this.CreateConnection(executionContext))
            {
                // When the caller passes the base class's CheckConnectionInstanceId value, the
                // connection is flagged to check for termination before the id is replaced.
                if (instanceId == ObnevioActivityBase.CheckConnectionInstanceId)
                {
                    connection.ConnectionInformation.CheckForTermination = true;
                    instanceId = string.Empty;
                }

                // Whatever value came in, the caller always receives the connection's own instance
                // id through the ref argument.
                instanceId = connection.ConnectionInformation.InstanceId;
                using (Obnevio.Workflow.ComponentModel.ObnevioExecutionContext82 context = this.GenerateExecutionContext(connection, executionContext))
                {
                    activityExecutionStatus = this.OnExecuteCode(context);
                    // This is reached only when OnExecuteCode returned normally, so a completed
                    // run clears the fault count while a thrown exception leaves it unchanged.
                    if (this.FaultCount != 0)
                    {
                        this.FaultCount = 0;
                    }
                }
            }

            return activityExecutionStatus;

        }
        
        /// <summary>
        /// The profile is converted to ConnectionInfo and forced writable and shared whatever the
        /// profile's own settings are, then opened with the 8.2 library version and wrapped in
        /// Connection82.
        /// </summary>
        protected virtual Connection82 CreateConnection(ActivityExecutionContext executionContext)
        {
            ConnectionProfile connectionProfile = ConnectionProfile;
            ConnectionInfo connectionInfo = connectionProfile.ToConnectionInfo();
            connectionInfo.ReadOnly = false;
            connectionInfo.Shared = true;
            try
            {
                LFConnection connection = LFConnection.OpenConnection(connectionInfo, LfsoVersion.Lfso820);
                this.ProcessConnectionErrors(connection);
                return new Connection82(connection);
            }
            catch (COMException e)
            {
                // If RethrowLFSOException returns instead of throwing, the bare throw rethrows the
                // original COMException with its stack trace intact.
                this.RethrowLFSOException(e);
                throw;
            }
        }

        /// <summary>
        /// Convenience overload that passes EntryInformation82.EntryInformationProperty as the
        /// property whose binding decides whether a failed lookup throws.
        /// </summary>
        protected LFSO82Lib.ILFEntry GetEntryFromEntryInformation(Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation,
                                                           LFSO82Lib.ILFDatabase database, OnWorkflowStarted startActivity)
        {
            
            return GetEntryFromEntryInformation(entryInformation, database, startActivity, Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty);
        }
        /// <summary>
        /// Ovverride to write the Custom Activity's logic.
        /// </summary>
        /// <remarks>The <see cref="Obnevio.Workflow.ComponentModel.ObnevioExecutionContext82"/> object
        /// provides a wrapper around all of the Obnevio objects and services you will need in order to
        /// perform your task.</remarks>
        protected virtual ActivityExecutionStatus OnExecuteCode(Obnevio.Workflow.ComponentModel.ObnevioExecutionContext82 context)
        {
            return ActivityExecutionStatus.Closed;
        }

        /// <summary>
        /// Lookup order: a positive Id wins over FullPath, so Id 7 with any path reads entry 7, and
        /// Id 0 with a non-empty path reads by path. Null information, or Id 0 with an empty path,
        /// skips both lookups and goes straight to the fallback below.
        /// </summary>
        protected virtual LFSO82Lib.ILFEntry GetEntryFromEntryInformation(Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation,
                                                   LFSO82Lib.ILFDatabase database, OnWorkflowStarted startActivity,
                                                   DependencyProperty entryInformationProperty)
        {
            LFSO82Lib.ILFEntry entry = null;
            if (entryInformation != null)
            {
                if (entryInformation.Id > 0)
                {
                    entry = (LFSO82Lib.ILFEntry)database.GetEntryByID(entryInformation.Id);
                }
                else if (!string.IsNullOrEmpty(entryInformation.FullPath))
                {
                    entry = (LFSO82Lib.ILFEntry)database.GetEntryByPath(entryInformation.FullPath);
                }
            }
            
            // With no entry found, a binding on entryInformationProperty makes this throw with 472
            // instead of falling back. With no binding, the starting activity's entry is used, and
            // a null startActivity throws with 263.
            if (entry == null)
            {
                bool isBound = this.IsBindingSet(entryInformationProperty);
                if (isBound || startActivity == null)
                {
                    if (isBound)
                    {
                        throw Obnevio.Workflow.WER.NewInvalidOperationException(472);
                    }
                    else
                    {
                        throw Obnevio.Workflow.WER.NewInvalidOperationException(263);
                    }
                }
             
                // Reads the root activity's entry id at this moment through
                // OnWorkflowStarted.EntryInformation.
                entry = (LFSO82Lib.ILFEntry)database.GetEntryByID(startActivity.EntryInformation.Id);
            }

            return entry;
        }

        /// <summary>
        /// GetEntry runs every time, so EntryData is always set. The repository entry is fetched by
        /// id only when GenerateExecutionContextEntry is true; otherwise the context receives a
        /// null entry.
        /// </summary>
        private Obnevio.Workflow.ComponentModel.ObnevioExecutionContext82 GenerateExecutionContext(Connection82 connection, ActivityExecutionContext context)
        {
            LFSO82Lib.ILFDatabase database = connection.Repository;
            LFSO82Lib.ILFEntry entry = null;

            bool isActiveDoc = GenerateExecutionContextEntry;
            Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation = GetEntry(context);
            if (isActiveDoc)
            {
                entry = (LFSO82Lib.ILFEntry)database.GetEntryByID(entryInformation.Id);
                LogEntryInfromation(entryInformation);
            }

            Obnevio.Workflow.ComponentModel.ObnevioExecutionContext82 executionContext =
                new Obnevio.Workflow.ComponentModel.ObnevioExecutionContext82(connection, entry, context);
            executionContext.EntryData = entryInformation;
            return executionContext;
        }
    }
}
namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Same flow as ObnevioActivity82, but the connection is opened with the 8.1 library and the
    /// entry types come from LFSO81Lib. Entry information is still the 8.2 type.
    /// </summary>
    public class ObnevioActivity81 : ObnevioActivityBase
    {
        /// <summary>
        /// Same order as the 8.2 version: connect, apply the check-connection value, publish the
        /// instance id, run OnExecuteCode inside a disposable context, then clear FaultCount after
        /// a normal return.
        /// </summary>
        internal override ActivityExecutionStatus ExecuteInternal(ActivityExecutionContext executionContext, ref string instanceId)
        {
            ActivityExecutionStatus activityExecutionStatus = ActivityExecutionStatus.Closed;
            using (Connection81 connection = this.CreateConnection(executionContext))
            {
                if (instanceId == ObnevioActivityBase.CheckConnectionInstanceId)
                {
                    connection.ConnectionInformation.CheckForTermination = true;
                    instanceId = string.Empty;
                }

                instanceId = connection.ConnectionInformation.InstanceId;
                using (Obnevio.Workflow.ComponentModel.ObnevioExecutionContext81 context = this.GenerateExecutionContext(connection, executionContext))
                {
                    activityExecutionStatus = this.OnExecuteCode(context);
                    if (this.FaultCount != 0)
                    {
                        this.FaultCount = 0;
                    }
                }
            }

            return activityExecutionStatus;

        }
        
        /// <summary>
        /// Matches the 8.2 CreateConnection except that the connection is opened with the 8.1
        /// library version and wrapped in Connection81; COM failures go through the same rethrow
        /// path.
        /// </summary>
        protected virtual Connection81 CreateConnection(ActivityExecutionContext executionContext)
        {
            ConnectionProfile connectionProfile = ConnectionProfile;
            ConnectionInfo connectionInfo = connectionProfile.ToConnectionInfo();
            connectionInfo.ReadOnly = false;
            connectionInfo.Shared = true;
            try
            {
                LFConnection connection = LFConnection.OpenConnection(connectionInfo, LfsoVersion.Lfso810);
                this.ProcessConnectionErrors(connection);
                return new Connection81(connection);
            }
            catch (COMException e)
            {
                this.RethrowLFSOException(e);
                throw;
            }
        }

        protected LFSO81Lib.ILFEntry GetEntryFromEntryInformation(Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation,
                                                           LFSO81Lib.ILFDatabase database, OnWorkflowStarted startActivity)
        {
            
            // Like the 8.2 overload, the binding check uses the EntryInformation82 property.
            return GetEntryFromEntryInformation(entryInformation, database, startActivity, Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty);
        }
        /// <summary>
        /// Ovverride to write the Custom Activity's logic.
        /// </summary>
        /// <remarks>The <see cref="Obnevio.Workflow.ComponentModel.ObnevioExecutionContext81"/> object
        /// provides a wrapper around all of the Obnevio objects and services you will need in order to
        /// perform your task.</remarks>
        protected virtual ActivityExecutionStatus OnExecuteCode(Obnevio.Workflow.ComponentModel.ObnevioExecutionContext81 context)
        {
            return ActivityExecutionStatus.Closed;
        }

        /// <summary>
        /// Same id, then path, then starting-entry order as the 8.2 overload, with the same 472 and
        /// 263 throws; only the casts target LFSO81Lib types.
        /// </summary>
        protected virtual LFSO81Lib.ILFEntry GetEntryFromEntryInformation(Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation,
                                                   LFSO81Lib.ILFDatabase database, OnWorkflowStarted startActivity,
                                                   DependencyProperty entryInformationProperty)
        {
            LFSO81Lib.ILFEntry entry = null;
            if (entryInformation != null)
            {
                if (entryInformation.Id > 0)
                {
                    entry = (LFSO81Lib.ILFEntry)database.GetEntryByID(entryInformation.Id);
                }
                else if (!string.IsNullOrEmpty(entryInformation.FullPath))
                {
                    entry = (LFSO81Lib.ILFEntry)database.GetEntryByPath(entryInformation.FullPath);
                }
            }
            
            if (entry == null)
            {
                bool isBound = this.IsBindingSet(entryInformationProperty);
                if (isBound || startActivity == null)
                {
                    if (isBound)
                    {
                        throw Obnevio.Workflow.WER.NewInvalidOperationException(472);
                    }
                    else
                    {
                        throw Obnevio.Workflow.WER.NewInvalidOperationException(263);
                    }
                }
             
                entry = (LFSO81Lib.ILFEntry)database.GetEntryByID(startActivity.EntryInformation.Id);
            }

            return entry;
        }

        /// <summary>
        /// The entry is fetched only when GenerateExecutionContextEntry is set, while EntryData is
        /// assigned in every case.
        /// </summary>
        private Obnevio.Workflow.ComponentModel.ObnevioExecutionContext81 GenerateExecutionContext(Connection81 connection, ActivityExecutionContext context)
        {
            LFSO81Lib.ILFDatabase database = connection.Repository;
            LFSO81Lib.ILFEntry entry = null;

            bool isActiveDoc = GenerateExecutionContextEntry;
            Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation = GetEntry(context);
            if (isActiveDoc)
            {
                entry = (LFSO81Lib.ILFEntry)database.GetEntryByID(entryInformation.Id);
                LogEntryInfromation(entryInformation);
            }

            Obnevio.Workflow.ComponentModel.ObnevioExecutionContext81 executionContext =
                new Obnevio.Workflow.ComponentModel.ObnevioExecutionContext81(connection, entry, context);
            executionContext.EntryData = entryInformation;
            return executionContext;
        }
    }
}
namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// This class is a wrapper around the System.Workflow.ComponentModel.Activity.Root.GetValue that the user
    /// performs when using workflow code.
    /// </summary>
    public class OnWorkflowStarted
    {
        /// <summary>
        /// Excluded from runtime serialization. Every instance property below reads through this
        /// root activity, so the wrapper needs a non-null root.
        /// </summary>
        [NonSerialized]
        Activity rootActivity;

        public OnWorkflowStarted(Activity rootActivity)
        {
            this.rootActivity = rootActivity;
        }

        /// <summary>
        /// A reference to the dependency property containing the workflow information for the currently executing workflow.
        /// </summary>
        public static DependencyProperty WorkflowProperty
        {
            get { return Obnevio.Workflow.ObnevioWorkflowInformation.WorkflowInformationProperty; }
        }

        /// <summary>
        /// Exposes the profile collection property through the LfNode alias, which names
        /// WorkflowConnectionProfileCollection.
        /// </summary>
        public static DependencyProperty WorkflowProfilesProperty
        {
            get { return LfNode.ProfileCollectionProperty; }
        }

        /// <summary>
        /// A reference to the dependency property containing the entry information for the currently executing workflow.
        /// </summary>
        public static DependencyProperty EntryInformationProperty
        {
            get { return Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty; }
        }

        /// <summary>
        /// A reference to the dependency property containing user information for the currently executing workflow.
        /// </summary>
        public static DependencyProperty UserInformationProperty
        {
            get { return Obnevio.Workflow.ComponentModel.Initiator.InitiatorProperty; }
        }
        /// <summary>
        /// Read from the root activity on each access, so it reflects the value stored there now
        /// rather than one captured at construction.
        /// </summary>
        public Obnevio.Workflow.ComponentModel.EntryInformation82 EntryInformation
        {
            get
            {
                return (Obnevio.Workflow.ComponentModel.EntryInformation82)rootActivity.GetValue(Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty);
            }
        }

        /// <summary>
        /// The workflow information.
        /// </summary>
        public Obnevio.Workflow.ObnevioWorkflowInformation Workflow
        {
            get
            {
                return (Obnevio.Workflow.ObnevioWorkflowInformation)rootActivity.GetValue(Obnevio.Workflow.ObnevioWorkflowInformation.WorkflowInformationProperty);
            }
        }

        /// <summary>
        /// The user information of the user that started the workflow.
        /// </summary>
        public Obnevio.Workflow.ComponentModel.UserInformation UserInformation
        {
            get
            {
                // Returns null when no initiator is stored; otherwise each call builds a new
                // UserInformation from the initiator's name and SID.
                Initiator initiator = (Initiator)rootActivity.GetValue(Obnevio.Workflow.ComponentModel.Initiator.InitiatorProperty);
                if (initiator != null)
                {
                    return new Obnevio.Workflow.ComponentModel.UserInformation(initiator.Name, initiator.SID);
                }

                return null;
            }
        }

        /// <summary>
        /// Reads the root activity's value on every access, like EntryInformation, cast to the
        /// profile collection type.
        /// </summary>
        public Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfileCollection WorkflowProfiles
        {
            get
            {
                return (Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfileCollection)rootActivity.GetValue(Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfileCollection.ProfileCollectionProperty);
            }
        }
    }
}
