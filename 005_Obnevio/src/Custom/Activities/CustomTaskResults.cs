/*
 * Gathers what a task reported back into one object. ProcessWorkflowQueue empties a workflow queue
 * and hands any ActivityQueueItemCollection to the second overload. That overload first offers
 * each item to HandleTaskQueueItem, and otherwise routes it by ItemType to the tracking hooks,
 * CriticalError, Duration or ResultObjects. Bare exceptions go to TrackError and every other
 * dequeued object becomes a result. Callers then read SuccessWithResults or GetFirstResult, and
 * subclasses change the routing by overriding HandleTaskQueueItem and the Track methods.
 */
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Contains the results reported from a task service.
    /// </summary>
    [Serializable]
    public class CustomTaskResults
    {
        public CustomTaskResults()
        {
            // Starting with an empty list lets SuccessWithResults and GetFirstResult be called
            // before any queue is processed without meeting a null list.
            ResultObjects = new List<object>();
        }

        /// <summary>
        /// Returns true if the activities were direclty executed
        /// </summary>
        public bool DirectlyExecuted { get; set; }

        /// <summary>
        /// Gets or sets the activity execution status.
        /// </summary>
        public ActivityExecutionStatus ExecutionStatus { get; set; }

        /// <summary>
        /// returns any critical error
        /// </summary>
        public Exception CriticalError { get; set; }
        /// <summary>
        /// Gets the result objects.
        /// </summary>
        public List<object> ResultObjects { get; protected set; }

        public bool DeleteTask { get; set; }

        public bool DeleteQueue { get; set; }

        public bool CloseActivity { get; set; }

        public bool ThrowCriticalError { get; set; }

        public TimeSpan Duration { get; set; }

        /// <summary>
        /// True only when no critical error is set and at least one result exists. Activity errors
        /// and warnings are only tracked, so they never make this false; here only a
        /// TerminationReason item or a directly set CriticalError does.
        /// </summary>
        public bool SuccessWithResults
        {
            get
            {
                return CriticalError == null && ResultObjects != null && ResultObjects.Count > 0;
            }
        }

        /// <summary>
        /// Gets the first result.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public virtual T GetFirstResult<T>()
        {
            // When SuccessWithResults is false this yields default(T), for example null for a
            // class or 0 for int. The cast unboxes exactly, so reading a boxed Int32 result as
            // long throws InvalidCastException.
            return SuccessWithResults ? (T)ResultObjects[0] : default(T);
        }

        public virtual void ProcessWorkflowQueue(WorkflowQueue queue, ActivityExecutionContext context)
        {
            // Each call starts a fresh list and discards earlier results. The collection overload
            // does not reset the list, so when it is called on its own it appends.
            ResultObjects = new List<object>();
            while (queue.Count > 0)
            {
                object item = queue.Dequeue();
                if (item is ActivityQueueItemCollection)
                {
                    ActivityQueueItemCollection activityQueueItemCollection = (ActivityQueueItemCollection)item;
                    // The collection's items are routed by type, and any results they yield join
                    // the same ResultObjects list this loop is building.
                    ProcessWorkflowQueue(activityQueueItemCollection, context);
                }
                else if (item is Exception)
                {
                    // A bare exception is only tracked; it does not set CriticalError.
                    TrackError(item, context);
                }
                else
                {
                    ResultObjects.Add(item);
                }
            }
        }

        public virtual void ProcessWorkflowQueue(ActivityQueueItemCollection activityQueueItemCollection, ActivityExecutionContext context)
        {
            foreach (ActivityQueueItem queueItem in activityQueueItemCollection)
            {
                // An item the hook claims skips all routing below, including being added to
                // ResultObjects.
                if (HandleTaskQueueItem(queueItem, context))
                {
                    continue;
                }

                object itemValue = queueItem.Data;

                switch (queueItem.ItemType)
                {
                    case ActivityQueueItemType.Warning:
                        TrackWarning(queueItem.Data, context);
                        break;
                    case ActivityQueueItemType.Information:
                        TrackInformation(queueItem.Data, context);
                        break;
                    // An Exception or a string becomes CriticalError, with the string wrapped in
                    // an InvalidOperationException; other data is ignored. A later termination
                    // item replaces an earlier one.
                    case ActivityQueueItemType.TerminationReason:
                        if (itemValue is Exception)
                        {
                            CriticalError = (Exception)itemValue;
                        }
                        else if (itemValue is string)
                        {
                            CriticalError = new InvalidOperationException((string)itemValue);
                        }
                        break;
                    case ActivityQueueItemType.ActivityError:
                        // Error data that is neither an Exception nor a string is dropped without
                        // being tracked.
                        Exception error = null;
                        if (itemValue is Exception)
                        {
                            error = (Exception)itemValue;
                        }
                        else if (itemValue is string)
                        {
                            error = new InvalidOperationException((string)itemValue);
                        }
                        if (error != null)
                        {
                            TrackError(error, context);
                        }
                        break;
                    case ActivityQueueItemType.Duration:
                        // Duration data that is not a TimeSpan is ignored, and Duration keeps its
                        // previous value.
                        if (itemValue is TimeSpan)
                        {
                            Duration = (TimeSpan)itemValue;
                            context.TrackData("{23}", Duration);
                        }
                        break;
                    // Object, Unknown and every other item type become results, including items
                    // whose Data is null, which still count toward SuccessWithResults.
                    case ActivityQueueItemType.Object:
                    case ActivityQueueItemType.Unknown:
                    default:
                        ResultObjects.Add(itemValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the TaskQueueItem and returns true if the item was handled.
        /// </summary>
        /// <param name="queueItem"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected virtual bool HandleTaskQueueItem(ActivityQueueItem queueItem, ActivityExecutionContext context)
        {
            // The base claims no items, so every item goes through the ItemType switch.
            return false;
        }

        /// <summary>
        /// Track the information in the queue.
        /// </summary>
        protected virtual void TrackInformation(object information, ActivityExecutionContext context)
        {
            context.TrackData("{22}", information);
        }

        /// <summary>
        /// Track the warning
        /// </summary>
        protected virtual void TrackWarning(object warning, ActivityExecutionContext context)
        {
            // A warning that is not an Exception reaches the diagnostic call as null through the
            // as cast, but TrackData still receives the original object.
            ActivityBase.WriteStandardDiagnosticData(warning as Exception, context.Activity, context);
            context.TrackData("{21}", warning);
        }

        /// <summary>
        /// Track the error
        /// </summary>
        protected virtual void TrackError(object error, ActivityExecutionContext context)
        {
            ActivityBase.WriteStandardDiagnosticData(error as Exception, context.Activity, context);
            context.TrackData("{20}", error);
        }
    }
}
