namespace Obnevio.Custom.Activities
{
    using Obnevio.Connection;
    using Obnevio.Connection.Lfso;
    using Obnevio.Workflow;
    using Obnevio.Workflow.ComponentModel;
    using System.ComponentModel.Design;
    using System.Workflow.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The activity used to execute against the LFSO version 9.0 database engine interations.
    /// </summary>
    public class ObnevioActivity90 : ObnevioActivityBase
    {
        /// <summary>
        /// Executes the base ObnevioActivity90 activity against the LFSO 9.0 database engine.
        /// </summary>
        /// <param name="executionContext">The parent execution context.</param>
        /// <param name="instanceId">The instance id.</param>
        /// <returns>The activity execution status.</returns>
        internal override ActivityExecutionStatus ExecuteInternal(ActivityExecutionContext executionContext, ref string instanceId)
        {
            ActivityExecutionStatus state = ActivityExecutionStatus.Closed;
                       
            // The connection and context are disposed when this method exits, whether it returns
            // or throws.
            using (Connection90 connection = CreateConnection(executionContext))
            {
                // Passed out by ref before any work, so Execute can close this connection after
                // repeated faults.
                instanceId = connection.ConnectionInformation.InstanceId;
                using (ObnevioExecutionContext90 context = GenerateExecutionContext(connection, executionContext))
                {
                    state = this.OnExecuteCode(context);
                    // A successful run resets the consecutive fault count used by the
                    // close-after-three-faults rule.
                    if (this.FaultCount != 0)
                    {
                        this.FaultCount = 0;
                    }

                    return state;
                }
            }
        }

        /// <summary>
        /// Creates the connection.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <returns>The created connection.</returns>
        protected virtual Connection90 CreateConnection(ActivityExecutionContext executionContext)
        {
            // Throws NullReferenceException when no profile matches ProfileId.
            ConnectionProfile profile = ConnectionProfile;            

            ConnectionInfo info = profile.ToConnectionInfo();
            info.ReadOnly = false;
            // Shared connections let activities reuse one session; this is why closing after
            // repeated faults is done through ConnectionManager.
            info.Shared = true;

            try
            {
                LFConnection lfconnection = LFConnection.OpenConnection(info, LfsoVersion.LFSO90);

                this.ProcessConnectionErrors(lfconnection);

                Connection90 connection = new Connection90(lfconnection);
            
                return connection;
            }
            catch (COMException comError)
            {
                // An LFSO COM error is rethrown as LFSOException; any other COM error is rethrown
                // unchanged.
                this.RethrowLFSOException(comError);
                throw;
            }
        }
        
        /// <summary>
        /// Gets the obnevio entry from entry information. 
        /// </summary>
        /// <param name="entryInformation">The entry information.</param>
        /// <param name="database">The database.</param>
        /// <param name="startActivity">The start activity.</param>
        /// <returns>The ILFEntry that was retrieved</returns>
        protected LFSO90Lib.ILFEntry GetEntryFromEntryInformation(EntryInformation82 entryInformation, LFSO90Lib.ILFDatabase database, OnWorkflowStarted startActivity)
        {
            return this.GetEntryFromEntryInformation(entryInformation, database, startActivity, EntryInformation82.EntryInformationProperty);
        }

        /// <summary>
        /// Called when [execute code].
        /// </summary>
        /// <param name="context">The context to use for the execution.</param>
        /// <returns>The activity execution status.</returns>
        protected virtual ActivityExecutionStatus OnExecuteCode(ObnevioExecutionContext90 context)
        {
            return ActivityExecutionStatus.Closed;
        }

        /// <summary>
        /// Gets the chosen obnevio entry from either the entry information, or starting activity / workflow definition object.
        /// </summary>
        /// <param name="entryInformation">The entry information to determine the bounded starting point.</param>
        /// <param name="database">The database associated with the bounded entryinformation / starting point.</param>
        /// <param name="startActivity">The workflow starting activity.</param>
        /// <param name="entryInformationProperty">The bounded dependency property for determining whether or not to resort to the starting activity.</param>
        /// <returns>The chosen entry.</returns>
        protected virtual LFSO90Lib.ILFEntry GetEntryFromEntryInformation(EntryInformation82 entryInformation, LFSO90Lib.ILFDatabase database, OnWorkflowStarted startActivity, DependencyProperty entryInformationProperty)
        {
            LFSO90Lib.ILFEntry entry = null;

            // It is possible for the entry information to be "SetAsMinimum", and the path / ID values left blank.
            if (entryInformation != null)
            {
                // The id is preferred over the path; with neither, the code falls through to the
                // starting entry.
                if (entryInformation.Id > 0)
                {
                    entry = database.GetEntryByID(entryInformation.Id);
                }
                else if (!string.IsNullOrEmpty(entryInformation.FullPath))
                {
                    entry = database.GetEntryByPath(entryInformation.FullPath);
                }
            }

            if (entry == null)
            {
                // In this case, this activity is not bounded, and the entry information is left undefined. It must be in a starting activity.
                bool bindingSet = this.IsBindingSet(entryInformationProperty);

                // If the bounded property is set, don't resort to the starting activity and throw.
                if (bindingSet || startActivity == null)
                {
                    throw WER.NewInvalidOperationException(
                        bindingSet ? WorkflowErrorCode.ErrorEntryInformationNotSpecified : WorkflowErrorCode.ErrorNoStartingEntryInformationSpecified);
                }

                entry = database.GetEntryByID(startActivity.EntryInformation.Id);
            }

            return entry;
        }

        /// <summary>
        /// Generates the execution context.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="context">The parent execution context.</param>
        /// <returns>The execution context for the activity code.</returns>
        private ObnevioExecutionContext90 GenerateExecutionContext(Connection90 connection, ActivityExecutionContext context)
        {
            LFSO90Lib.ILFDatabase database = connection.Repository;

            LFSO90Lib.ILFEntry entry = null;
            // GetEntry may return null when the ThrowError properties are overridden to false. In
            // that case, GetEntryByID below throws unless GenerateExecutionContextEntry is false.
            EntryInformation82 entryInformation = this.GetEntry(context);

            // Subclasses that return false get a context with a null entry and skip the repository
            // lookup.
            if (this.GenerateExecutionContextEntry)
            {
                entry = database.GetEntryByID(entryInformation.Id);
                this.LogEntryInfromation(entryInformation);
            }

            ObnevioExecutionContext90 executionContext = new ObnevioExecutionContext90(connection, entry, context);
            executionContext.EntryData = entryInformation;
            return executionContext;
        }
    }
}
