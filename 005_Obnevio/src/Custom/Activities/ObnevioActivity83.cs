/*
 * Runs a custom activity against a repository opened with the 8.3 library. ExecuteInternal opens a
 * writable, shared connection and passes the connection's instance id back through the ref
 * argument. It then builds an ObnevioExecutionContext83 and hands it to OnExecuteCode, which
 * subclasses override. Entry lookups try a positive id, then a full path, and fall back to the
 * workflow's starting entry unless the entry information property is bound. Entry information
 * keeps the EntryInformation82 type, while the database and entry are LFSO83Lib types.
 */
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
using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Custom.Activities
{
    public class ObnevioActivity83 : ObnevioActivityBase
    {
        /// <summary>
        /// Disposal runs on the context first, then on the connection, even if OnExecuteCode
        /// throws. FaultCount is cleared only after a normal return, and the returned status is
        /// whatever OnExecuteCode reports.
        /// </summary>
        internal override ActivityExecutionStatus ExecuteInternal(ActivityExecutionContext executionContext, ref string instanceId)
        {
            ActivityExecutionStatus activityExecutionStatus = ActivityExecutionStatus.Closed;
            using (Connection83 connection = this.CreateConnection(executionContext))
            {
                // The check-connection value turns on termination checking for this connection
                // before the caller's id is overwritten with the connection's own.
                if (instanceId == ObnevioActivityBase.CheckConnectionInstanceId)
                {
                    connection.ConnectionInformation.CheckForTermination = true;
                    instanceId = string.Empty;
                }

                instanceId = connection.ConnectionInformation.InstanceId;
                using (Obnevio.Workflow.ComponentModel.ObnevioExecutionContext83 context = this.GenerateExecutionContext(connection, executionContext))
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
        /// Forces ReadOnly off and Shared on whatever the profile says. A COMException goes through
        /// RethrowLFSOException and, if that returns, is rethrown unchanged.
        /// </summary>
        protected virtual Connection83 CreateConnection(ActivityExecutionContext executionContext)
        {
            ConnectionProfile connectionProfile = ConnectionProfile;
            ConnectionInfo connectionInfo = connectionProfile.ToConnectionInfo();
            connectionInfo.ReadOnly = false;
            connectionInfo.Shared = true;
            try
            {
                LFConnection connection = LFConnection.OpenConnection(connectionInfo, LfsoVersion.Lfso830);
                this.ProcessConnectionErrors(connection);
                return new Connection83(connection);
            }
            catch (COMException e)
            {
                this.RethrowLFSOException(e);
                throw;
            }
        }

        /// <summary>
        /// Uses EntryInformation82's property for the binding check, the same as the other
        /// versions.
        /// </summary>
        protected LFSO83Lib.ILFEntry GetEntryFromEntryInformation(Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation,
                                                           LFSO83Lib.ILFDatabase database, OnWorkflowStarted startActivity)
        {
            
            return GetEntryFromEntryInformation(entryInformation, database, startActivity, Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty);
        }
        /// <summary>
        /// Ovverride to write the Custom Activity's logic.
        /// </summary>
        /// <remarks>The <see cref="Obnevio.Workflow.ComponentModel.ObnevioExecutionContext83"/> object
        /// provides a wrapper around all of the Obnevio objects and services you will need in order to
        /// perform your task.</remarks>
        protected virtual ActivityExecutionStatus OnExecuteCode(Obnevio.Workflow.ComponentModel.ObnevioExecutionContext83 context)
        {
            return ActivityExecutionStatus.Closed;
        }

        /// <summary>
        /// Example: with Id 0 and an empty FullPath no lookup is made. With no binding, the
        /// starting entry's id is used; with a binding on entryInformationProperty, the call throws
        /// with 472 instead. A null startActivity without a binding throws with 263.
        /// </summary>
        protected virtual LFSO83Lib.ILFEntry GetEntryFromEntryInformation(Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation,
                                                   LFSO83Lib.ILFDatabase database, OnWorkflowStarted startActivity,
                                                   DependencyProperty entryInformationProperty)
        {
            LFSO83Lib.ILFEntry entry = null;
            if (entryInformation != null)
            {
                if (entryInformation.Id > 0)
                {
                    entry = (LFSO83Lib.ILFEntry)database.GetEntryByID(entryInformation.Id);
                }
                else if (!string.IsNullOrEmpty(entryInformation.FullPath))
                {
                    entry = (LFSO83Lib.ILFEntry)database.GetEntryByPath(entryInformation.FullPath);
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
             
                entry = (LFSO83Lib.ILFEntry)database.GetEntryByID(startActivity.EntryInformation.Id);
            }

            return entry;
        }

        /// <summary>
        /// Only GenerateExecutionContextEntry decides whether a repository entry is loaded by id.
        /// EntryData is set either way, so OnExecuteCode can see the entry information even when
        /// the entry is null.
        /// </summary>
        private Obnevio.Workflow.ComponentModel.ObnevioExecutionContext83 GenerateExecutionContext(Connection83 connection, ActivityExecutionContext context)
        {
            LFSO83Lib.ILFDatabase database = connection.Repository;
            LFSO83Lib.ILFEntry entry = null;

            bool isActiveDoc = GenerateExecutionContextEntry;
            Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation = GetEntry(context);
            if (isActiveDoc)
            {
                entry = (LFSO83Lib.ILFEntry)database.GetEntryByID(entryInformation.Id);
                LogEntryInfromation(entryInformation);
            }

            Obnevio.Workflow.ComponentModel.ObnevioExecutionContext83 executionContext =
                new Obnevio.Workflow.ComponentModel.ObnevioExecutionContext83(connection, entry, context);
            executionContext.EntryData = entryInformation;
            return executionContext;
        }
    }
}
