namespace Obnevio.Custom.Activities
{
    using Obnevio.ComponentModel;
    using Obnevio.Connection;
    using Obnevio.Connection.Lfso;
    using Obnevio.Workflow;
    using Obnevio.Workflow.Activities;
    using Obnevio.Workflow.ComponentModel;
    using Obnevio.Workflow.ComponentModel.AttachedProperties;
    using Obnevio.Workflow.Runtime;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Threading;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using System.Workflow.Runtime;

    /// <summary>
    /// This is the base of the base class for all Obnevio custom activities.
    /// It cannot be inherited outside of the library.
    /// Note that we version the base of the base class so that we don't have to break old activities if there is a change to the base class.
    /// </summary>
    public abstract class ObnevioActivityBase : Activity, IEventActivity, IActivityEventListener<QueueEventArgs>, IConnectionProfile
    {
        /// <summary>Depdendency Property for EntryInformation</summary>
        public static readonly DependencyProperty EntryInformationProperty = DependencyProperty.RegisterAttached(EntryInformationPropertyName, typeof(EntryInformation82), typeof(ObnevioActivityBase));

        /// <summary>
        /// The name of the <see cref="EntryInformationProperty">EntryInformation property</see>.
        /// </summary> 
        public const string EntryInformationPropertyName = "EntryInformation";

        /// <summary>Depdendency Property for <see cref="ProfileId"/>.</summary> 
        public static readonly DependencyProperty ProfileIdProperty = DependencyProperty.RegisterAttached(ProfileIdPropertyName, typeof(Guid), typeof(ObnevioActivityBase), new PropertyMetadata(DependencyPropertyOptions.Metadata));

        /// <summary>
        /// The name of the <see cref="ProfileIdProperty">ProfileId property</see>.
        /// </summary> 
        public const string ProfileIdPropertyName = "ProfileId";

        /// <summary>
        /// A connection to the repository with the FULLCONTROL right.
        /// </summary>
        protected static string CheckConnectionInstanceId = "{C124DFAE-AD18-4D55-A86F-476A5AA592F6}";

        /// <summary>
        /// Not serialized, so after the workflow is persisted and reloaded this cache is null again
        /// and CachedEntryInformation fills it from EntryInformation.
        /// </summary>
        [NonSerialized]
        private EntryInformation82 internalEntryInfo;

        /// <summary>
        /// Gets or sets the queue name.
        /// </summary>
        /// <value>The queue name.</value>
        IComparable IEventActivity.QueueName
        {
            get
            {
                // Exposes the Guid queue name as the IComparable key that the workflow runtime
                // uses to match queue items to this activity.
                return this.QueueName;
            }
        }

