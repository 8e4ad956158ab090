namespace Obnevio.Workflow.Activities {

    /// <summary>
    /// Class used to store task operation results
    /// </summary>
    [System.Serializable]
    public class TaskResults {

        /// <summary>
        /// Initializes a new instance of the TaskResults class
        /// </summary>
        public TaskResults() {
            this.ResultObjects = new System.Collections.Generic.List<object>();
        }

        /// <summary>
        /// Gets or sets whether the results were directly obtained from executing a task operation
        /// </summary>
        public bool DirectlyExecuted { get; set; }

        /// <summary>
        /// Gets or sets the activity execution status of the task operation
        /// </summary>
        public System.Workflow.ComponentModel.ActivityExecutionStatus ExecutionStatus { get; set; }

        /// <summary>
        /// Gets or sets the critical error returned from the task activity
        /// </summary>
        public System.Exception CriticalError { get; set; }

        /// <summary>
        /// Get the result objects returned from the task activity
        /// </summary>
        public System.Collections.Generic.List<object> ResultObjects { get; protected set; }

        /// <summary>
        /// Gets or set whether the current task should be deleted
        /// </summary>
        public bool DeleteTask { get; set; }

        /// <summary>
        /// Gets or sets whether the task queue should be deleted
        /// </summary>
        public bool DeleteQueue { get; set; }

        /// <summary>
        /// Gets or sets whether the activity should be closed
        /// </summary>
        public bool CloseActivity { get; set; }

        /// <summary>
        /// Gets or sets whether to display the critical error
        /// </summary>
        public bool ThrowCriticalError { get; set; }

        /// <summary>
        /// Gets or sets the duration of the task operation
        /// </summary>
        public System.TimeSpan Duration { get; set; }

        /// <summary>
        /// Gets whether the task operation was run successfully and result objects exist
        /// </summary>
        public bool SuccessWithResults {
            get {
                // True only when there is no critical error and at least one result object. A
                // non-empty list alone is not enough.
                return ((this.CriticalError == null) 
                            && ((this.ResultObjects != null) 
                            && (this.ResultObjects.Count > 0)));
            }
        }

        /// <summary>
        /// Get the first result object of specified type from the result object collection
        /// </summary>
        /// <typeparam name="T">The generic type used to cast the result objects to</typeparam>
        /// <returns>The first result object of specified type, null otherwise</returns>
        public virtual T GetFirstResult<T>() {
            // Takes element 0 whatever its type; if it is not a T, the cast throws
            // InvalidCastException. Returns default(T) when there was a critical error or there
            // are no results.
            if (this.SuccessWithResults) {
                return ((T)(this.ResultObjects[0]));
            }

            return default(T);
        }

        /// <summary>
        /// Processes the WorkflowQueue returned from a task activity
        /// </summary>
        /// <param name="queue">The work flow queue returned from a task activity</param>
        /// <param name="context">The activity execution context</param>
        public virtual void ProcessWorkflowQueue(System.Workflow.Runtime.WorkflowQueue queue, System.Workflow.ComponentModel.ActivityExecutionContext context) {    
            // Replaces the result list, so results from any earlier call are dropped. The loop
            // drains the queue until Count is zero. Nested item collections append to the same
            // list through the overload below.
            this.ResultObjects = new System.Collections.Generic.List<object>();
            while ((queue.Count > 0)) {
                object item = queue.Dequeue();
                if ((item is Obnevio.Workflow.ComponentModel.ActivityQueueItemCollection)) {
                    Obnevio.Workflow.ComponentModel.ActivityQueueItemCollection coll = ((Obnevio.Workflow.ComponentModel.ActivityQueueItemCollection)(item));
                    this.ProcessWorkflowQueue(coll, context);
                }
                else if ((item is System.Exception)) {
                    // A bare exception on the queue is tracked as an error and is not added to the
                    // results.
                    this.TrackError(((System.Exception)(item)), context);
                }
                else {
                    this.ResultObjects.Add(item);
                }
            }
        }

        /// <summary>
        /// Processes the activity queue item collection returned from a task activity
        /// </summary>
        /// <param name="activityQueueItemCollection">The activity queue item collection from a task activity</param>
        /// <param name="context">The current activity execution context</param>
        public virtual void ProcessWorkflowQueue(Obnevio.Workflow.ComponentModel.ActivityQueueItemCollection activityQueueItemCollection, System.Workflow.ComponentModel.ActivityExecutionContext context) {
            System.Exception error;
            // Unlike the queue overload, this does not reset ResultObjects; items are appended.
            // HandleTaskQueueItem sees each item first and can claim it by returning true.
            foreach (Obnevio.Workflow.ComponentModel.ActivityQueueItem queueItem in activityQueueItemCollection) {
                if (!this.HandleTaskQueueItem(queueItem, context)) {
                    object data = queueItem.Data;
                    switch (queueItem.ItemType) {
                        case Obnevio.Workflow.ComponentModel.ActivityQueueItemType.Warning:
                            this.TrackWarning(queueItem.Data, context);    
                            break;
                        case Obnevio.Workflow.ComponentModel.ActivityQueueItemType.Information:
                            this.TrackInformation(queueItem.Data, context);    
                            break;
                        // A later termination reason replaces an earlier one. Data that is neither
                        // an exception nor a string leaves CriticalError unchanged.
                        case Obnevio.Workflow.ComponentModel.ActivityQueueItemType.TerminationReason:
                            if ((data is System.Exception)) {
                                this.CriticalError = ((System.Exception)(data));
                            }
                            else if ((data is string)) {
                                this.CriticalError = new System.InvalidOperationException(((string)(data)));
                            }

                            break;
                        case Obnevio.Workflow.ComponentModel.ActivityQueueItemType.ActivityError:
                            // Reset for each item because the variable is declared outside the
                            // loop. Data of any other type tracks nothing.
                            error = null;
                            if ((data is System.Exception)) {
                                error = ((System.Exception)(data));
                            }
                            else if ((data is string)) {
                                error = new System.InvalidOperationException(((string)(data)));
                            }

                            if ((error != null)) {
                                this.TrackError(error, context);
                            }

                            break;
                        case Obnevio.Workflow.ComponentModel.ActivityQueueItemType.Duration:
                            // Duration data of any other type is ignored, and Duration keeps its
                            // previous value.
                            if ((data is System.TimeSpan)) {
                                this.Duration = ((System.TimeSpan)(data));
                                context.TrackData("{23}", Duration);
                            }

                            break;
                        case Obnevio.Workflow.ComponentModel.ActivityQueueItemType.Unknown:
                        case Obnevio.Workflow.ComponentModel.ActivityQueueItemType.Object:
                        // Unknown and unrecognised item types are kept as results, null data
                        // included.
                        default:
                            this.ResultObjects.Add(data);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Executes the task activity queue item
        /// </summary>
        /// <param name="queueItem">The activity queue item</param>
        /// <param name="context">The execution context for the current activity</param>
        /// <returns>Task operations do not handle the queue items, always returns false</returns>
        protected virtual bool HandleTaskQueueItem(Obnevio.Workflow.ComponentModel.ActivityQueueItem queueItem, System.Workflow.ComponentModel.ActivityExecutionContext context) {
            // Regression check, run only when regression checks are active and the data implements
            // ILfSerializable. It saves the result to XML, loads that into a fresh instance made
            // through the parameterless constructor, and saves again. Both strings must match, and
            // the type must carry [Serializable].
            if ((Obnevio.Workflow.Activities.ActivityUtils.AreRegressionChecksActive(context.Activity) 
                        && (queueItem.Data is Obnevio.Serialization.ILfSerializable))) {
                Obnevio.Serialization.ILfSerializable data = queueItem.Data as Obnevio.Serialization.ILfSerializable;
                string xml = string.Empty;
                string xml2 = string.Empty;
                try {
                    xml = Obnevio.Serialization.LfSerializableExtensions.SaveXml(data, new Obnevio.Workflow.ComponentModel.RegressionServiceContainer());
                    Obnevio.Serialization.ILfSerializable newResult = System.Activator.CreateInstance(data.GetType()) as Obnevio.Serialization.ILfSerializable;
                    Obnevio.Serialization.LfSerializableExtensions.LoadXml(newResult, xml, null, new Obnevio.Workflow.ComponentModel.RegressionServiceContainer());
                    xml2 = Obnevio.Serialization.LfSerializableExtensions.SaveXml(newResult, new Obnevio.Workflow.ComponentModel.RegressionServiceContainer());
                    bool serialize = Obnevio.AttributeHelper.GetAttribute<System.SerializableAttribute>(queueItem.Data) != null; 
                    if (!string.Equals(xml, xml2)) {
                        // Index of the first differing character. It stays -1 when one string is a
                        // prefix of the other. Example: "abc" vs "abd" gives 2; "ab" vs "abc"
                        // gives -1.
                        int index = -1;
                        int i = 0;
                        for (; (i < xml.Length && (i < xml2.Length)); i++) {
                            if ((xml[i] != xml2[i])) {
                                index = i; break;
                            }
                        }

                        string workflowName = Obnevio.Workflow.Activities.ActivityUtils.GetRootActivity(context.Activity).Name;
                        throw new System.InvalidOperationException(string.Format("TaskResults xml for Activity '{0}' did not serialize correctly. Type = '{1}' Index = '{2}' Workflow = '{3}'", context.Activity.Name, data.GetType(), index, workflowName));
                    }

                    if ((!serialize)) {
                        throw new System.InvalidOperationException(string.Format("Task Result '{0}' needs to be serializable", queueItem.Data.GetType()));
                    }
                }
                catch (System.Exception error) {
                    // Failures are tracked under the error key with both XML strings attached and
                    // are never rethrown, so a failed check does not stop the item from being
                    // processed.
                    error.Data[@"Xml"] = xml;
                    error.Data[@"NewXml"] = xml2;
                    context.TrackData("{20}", error);
                }
            }

            // Always false, so every item also goes through the normal handling in
            // ProcessWorkflowQueue.
            return false;
        }

        /// <summary>
        /// Track the task activity information
        /// </summary>
        /// <param name="information">The information queue item from a task result</param>
        /// <param name="context">The execution context of the current activity</param>
        protected virtual void TrackInformation(object information, System.Workflow.ComponentModel.ActivityExecutionContext context) {
            context.TrackData("{22}", information);
        }

        /// <summary>
        /// Display and track the task activity warning
        /// </summary>
        /// <param name="warning">The warning queue item from a task result</param>
        /// <param name="context">The execution context of the current activity</param>
        protected virtual void TrackWarning(object warning, System.Workflow.ComponentModel.ActivityExecutionContext context) {
            // The cast gives null for string or other non-exception data. The warning is still
            // tracked as it came.
            Obnevio.Workflow.Activities.ActivityBase.WriteStandardDiagnosticData((warning as System.Exception), context.Activity, context);
            context.TrackData("{21}", warning);
        }

        /// <summary>
        /// Display and track the task activity error
        /// </summary>
        /// <param name="error">The error queue item from a task result</param>
        /// <param name="context">The execution context of the current activity</param>
        protected virtual void TrackError(object error, System.Workflow.ComponentModel.ActivityExecutionContext context) {
            Obnevio.Workflow.Activities.ActivityBase.WriteStandardDiagnosticData((error as System.Exception), context.Activity, context);
            context.TrackData("{20}", error);
        }
    }
}
