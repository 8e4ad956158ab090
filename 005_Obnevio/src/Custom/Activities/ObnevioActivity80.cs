using Obnevio.Connection;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Custom.Activities;
using System.Workflow.ComponentModel;
using LFSO80Lib;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Workflow.Activities;

using System.ComponentModel;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Base functionality for a LF Activity
    /// 
    /// The execution logic for a LF activity &lt;b&gt;MUST&lt;/b&gt; be place in OnExecuteCode().  This method is passed 
    /// in an object that allows executing LF logic and allows the developer to not worry about the common implementation in all
    /// LF activities.  This class &lt;b&gt;DOES NOT&lt;/b&gt; completely simulate the stand alone activity since the activity
    /// will be a sub activity within a generated activity tree.
    /// </summary>
    public class ObnevioActivity80 : ObnevioActivityBase
    {

        internal override ActivityExecutionStatus ExecuteInternal(ActivityExecutionContext executionContext, ref string instanceId)
        {
            ActivityExecutionStatus status = ActivityExecutionStatus.Closed;
            using (Connection80 connection = CreateConnection(executionContext))
            {
                // The check-connection marker enables termination checking on this connection. The
                // empty string assigned after it is overwritten at once by the next line.
                if (instanceId == ObnevioActivityBase.CheckConnectionInstanceId)
                {
                    connection.ConnectionInformation.CheckForTermination = true;
                    instanceId = string.Empty;
                }
                // The caller always gets back the instance id of the connection actually used.
                instanceId = connection.ConnectionInformation.InstanceId;
                using (ObnevioExecutionContext80 context = GenerateExecutionContext(connection, executionContext))
                {
                    status = OnExecuteCode(context);
                    // Reached only when OnExecuteCode returns normally, so an exception leaves the
                    // fault count as it was.
                    if (FaultCount != 0)
                        FaultCount = 0;
                    return status;
                }
            }
        }

        /// <summary>
        /// Attempts to create a connection using the credentials specified in the properties of this activity
        /// if no credentials have been provided, an exception will be thrown.
        /// </summary>
        protected virtual Connection80 CreateConnection(ActivityExecutionContext executionContext)
        {
            ConnectionProfile connectionProfile = ConnectionProfile;
            ConnectionInfo info = connectionProfile.ToConnectionInfo();
            // Activities need write access on a connection shared between them, whatever the
            // profile says.
            info.ReadOnly = false;
            info.Shared = true;
            try
            {
                Obnevio.Connection.Lfso.LFConnection connection = Obnevio.Connection.Lfso.LFConnection.OpenConnection(info, LfsoVersion.Lfso80);
                // Connection errors are processed before the wrapper is created, so a failed open
                // never produces a Connection80.
                this.ProcessConnectionErrors(connection);
                return new Connection80(connection);
            }
            catch (COMException ex)
            {
                RethrowLFSOException(ex);
                // This runs only if RethrowLFSOException returns without throwing; the original
                // COM exception then propagates.
                throw;
            }
        }

        protected LFSO80Lib.ILFEntry GetEntryFromEntryInformation(Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation, LFSO80Lib.ILFDatabase database, OnWorkflowStarted startActivity)
        {
            return GetEntryFromEntryInformation(entryInformation, database, startActivity, Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty);
        }
    
       protected virtual ActivityExecutionStatus OnExecuteCode(ObnevioExecutionContext80 context)
		{
			return ActivityExecutionStatus.Closed;
		}

        /// <summary>
        /// Returns an entry, based on the property passed in
        /// </summary>
        protected virtual LFSO80Lib.ILFEntry GetEntryFromEntryInformation(Obnevio.Workflow.ComponentModel.EntryInformation82 entryInformation, LFSO80Lib.ILFDatabase database, OnWorkflowStarted startActivity, DependencyProperty entryInformationProperty)
        {
            LFSO80Lib.ILFEntry entry = null;
            if (entryInformation != null)
            {
                // A positive id takes precedence over the path; with a zero or negative id and an
                // empty path, no lookup happens here.
                if (entryInformation.Id > 0)
                {
                    entry = (LFSO80Lib.ILFEntry)database.GetEntryByID(entryInformation.Id);
                }
                else if (!string.IsNullOrEmpty(entryInformation.FullPath))
                {
                    entry = (LFSO80Lib.ILFEntry)database.GetEntryByPath(entryInformation.FullPath);
                }
            }
            // The start entry is a fallback only when the property is unbound; a bound property
            // that resolves to nothing is an error.
            if (entry == null)
            {
                bool property = IsBindingSet(entryInformationProperty);
                if (property ||
                    startActivity == null)
                {
                    if (property)
                    {
                        throw Obnevio.Workflow.WER.NewInvalidOperationException(472);
                    }
                    else
                    {
                        throw Obnevio.Workflow.WER.NewInvalidOperationException(263);
                    }
                }
                else
                {
                    entry = (LFSO80Lib.ILFEntry)database.GetEntryByID(startActivity.EntryInformation.Id);
                }
            }
            return entry;
        }

        ObnevioExecutionContext80 GenerateExecutionContext(Obnevio.Connection.Connection80 connection, ActivityExecutionContext context)
        {
            LFSO80Lib.ILFDatabase database = (LFSO80Lib.ILFDatabase)connection.Repository;
            bool generateExecutionContextEntry = GenerateExecutionContextEntry;

            LFSO80Lib.ILFEntry entry = null;
            // The entry data is always read, but the entry object is fetched only when
            // GenerateExecutionContextEntry is set; otherwise the context gets a null entry.
            EntryInformation82 entryData = GetEntry(context);

            if (generateExecutionContextEntry)
            {
                entry = (LFSO80Lib.ILFEntry)database.GetEntryByID(entryData.Id);
                LogEntryInfromation(entryData);
            }

            ObnevioExecutionContext80 executionContext = new ObnevioExecutionContext80(connection, entry, context);
            executionContext.EntryData = entryData;
            return executionContext;
        }

    }
}