        /// <summary>
        /// Gets or sets the connection profile.
        /// </summary>
        /// <value>The connection profile.</value>
        [DesignerVisible(false)]
        [Browsable(false)]
        public virtual Guid ConnectionProfileId
        {
            get
            {
                return this.ProfileId;
            }

            set
            {
                this.ProfileId = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection profile.
        /// </summary>
        /// <value>The connection profile.</value>
        [DesignerVisible(false)]
        public virtual ConnectionProfile ConnectionProfile
        {
            get
            {
                // Null when the root holds no profile collection or no profile with ProfileId;
                // callers must handle a null ConnectionProfile.
                var profile = this.FindConnectionProfile();
                if (profile != null)
                {
                    return profile.GetProfile();
                }

                return null;
            }

            // The setter ignores the value; the profile always comes from ProfileId and the root's
            // profile collection.
            set
            {
            }
        }

        /// <summary>Get or set property values for <see cref="ProfileIdProperty"/>.</summary> 
        public virtual Guid ProfileId
        {
            get
            {
                return (Guid)base.GetValue(ProfileIdProperty);
            }

            set
            {
                this.SetValue(ProfileIdProperty, value);
            }
        }

        /// <summary>Dependency Property for EntryInformation. This gets propagated to this activitie's child activities. If left blank this value will default the entry information of the instance.</summary>
        public virtual EntryInformation82 EntryInformation
        {
            get
            {
                return (EntryInformation82)this.GetValue(EntryInformation82.EntryInformationProperty);
            }

            set
            {
                this.SetValue(EntryInformation82.EntryInformationProperty, value);
            }
        }

        /// <summary>Gets the user information based on the parent's user information. </summary>
        [DesignerVisible(false)]
        [Browsable(false)]
        public virtual UserInformation UserInformation
        {
            get
            {
                // Reads from a new OnWorkflowStarted wrapped around the root activity, so every
                // activity in one workflow sees the same user information.
                return this.FindStartActivity().UserInformation;
            }

            set 
            { 
                // Not implemented... setting the user information via the starting activity not the underlying activity
            }
        }

        /// <summary>
        /// Gets or sets the event subscription ID.
        /// </summary>
        /// <value>The event subscription ID.</value>
        [DesignerVisible(false)]
        [Browsable(false)]
        public virtual Guid EventSubscriptionId { get; set; }

        /// <summary>
        /// Gets or sets the fault count.
        /// </summary>
        /// <value>The fault count.</value>
        protected virtual int FaultCount { get; set; }

        /// <summary>
        /// Gets or sets the name of the queue.
        /// </summary>
        /// <value>The name of the queue.</value>
        protected virtual Guid QueueName { get; set; }

        /// <summary>
        /// Gets a value indicating whether [generate execution context entry].
        /// </summary>
        /// <value><c>true</c> if [generate execution context entry]; otherwise, <c>false</c>.</value>
        protected virtual bool GenerateExecutionContextEntry
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the internal entry info.
        /// </summary>
        /// <value>The internal entry info.</value>
        protected EntryInformation82 CachedEntryInformation
        {
            get
            {
                // Lazily filled on first read; once it holds a value, later changes to
                // EntryInformation are not seen until the cache is set again.
                if (this.internalEntryInfo == null)
                {
                    internalEntryInfo = this.EntryInformation;
                }

                return internalEntryInfo;
            }

            set
            {
                this.internalEntryInfo = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [throw error on null bound entry].
        /// </summary>
        /// <value><c>true</c> if [throw error on null bound entry]; otherwise, <c>false</c>.</value>
        protected virtual bool ThrowErrorOnNullBoundEntry
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [throw error on null starting entry].
        /// </summary>
        /// <value><c>true</c> if [throw error on null starting entry]; otherwise, <c>false</c>.</value>
        protected virtual bool ThrowErrorOnNullStartingEntry
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the start activity of the workflow.
        /// </summary>
        /// <param name="activity">The executing activity.</param>
        /// <returns>The <see cref="Activity">Activity</see> at the root of the workflow that triggered the workflow.</returns>
        public static Activity GetRootActivity(Activity activity)
        {
            return ActivityUtils.GetRootActivity(activity);
        }

        /// <summary>
        /// Records an error to the log.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="error">The error.</param>
        public static void TrackError(ActivityExecutionContext context, Exception error)
        {
            TrackError(context, error, false);
        }

        /// <summary>
        /// Records an error to the log.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="error">The error.</param>
        public static void TrackError(ActivityExecutionContext context, Exception error, bool isWarning)
        {
            string eventName = isWarning ? TrackSpecialItem.WarningTrackingId : TrackSpecialItem.ErrorTrackingId;
            context.TrackData(eventName, error);
        }

        /// <summary>
        /// Gets the first event subscription found.
        /// </summary>
        /// <param name="executingActivity">The executing activity.</param>
        /// <returns></returns>
        public static Guid GetFirstSubscription(Activity executingActivity)
        {
            return ActivityUtils.GetFirstSubscription(executingActivity);
        }

        /// <summary>
        /// Gets the connection profile.
        /// </summary>
        /// <param name="executingActivity">The executing activity.</param>
        /// <returns>The connection profile to use.</returns>
        public static ConnectionProfile GetConnectionProfile(Activity executingActivity)
        {
            ConnectionProfile connectionProfile = null;
            Activity activity = executingActivity;
            // Walks up the parent chain and stops at the first IConnectionProfile. If that
            // container returns null, the loop ends and null is returned without checking any
            // higher ancestors.
            while (activity != null && connectionProfile == null)
            {
                IConnectionProfile profileContainer = activity as IConnectionProfile;
                if (profileContainer != null)
                {
                    connectionProfile = profileContainer.ConnectionProfile;
                    activity = null;
                }
                else
                {
                    // Only activities that are not profile containers move upward; a container
                    // that yields null ends the loop through the null check instead.
                    activity = activity.Parent;
                }
            }

            return connectionProfile;
        }

        /// <summary>
        /// Gets the workflow property.
        /// </summary>
        /// <typeparam name="T">Type of the workflow property expected.</typeparam>
        /// <param name="executingActivity">The executing activity.</param>
        /// <param name="property">The property.</param>
        /// <returns>The workflow property</returns>
        public static T GetWorkflowProperty<T>(Activity executingActivity, DependencyProperty property)
        {
            Activity root = ObnevioActivityBase.GetRootActivity(executingActivity);
            // The cast throws InvalidCastException when the stored value is not a T, or
            // NullReferenceException when it is null and T is a value type.
            return (T)root.GetValue(property);
        }

        /// <summary>
        /// Gets the connection profile.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="profileId">The profile id.</param>
        /// <returns></returns>
        public static WorkflowConnectionProfile GetConnectionProfile(Activity activity, Guid profileId)
        {
            WorkflowConnectionProfile retVal = null;
            Activity root = GetRootActivity(activity);
            if (root != null)
            {
                // gets the workflow property that is a collection of connection profile
                WorkflowConnectionProfileCollection profiles = (WorkflowConnectionProfileCollection)
                                                               root.GetValue(WorkflowConnectionProfileCollection.ProfileCollectionProperty);

                // gets the profile with the given profile id
                if (profiles == null)
                {
                    // A root without a profile collection gives null, not an exception.
                    return null;
                }

                retVal = profiles.GetProfile(profileId);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the workflow queue.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="queueName">Name of the queue.</param>
        /// <returns>The workflow queue</returns>
        public static WorkflowQueue GetWorkflowQueue(ActivityExecutionContext context, IComparable queueName)
        {
            return GetWorkflowQueue(context, queueName, true);
        }

        /// <summary>
        /// Gets the workflow queue.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="queueName">Name of the queue.</param>
        /// <param name="createIfNotExist">create the queue if it does not exist</param>
        /// <returns>The workflow queue</returns>
        public static WorkflowQueue GetWorkflowQueue(ActivityExecutionContext context, IComparable queueName, bool createIfNotExist)
        {
            return GetWorkflowQueue(context, queueName, createIfNotExist, false);
        }

        /// <summary>
        /// Gets the workflow queue.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="queueName">Name of the queue.</param>
        /// <param name="createIfNotExist">create the queue if it does not exist</param>
        /// <param name="transactional">whether to make the queue transactional</param>
        /// <returns>The workflow queue</returns>
        public static WorkflowQueue GetWorkflowQueue(ActivityExecutionContext context, IComparable queueName, bool createIfNotExist, bool transactional)
        {
            WorkflowQueue queue = null;

            WorkflowQueuingService qService = context.GetService<WorkflowQueuingService>();
            // Without a queuing service, for example outside a running workflow, this returns null
            // even when createIfNotExist is true.
            if (qService != null)
            {
                if (qService.Exists(queueName))
                {
                    queue = qService.GetWorkflowQueue(queueName);
                }
                else if (createIfNotExist)
                {
                    queue = qService.CreateWorkflowQueue(queueName, transactional);
                }
            }

            return queue;
        }

        /// <summary>
        /// Safely deletes the workflow queue.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="queueName">Name of the queue.</param>
        public static void DeleteWorkflowQueue(ActivityExecutionContext context, IComparable queueName)
        {
            WorkflowQueuingService qService = context.GetService<WorkflowQueuingService>();
            if (qService != null)
            {
                qService.DeleteWorkflowQueue(queueName);
            }
        }

        /// <summary>
        /// Safely deletes the workflow queue.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="queueName">Name of the queue.</param>
        /// <param name="eventActivity">the custom activity</param>
        public static void DeleteWorkflowQueue(ActivityExecutionContext context, Obnevio.Workflow.Runtime.QueueName queueName, IActivityEventListener<QueueEventArgs> eventActivity)
        {
            WorkflowQueuingService qService = context.GetService<WorkflowQueuingService>();
            if (qService != null)
            {
                // The listener is unregistered before the queue is deleted, so the activity no
                // longer holds a subscription to a queue that is gone.
                if (eventActivity != null && qService.Exists(queueName))
                {
                    WorkflowQueue queue = qService.GetWorkflowQueue(queueName);
                    queue.UnregisterForQueueItemAvailable(eventActivity);
                }

                // Deleted whether or not a listener was given; a queue that does not exist is
                // passed through to the queuing service as well.
                qService.DeleteWorkflowQueue(queueName);
            }
        }

        /// <summary>
        /// Gets the starting activity.
        /// </summary>
        /// <param name="activity">The executing activity.</param>
        /// <returns>The <see cref="OnWorkflowStarted"/> activity used to start </returns>
        public static OnWorkflowStarted FindStartActivity(Activity activity)
        {
            return new OnWorkflowStarted(ActivityUtils.GetRootActivity(activity));
        }

        /// <summary>
        /// Finds the bound or starting entry information.
        /// </summary>
        /// <param name="activity">The executing activity.</param>
        /// <param name="defaultInformation">The default entry information to use.</param>
        /// <param name="entryInformationProperty">The entry information property.</param>
        /// <returns>The entry information to process events from</returns>
        public static EntryInformation82 ProcessEntryInformation(Activity activity, EntryInformation82 defaultInformation, DependencyProperty entryInformationProperty)
        {
            // An explicit default wins. A bound property also returns the default, even when that
            // is null, so a binding never falls back to the starting entry.
            if (activity == null || defaultInformation != null || activity.IsBindingSet(entryInformationProperty))
            {
                return defaultInformation;
            }

            OnWorkflowStarted starter = ObnevioActivityBase.FindStartActivity(activity);
            if (starter != null)
            {
                return starter.EntryInformation;
            }

            return null;
        }

        /// <summary>
        /// To retrieve the current activity from Runtime
        /// </summary>
        /// <returns>The current workflow activity</returns>
        public static Activity GetCurrentActivity()
        {
            Activity currentActivity = null;
            try
            {
                // ServiceEnvironment.CurrentActivity is non-public in System.Workflow.Runtime, so
                // it is reached through reflection. Any failure leaves the result null.
                Type serviceEnvironmentVariable = TypeGetter.GetType("System.Workflow.Runtime.ServiceEnvironment, System.Workflow.Runtime");
                var currentActivityProperties = serviceEnvironmentVariable.GetProperty("CurrentActivity", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

                currentActivity = (Activity)currentActivityProperties.GetValue(null, null);
            }
            catch
            {
                // no-op
            }

            return currentActivity;
        }

        /// <summary>
        /// Tracks a warning with the activity
        /// </summary>
        /// <param name="activity">The activity that is tracking data</param>
        /// <param name="messsage">message with warning</param>
        /// <param name="formatArgs">S system.object providing formatting parameters</param>
        /// <returns>true if the track operation succeeded otherwise false</returns>
        public static bool TrackWarning(Activity activity, string messsage, params object[] formatArgs)
        {
            try
            {
                if (formatArgs != null && formatArgs.Length > 0)
                {
                    // A malformed format string or argument mismatch keeps the unformatted message
                    // instead of failing the warning.
                    messsage = string.Format(messsage, formatArgs);
                }
            }
            catch
            {
                // no-op
            }

            if (activity == null)
            {
                // With no activity given, the activity the runtime is executing on this thread is
                // used, if there is one.
                activity = ObnevioActivityBase.GetCurrentActivity();
            }

            if (activity != null)
            {
                try
                {
                    Type activityType = activity.GetType();
                    // Activity.TrackData(string, object) is protected, so the lookup includes
                    // NonPublic members. If it is still not found, nothing is tracked, yet the
                    // method still returns true.
                    var trackMethodInfo = activityType.GetMethod("TrackData", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { typeof(string), typeof(object) }, null);
                    if (trackMethodInfo != null)
                    {
                        trackMethodInfo.Invoke(activity, new object[] { TrackSpecialItem.WarningTrackingId, messsage });
                    }

                    return true;
                }
                catch
                {
                    // no - op
                }
            }

            return false;
        }

        /// <summary>
        /// Subscribes for items on the Queue.
        /// </summary>
        /// <param name="parentContext">The parent context.</param>
        /// <param name="parentEventHandler">The parent event handler.</param>
        void IEventActivity.Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            // Each retry subscription needs a unique queue name; one is created on first use and
            // kept for later retries.
            if (this.QueueName == Guid.Empty)
            {
                this.QueueName = Guid.NewGuid();
            }

            WorkflowConnectionProfile profile = this.FindConnectionProfile();
            int delay = (int)(Obnevio.Workflow.ServerApplication.GetOptions()
                .GetServerOption(Workflow.ComponentModel.WorkflowServerOptionType.RetryableErrorDelayDefaultMinutes));
            // With a profile, the delay is the configured minutes times 60 seconds; for example, 5
            // minutes gives 300 seconds. Without a profile, the delay is a fixed 2 seconds.
            TimeSpan minuteDelay = new TimeSpan(0, 0, profile != null ? delay * 60 : 2);

            DateTime queueTime = DateTime.UtcNow + minuteDelay;

            WorkflowQueuingService queueingService = parentContext.GetService<WorkflowQueuingService>();
            TimerEventSubscription item = new TimerEventSubscription(this.QueueName, WorkflowInstanceId, queueTime);

            // The queue must exist and have its listener registered before the timer fires, or the
            // timer item would have nowhere to go.
            queueingService.CreateWorkflowQueue(((IEventActivity)this).QueueName, false).RegisterForQueueItemAvailable(parentEventHandler, QualifiedName);
            // The subscription id is saved so that Unsubscribe can find the queue and the timer
            // entry again.
            this.EventSubscriptionId = item.SubscriptionId;

            Activity root = ObnevioActivityBase.GetRootActivity(this);
            ((TimerEventSubscriptionCollection)root.GetValue(TimerEventSubscriptionCollection.TimerCollectionProperty)).Add(item);
        }

        /// <summary>
        /// Unsubscribes from items on the Queue.
        /// </summary>
        /// <param name="parentContext">The parent context.</param>
        /// <param name="parentEventHandler">The parent event handler.</param>
        void IEventActivity.Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            WorkflowQueuingService queueingService = parentContext.GetService<WorkflowQueuingService>();
            WorkflowQueue queue = null;

            // With no active subscription there is nothing to remove, so repeated Cancel or
            // Unsubscribe calls are harmless.
            if (this.EventSubscriptionId == Guid.Empty)
            {
                return;
            }

            try
            {
                // Looked up by EventSubscriptionId; a lookup failure is logged and the cleanup
                // below still runs with a null queue.
                queue = queueingService.GetWorkflowQueue(this.EventSubscriptionId);
            }
            catch (Exception error)
            {
                try
                {
                    WfLog.HandleExceptionDontCare(error);
                }
                catch (InvalidOperationException)
                {
                    // this is always thrown by WfLog when not in debug mode
                }
            }

            // Removes the timer item that has already been delivered, so the queue is empty before
            // it is deleted.
            if (queue != null && queue.Count != 0)
            {
                // normal, simply clear the queue
                queue.Dequeue();
            }

            Activity root = ObnevioActivityBase.GetRootActivity(parentContext.Activity);
            ((TimerEventSubscriptionCollection)root.GetValue(TimerEventSubscriptionCollection.TimerCollectionProperty)).Remove(this.EventSubscriptionId);

            if (queue != null)
            {
                queue.UnregisterForQueueItemAvailable(parentEventHandler);

                // Delete the queue now that we have finished subscribing.
                queueingService.DeleteWorkflowQueue(this.EventSubscriptionId);
            }

            // Cleared last, to mark that there is no subscription for the next Subscribe or
            // Unsubscribe.
            this.EventSubscriptionId = Guid.Empty;
        }

        /// <summary>
        /// Called when [event].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Workflow.ComponentModel.QueueEventArgs"/> instance containing the event data.</param>
        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            ActivityExecutionContext context = sender as ActivityExecutionContext;
            // Only when a subclass does not handle the queue event is it treated as a timer for a
            // delayed retry.
            if (!this.OnHandleQueueEvent(context, e.QueueName))
            {
                this.OnHandleObnevioErrorEvent(context, e.QueueName);
            }
        }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="executionContext">The parent execution context.</param>
        /// <returns>The status of the activity.</returns>
        protected sealed override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // This follows the behavior of our previous workflow engine, which would automatically retry certain
            // errors, catch it, and move on as necessary.
            try
            {
                // Starts empty so that ExecuteInternalWithCheck may fall back to the check
                // connection. The value is written back by ref, so the close below can see which
                // connection was used.
                string instanceId = string.Empty;
                try
                {
                    return this.ExecuteInternalWithCheck(executionContext, ref instanceId);
                }
                catch (COMException com)
                {
                    this.FaultCount++;

                    // From the third consecutive fault onward, the connection is closed so the
                    // next retry opens a new one. A successful run resets FaultCount to zero.
                    if (this.FaultCount >= 3 && !string.IsNullOrEmpty(instanceId))
                    {
                        ConnectionManager.CloseConnection(instanceId);
                    }

                    // An error that is not an LFSO error, or one that is not retryable, is
                    // rethrown; a retryable one leaves the activity Executing while it waits for
                    // the timer.
                    if (this.HandleIfLFSOException(executionContext, com) == ActivityExecutionStatus.Faulting)
                    {
                        throw;
                    }

                    // Executing with a retry timer registered; OnHandleObnevioErrorEvent runs
                    // Execute again when the timer fires.
                    return ActivityExecutionStatus.Executing;
                }
                catch (LFSOException lfsoError)
                {
                    this.FaultCount++;

                    if (this.FaultCount >= 3 && !string.IsNullOrEmpty(instanceId))
                    {
                        ConnectionManager.CloseConnection(instanceId);
                    }

                    if (this.ProcessLFSOException(executionContext, lfsoError) == ActivityExecutionStatus.Faulting)
                    {
                        throw;
                    }

                    return ActivityExecutionStatus.Executing;
                }
            }
            catch (Exception error)
            {
                this.LogException(error);
                // Every failure is passed to LogException before it reaches the workflow runtime's
                // fault handling.
                throw;
            }
        }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="executionContext">The parent execution context.</param>
        /// <param name="instanceId">The instance id of the connection created.</param>
        /// <returns>The status of the activity.</returns>
        private ActivityExecutionStatus ExecuteInternalWithCheck(ActivityExecutionContext executionContext, ref string instanceId)
        {
            // Only the first attempt, which has no connection id yet, may retry once with the
            // check connection.
            bool reconnect = string.IsNullOrWhiteSpace(instanceId);
            LFSOException lfsoError;

            try
            {
                return this.ExecuteInternal(executionContext, ref instanceId);
            }
            catch (COMException comError)
            {
                if (LFSOException.IsLFSOException(comError))
                {
                    lfsoError = new LFSOException(comError);
                    // Codes 790 and 9067 get one immediate retry using CheckConnectionInstanceId;
                    // any other code is rethrown.
                    if (lfsoError.ErrorCode == 790 || lfsoError.ErrorCode == 9067)
                    {
                        if (reconnect)
                        {
                            instanceId = CheckConnectionInstanceId;
                            // The retry is not wrapped, so a second failure goes straight to
                            // Execute's handlers.
                            return this.ExecuteInternal(executionContext, ref instanceId);
                        }
                    }
                }

                throw;
            }
            catch (LFSOException lfsoException)
            {
                if (lfsoException.ErrorCode == 790 || lfsoException.ErrorCode == 9067)
                {
                    if (reconnect)
                    {
                        instanceId = CheckConnectionInstanceId;
                        return this.ExecuteInternal(executionContext, ref instanceId);
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Executes the core of this activity.
        /// </summary>
        /// <param name="executionContext">The parent execution context.</param>
        /// <param name="instanceId">The instance id of the connection created.</param>
        /// <returns>The status of the activity.</returns>
        internal abstract ActivityExecutionStatus ExecuteInternal(ActivityExecutionContext executionContext, ref string instanceId);

        /// <summary>
        /// Finds the connection profile.
        /// </summary>
        /// <returns>The connection profile to use</returns>
        protected virtual WorkflowConnectionProfile FindConnectionProfile()
        {
            Activity start = ObnevioActivityBase.GetRootActivity(this);
            WorkflowConnectionProfileCollection profiles = (WorkflowConnectionProfileCollection)start.GetValue(WorkflowConnectionProfileCollection.ProfileCollectionProperty);

            if (profiles != null)
            {
                // The profile is chosen by ProfileId; an unknown id returns null, which turns off
                // the delayed retry.
                WorkflowConnectionProfile profile = profiles.GetProfile(this.ProfileId);
                if (profile != null)
                {
                    return profile;
                }
            }

            return null;
        }

        /// <summary>
        /// Generates the subscription id.
        /// </summary>
        /// <param name="connectionProfile">The connection profile.</param>
        /// <param name="rootActivity">The root activity.</param>
        /// <returns>A subscription identifier based on the current thread.</returns>
        protected virtual string GetSubscriptionId(WorkflowConnectionProfile connectionProfile, Activity rootActivity)
        {
            // The id depends only on the calling thread, so two calls on the same thread return
            // the same id.
            return Thread.CurrentThread.ManagedThreadId.ToString();
        }

        /// <summary>
        /// Gets a reference to the starting activity.
        /// </summary>
        /// <returns>Returns a <see cref="OnWorkflowStarted">OnWorkflowStarted</see> activity.</returns>
        protected virtual OnWorkflowStarted FindStartActivity()
        {
            return new OnWorkflowStarted(ObnevioActivityBase.GetRootActivity(this));
        }

        /// <summary>
        /// Tracks an exception in a composite custom activity.
        /// </summary>
        /// <param name="error">The error to log.</param>
        protected virtual void LogException(Exception error)
        {
            // no-op
        }

        /// <summary>
        /// Logs the entry infromation to the workflow's logfile.
        /// </summary>
        /// <param name="entryInformation">The entry information.</param>
        protected virtual void LogEntryInfromation(EntryInformation82 entryInformation)
        {
            if (entryInformation == null)
            {
                return;
            }

            // Adds the entry to the tracking data so the log shows which entry this step
            // processed.
            this.TrackData(TrackSpecialItem.EntryTrackingId, entryInformation);
        }
        
        /// <summary>
        /// Handles the LFSO exception.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="error">The error.</param>
        /// <returns>false if the workflow engine is to simply continue executing</returns>
        protected ActivityExecutionStatus HandleIfLFSOException(ActivityExecutionContext executionContext, COMException error)
        {
            // all Obnevio exceptions in .NET are simply COMExceptions with structured error objects.
            if (LFSOException.IsLFSOException(error))
            {
                LFSOException lfsoError = new LFSOException(error);
                return this.ProcessLFSOException(executionContext, lfsoError);
            }
            else
            {
                return ActivityExecutionStatus.Faulting;
            }
        }

        /// <summary>
        /// Processes the LFSO exception.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="lfsoError">The error.</param>
        /// <returns>false if the workflow engine is to simply continue executing</returns>
        protected ActivityExecutionStatus ProcessLFSOException(ActivityExecutionContext executionContext, LFSOException lfsoError)
        {
            WorkflowConnectionProfile profile = this.FindConnectionProfile();

            string retryableCodeString = (string)ServerApplication.GetOptions().GetServerOption(Obnevio.Workflow.ComponentModel.WorkflowServerOptionType.RetryableErrorCodes);
            // The option is a semicolon-separated list, for example "790; 9067;abc", which yields
            // 790 and 9067. Blank and non-numeric parts are skipped.
            string[] retryableCodes = retryableCodeString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> retryableCodeList = new List<int>();
            foreach (string codeString in retryableCodes)
            {
                int code;
                if (int.TryParse(codeString.Trim(), out code))
                {
                    retryableCodeList.Add(code);
                }
            }

            // A retry needs both a profile and a listed code; otherwise the error is thrown, which
            // leads to the Faulting path in Execute.
            if (profile != null && this.IsRetryableError(retryableCodeList, lfsoError))
            {
                ((IEventActivity)this).Subscribe(executionContext, this);
                this.TrackData(TrackSpecialItem.WarningTrackingId, lfsoError);
                return ActivityExecutionStatus.Executing;
            }
            else
            {
                // A throw statement here resets the original stack trace of lfsoError.
                throw lfsoError;
            }
        }

        /// <summary>
        /// Determines whether the specific error is retryable.
        /// </summary>
        /// <param name="retryableCodes">A list of error codes that should be considered retryable.</param>
        /// <param name="lfsoError">The specific LFSOException that occurred.</param>
        /// <returns>True, if the specific error is considered retryable.</returns>
        protected virtual bool IsRetryableError(IList<int> retryableCodes, LFSOException lfsoError)
        {
            return retryableCodes.Contains(lfsoError.ErrorCode);
        }

        /// <summary>
        /// Rethrow as a Obnevio error if the exception is of the LFSO type.
        /// </summary>
        /// <param name="error">The exception that occurred.</param>
        protected virtual void RethrowLFSOException(Exception error)
        {
            if (LFSOException.IsLFSOException(error))
            {
                // Wraps an LFSO COM error in LFSOException so Execute's LFSOException handler
                // processes it. Other errors return, and the caller rethrows them.
                throw new LFSOException(error);
            }
        }

        /// <summary>
        /// Handles the fault.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="exception">The exception.</param>
        /// <returns>Closed activity status</returns>
        protected override ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
        {
            // The pending retry subscription is removed before the fault is handled, so a retry
            // timer cannot restart an activity that has faulted.
            this.Cancel(executionContext);
            return base.HandleFault(executionContext, exception);
        }

        /// <summary>
        /// Cancels the execution of this activity.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <returns>CloseActivity</returns>
        protected override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            ((IEventActivity)this).Unsubscribe(executionContext, this);
            return ActivityExecutionStatus.Closed;
        }

        /// <summary>
        /// Sets the name of the queue.
        /// </summary>
        /// <param name="queue">The queue.</param>
        protected void SetQueueName(Guid queue)
        {
            this.QueueName = queue;
        }

        /// <summary>
        /// Called when [handle queue event].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="queueName">Name of the queue.</param>
        protected virtual bool OnHandleQueueEvent(ActivityExecutionContext context, IComparable queueName)
        {
            return false;
        }

        /// <summary>
        /// <para>Gets the entry information required to execute.</para>
        /// <para>1. If the entry information is set, it is used.</para>
        /// <para>2. If it is not set and the property is bound, an exception is thrown or null is returned.</para>
        /// <para>3. Otherwise the starting entry of the workflow is used.</para>
        /// <para>4. An entry with an invalid id causes an exception.</para>
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The entry information to execute with.</returns>
        protected virtual EntryInformation82 GetEntry(ActivityExecutionContext context)
        {
            EntryInformation82 entryInformation = null;

            entryInformation = this.EntryInformation;
            if (entryInformation == null)
            {
                // A null value with a binding set means the bound source produced nothing; the
                // workflow's starting entry is not used in that case.
                bool bindingSet = this.IsBindingSet(EntryInformation82.EntryInformationProperty);

                if (bindingSet)
                {
                    if (this.ThrowErrorOnNullBoundEntry)
                    {
                        throw WER.NewInvalidOperationException(WorkflowErrorCode.ErrorEntryInformationNotSpecified);
                    }
                    else
                    {
                        return null;
                    }
                }

                // If the bounded property is not set and the entry information is left null it should be treated that the starting activity will be used
                entryInformation = this.GetStartingEntry(context);
                if (entryInformation == null && ThrowErrorOnNullStartingEntry)
                {
                    throw WER.NewInvalidOperationException(WorkflowErrorCode.ErrorNoStartingEntryInformationSpecified);
                }
            }

            // Any entry that is used, whether set or taken from the start, must have a positive
            // id; 0 or a negative id is rejected.
            if (entryInformation != null && entryInformation.Id <= 0)
            {
                throw WER.NewInvalidOperationException(WorkflowErrorCode.ErrorInvalidEntryInfo);
            }

            return entryInformation;
        }

        /// <summary>
        /// Finds the starting entry information to process this execution against.
        /// </summary>
        /// <param name="context">The parent execution context.</param>
        /// <returns>The starting entry information.</returns>
        protected virtual EntryInformation82 GetStartingEntry(ActivityExecutionContext context)
        {
            Activity root = ObnevioActivityBase.GetRootActivity(context.Activity);
            if (root != null)
            {
                // Reads the same attached property on the root; returns null when the root has no
                // entry.
                return (EntryInformation82)root.GetValue(EntryInformation82.EntryInformationProperty);
            }

            return null;
        }

        /// <summary>
        /// Called when [handle obnevio error event].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="queueName">Name of the queue.</param>
        private void OnHandleObnevioErrorEvent(ActivityExecutionContext context, IComparable queueName)
        {
            // if the execution status is NOT closed, we should automatically
            // try to re-execute the activity
            if (this.ExecutionStatus != ActivityExecutionStatus.Closed)
            {
                ((IEventActivity)this).Unsubscribe(context, this);
                ActivityExecutionStatus newStatus = this.Execute(context);
                // Executing means yet another retry was scheduled, so the activity stays open.
                if (newStatus == ActivityExecutionStatus.Executing)
                {
                    return;
                }
            }

            // The activity is closed when the retry completed with any other status, or when it
            // was already closed.
            context.CloseActivity();
        }

        /// <summary>
        /// Processes the connection errors of a connection that have been populated when established.
        /// </summary>
        /// <param name="connection">The connection to check.</param>
        internal void ProcessConnectionErrors(LFConnection connection)
        {
            if (connection.ConnectionErrors != null && connection.ConnectionErrors.Count > 0)
            {
                // Always clear the errors after processing, even when reporting is off, so they
                // are not reported again on a shared connection.
                bool reportConnectionErrors = ((bool)ServerApplication.GetOptions().GetServerOption(Workflow.ComponentModel.WorkflowServerOptionType.ReportConnectionErrors));

                if (reportConnectionErrors)
                {

                    foreach (LFConnectionError error in connection.ConnectionErrors)
                    {
                        // IsError entries are logged as warnings and the rest as information;
                        // neither stops execution.
                        if (error.IsError)
                        {
                            this.TrackData(TrackSpecialItem.WarningTrackingId, error.Message);
                        }   
                        else
                        {
                            this.TrackData(TrackSpecialItem.InformationTrackingId, error.Message);
                        }
                    }
                }

                connection.ConnectionErrors.Clear();
            }
        }
    }
}
