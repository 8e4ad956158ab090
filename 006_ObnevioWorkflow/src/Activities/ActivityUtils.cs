using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.Runtime;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace Obnevio.Workflow.Activities
{
    public static class ActivityUtils
    {
        public static event EventHandler<TaskServiceNotFoundArgs> TaskServiceNotFound;
        public const string RootDirectoryPath = "\\";
        public const char ObnevioDirectorySeparator = '\\';
        private static ITokenService unitTestTokenService;
        private static IProfileService unitTestProfileService;
        private static Dictionary<Type, object> unitTestServices;

        public class TaskServiceNotFoundArgs : EventArgs
        {
            public TaskServiceNotFoundArgs(Type taskServiceType, int workflowId)
            {

                this.TaskServiceType = taskServiceType;
                this.WorkflowId = workflowId;
            }

            public Type TaskServiceType { get; protected set; }
            public int WorkflowId { get; protected set; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ITokenService UnitTestTokenService
        {
            get
            {
                return unitTestTokenService;
            }
            set
            {
                unitTestTokenService = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static IProfileService UnitTestProfileService
        {
            get
            {
                return unitTestProfileService;
            }
            set
            {
                unitTestProfileService = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Dictionary<Type, object> UnitTestServices
        {
            get
            {
                return unitTestServices;
            }
            set
            {
                unitTestServices = value;
            }
        }

        /// <summary>
        /// Gets the root activity.
        /// </summary>
        /// <param name="startingActivity">The starting activity.</param>
        /// <returns></returns>
        public static Activity GetRootActivity(Activity startingActivity)
        {
            Activity root = startingActivity;

            while (root.Parent != null)
            {
                root = root.Parent;
            }

            return root;
        }
        /// <summary>
        /// Recursively traverses from the specified composite activity searching for the specified activity.
        /// </summary>
        /// <param name="parent">The composite activity.</param>
        /// <param name="activityName">The name of the activity to retrieve.</param>
        /// <returns>The activity with the specified name. Will return null if the activity is not found.</returns>
        public static Activity GetActivity(CompositeActivity parent, string activityName)
        {
            foreach (Activity activity in parent.Activities)
            {
                if (activity.Name == activityName)
                {
                    return activity;
                }

                if (activity is CompositeActivity)
                {
                    Activity result = GetActivity(activity as CompositeActivity, activityName);

                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the first subscription of a parent activity of the specified activity.
        /// </summary>
        /// <param name="executingActivity">The executing activity.</param>
        /// <returns>The first subscription ID found scanning the parents of the activity. Returns an empty GUID if a subscription service was not found.</returns>
        public static Guid GetFirstSubscription(Activity executingActivity)
        {
            Activity parent = executingActivity.Parent;

            Guid subscriptionId = Guid.Empty;
            while (parent != null && subscriptionId == Guid.Empty)
            {
                ISubscription subscr = parent as ISubscription;
                if (subscr != null)
                {
                    subscriptionId = subscr.SubscriptionId;
                }

                parent = parent.Parent;
            }

            return subscriptionId;
        }

        /// <summary>
        /// Gets the connection profile for the activity in the execution context.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <returns></returns>
        public static Obnevio.Connection.ConnectionProfile GetConnectionProfile(ActivityExecutionContext context)
        {
            return GetConnectionProfile(context, context.Activity);
        }

        /// <summary>
        /// Get the connection profile for the specified activity.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="activity">The activity.</param>
        /// <returns></returns>
        /// <remarks>
        /// This method expects that the execution context does not point to the same activity as 
        /// <paramref name="activity"/>. If this is the case, then use the other overload that takes the 
        /// connection profile Guid as a parameter.
        /// </remarks>
        public static Obnevio.Connection.ConnectionProfile GetConnectionProfile(ActivityExecutionContext context, Activity activity)
        {
            // A unit test profile service takes priority over the runtime service and always
            // receives an empty profile id.
            if (unitTestProfileService != null)
            {
                return unitTestProfileService.GetConnectionProfile(activity, Guid.Empty);
            }

            IProfileService profileService = context.GetService<IProfileService>();
            if (profileService != null)
            {
                // The runtime profile service is used only when the activity exposes a profile id;
                // otherwise the profile is read from the activity itself.
                IConnectionProfileId profileIdAct = activity as IConnectionProfileId;
                if (profileIdAct != null)
                {
                    return profileService.GetConnectionProfile(activity, profileIdAct.ProfileId);
                }
            }

            IConnectionProfile cnlAct = activity as IConnectionProfile;
            if (cnlAct != null)
            {
                return cnlAct.ConnectionProfile;
            }

            return null;
        }

        /// <summary>
        /// Gets the connection profile with the specified Guid. Make sure that the Guid is generated by the project.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="profileId">The connection profile Guid.</param>
        /// <returns></returns>
        public static Obnevio.Connection.ConnectionProfile GetConnectionProfile(ActivityExecutionContext context, Guid profileId)
        {
            // A null context is tolerated when the activity is read, but it is dereferenced below
            // unless a unit test profile service is set.
            Activity activity = context != null ? context.Activity : null;
            if (unitTestProfileService != null)
            {
                return unitTestProfileService.GetConnectionProfile(activity, Guid.Empty);
            }

            IProfileService profileService = context.GetService<IProfileService>();
            if (profileService != null)
            {
                return profileService.GetConnectionProfile(activity, profileId);
            }

            return null;
        }

        /// <summary>
        /// Gets the workflow property.
        /// </summary>
        /// <param name="executingActivity">The executing activity.</param>
        /// <param name="property">The workflow dependency property.</param>
        /// <returns>The value of the property.</returns>
        public static T GetWorkflowProperty<T>(Activity executingActivity, DependencyProperty property)
        {
            Activity root = GetRootActivity(executingActivity);
            return (T)root.GetValue(property);
        }

        /// <summary>
        /// Gets a Workflow Queue.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="queueName">Name of the queue.</param>
        /// <returns>The workflow queue. Will create the queue if it does not exist.</returns>
        public static WorkflowQueue GetWorkflowQueue(ActivityExecutionContext context, IComparable queueName)
        {
            return GetWorkflowQueue(context, queueName, true);
        }

        /// <summary>
        /// Gets a Workflow Queue.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="queueName">Name of the queue.</param>
        /// <param name="createIfNotExist">If true, creates the queue if it does not exist.</param>
        /// <returns>The workflow queue.</returns>
        public static WorkflowQueue GetWorkflowQueue(ActivityExecutionContext context, IComparable queueName, bool createIfNotExist)
        {
            return GetWorkflowQueue(context, queueName, createIfNotExist, false);
        }

        /// <summary>
        /// Gets a Workflow Queue.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="queueName">Name of the queue.</param>
        /// <param name="createIfNotExist">If true, creates the queue if it does not exist.</param>
        /// <param name="transactional">If <paramref name="createIfNotExist"/> is true and the queue does not exist, this indicates whether the created queue is transactional.</param>
        /// <returns>The workflow queue.</returns>
        public static WorkflowQueue GetWorkflowQueue(ActivityExecutionContext context, IComparable queueName, bool createIfNotExist, bool transactional)
        {
            WorkflowQueue queue = null;

            WorkflowQueuingService queueingService = null;

            // When unit test services are set, the queuing service must be present in that
            // dictionary, because the indexer throws on a missing key.
            if (unitTestServices == null)
            {
                queueingService = context.GetService<WorkflowQueuingService>();
            }
            else
            {
                queueingService = (WorkflowQueuingService)unitTestServices[typeof(WorkflowQueuingService)];
            }

            if (queueingService != null)
            {
                if (queueingService.Exists(queueName))
                {
                    queue = queueingService.GetWorkflowQueue(queueName);
                }
                else if (createIfNotExist)
                {
                    queue = queueingService.CreateWorkflowQueue(queueName, transactional);
                }
            }

            return queue;
        }

        /// <summary>
        /// Deletes a Workflow Queue.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="queueName">Name of the queue.</param>
        public static void DeleteWorkflowQueue(ActivityExecutionContext context, IComparable queueName)
        {
            try
            {
                WorkflowQueuingService queueingService = context.GetService<WorkflowQueuingService>();
                if (queueingService != null)
                {
                    if (queueingService.Exists(queueName))
                    {
                        queueingService.DeleteWorkflowQueue(queueName);
                    }
                }
            }
            catch (Exception ex)
            {
                WfLog.Trace(ex);
            }
        }

        /// <summary>
        /// Deletes a Workflow Queue.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="queueName"></param>
        /// <param name="eventActivity"></param>
        public static void DeleteWorkflowQueue(
            ActivityExecutionContext context,
            QueueName queueName,
            IActivityEventListener<QueueEventArgs> eventActivity
            )
        {
            try
            {
                WorkflowQueuingService queueingService = context.GetService<WorkflowQueuingService>();
                if (queueingService != null)
                {
                    // Existence is checked once; the listener is unregistered before the queue is
                    // deleted so it is not left subscribed to a removed queue.
                    bool exists = queueingService.Exists(queueName);
                    if (eventActivity != null)
                    {
                        if (exists)
                        {
                            WorkflowQueue q = queueingService.GetWorkflowQueue(queueName);

                            q.UnregisterForQueueItemAvailable(eventActivity);
                        }
                    }

                    if (exists)
                    {
                        queueingService.DeleteWorkflowQueue(queueName);
                    }
                }

            }
            catch (Exception ex)
            {
                WfLog.Trace(ex);
            }
        }

        /// <summary>
        /// Deletes a Workflow Queue and unregisters any activities that were listening on the queue.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="queueName">Name of the queue.</param>
        /// <param name="eventActivity">The event activity.</param>
        public static void DeleteAndUnregisterWorkflowQueue(
            ActivityExecutionContext context,
            IComparable queueName,
            IActivityEventListener<QueueEventArgs> eventActivity)
        {
            try
            {
                WorkflowQueuingService queueingService = context.GetService<WorkflowQueuingService>();
                if (queueingService != null)
                {
                    bool exists = queueingService.Exists(queueName);
                    if (eventActivity != null)
                    {
                        if (exists)
                        {
                            WorkflowQueue q = queueingService.GetWorkflowQueue(queueName);

                            q.UnregisterForQueueItemAvailable(eventActivity);
                        }
                    }

                    if (exists)
                    {
                        queueingService.DeleteWorkflowQueue(queueName);
                    }
                }

            }
            catch (Exception ex)
            {
                WfLog.Trace(ex);
            }
        }

        /// <summary>
        /// Gets the current workflow activity. This is a hack and could break at anytime.
        /// </summary>
        /// <returns></returns>
        public static Activity GetCurrentActivity()
        {
            Activity currentActivity = null;

            try
            {
                Type serviceEnvType = TypeGetter.GetType("System.Workflow.Runtime.ServiceEnvironment, System.Workflow.Runtime");
                PropertyInfo currentActivityProperty = serviceEnvType.GetProperty("CurrentActivity", BindingFlags.Static | BindingFlags.NonPublic);
                currentActivity = (Activity)currentActivityProperty.GetValue(null, null);
            }
            catch
            { }

            return currentActivity;
        }

        /// <summary>
        /// Logs diagnostic data about a warning. Will indicate the current activity as the activity where the warning happened.
        /// </summary>
        /// <param name="activity">The activity where the warning (TrackData) will occur.</param>
        /// <param name="messsage">The warning message.</param>
        /// <param name="formatArgs">The arguments for String.Format.</param>
        /// <returns>Returns true if successful . False if could not log the warning.</returns>
        public static bool TrackWarning(Activity activity, string messsage, params object[] formatArgs)
        {
            // Formatting is applied only when arguments are given, so a message containing literal
            // braces is left intact; a bad format string leaves the message unformatted.
            try
            {
                if (formatArgs != null
                    && formatArgs.Length > 0)
                {
                    messsage = String.Format(messsage, formatArgs);
                }
            }
            catch { }


            // With no activity given, the warning is attributed to whichever activity the runtime
            // is currently executing.
            if (activity == null)
            {
                activity = GetCurrentActivity();
            }

            if (activity != null)
            {
                try
                {
                    Type actType = activity.GetType();

                    // TrackData is protected, so it is invoked by reflection with the (string,
                    // object) signature.
                    MethodInfo trackData = actType.GetMethod("TrackData", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(string), typeof(object) }, null);

                    if (trackData != null)
                    {
                        trackData.Invoke(activity, new object[] { TrackSpecialItem.WarningTrackingId, messsage });
                    }

                    // True is returned even when no TrackData method was found, so true does not
                    // prove the warning was logged.
                    return true;
                }
                catch { }
            }

            return false;
        }

        /// <summary>
        /// Gets the Obnevio server directory path that is equivalent to the Directory.GetDirectoryName().
        /// </summary>
        /// <param name="entryFullPath">The full path of an entry. Will assume that the last section of this path is a
        /// Obnevio document even if one does not exist.</param>
        /// <returns></returns>
        public static string GetObnevioDirectoryName(string entryFullPath)
        {
            // none specified or root, directory is the same
            if (string.IsNullOrEmpty(entryFullPath)
                || entryFullPath == RootDirectoryPath)
            {
                return RootDirectoryPath;
            }

            // get last path separator, should not be found
            int lastPathSeparatorIndex = entryFullPath.LastIndexOf(ObnevioDirectorySeparator);

            // last path separator not found, directory is the root
            if (lastPathSeparatorIndex == -1)
            {
                return RootDirectoryPath;
            }

            // determine first entry path separator
            int firstEntryPathSeparatorIndex = entryFullPath.IndexOf(ObnevioDirectorySeparator);
  
            if (lastPathSeparatorIndex == entryFullPath.Length - 1
                && firstEntryPathSeparatorIndex == lastPathSeparatorIndex)
            {
                // last separator is at the end and is the only separator in the path
                // this is the root as well and should have been covered in the above check
                return RootDirectoryPath;
            }

            // With exactly one separator that is not trailing, the directory is the part before
            // that separator, or the root when the separator leads, so "\Drop" yields the root.
            if (firstEntryPathSeparatorIndex == lastPathSeparatorIndex)
            {
                // given path is /DropFolder
                return lastPathSeparatorIndex == 0 ? RootDirectoryPath : entryFullPath.Substring(0, lastPathSeparatorIndex);
            }

            // if the last path separator is at the end of the path, then that should not be used
            if (lastPathSeparatorIndex == entryFullPath.Length - 1)
            {
                int forcedDirectoryTruePathSeparatorIndex = entryFullPath.LastIndexOf(
                    ObnevioDirectorySeparator, (lastPathSeparatorIndex - 1)
                    );

                return forcedDirectoryTruePathSeparatorIndex == 0 ? RootDirectoryPath : entryFullPath.Substring(0, forcedDirectoryTruePathSeparatorIndex);
            }
            else
            {
                return entryFullPath.Substring(0, lastPathSeparatorIndex);
            }
        }

        /// <summary>
        /// Gets the token service.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <returns></returns>
        public static ITokenService GetTokenService(ActivityExecutionContext context)
        {
            if (unitTestTokenService != null)
            {
                return unitTestTokenService;
            }

            // A new token manager is made per call and bound to the given context; a unit test
            // token service is returned as is and is not bound.
            ITokenService tokenService = new WorkflowTokenManager();

            if (tokenService != null)
            {
                tokenService.SetExecutionContext(context);
            }

            return tokenService;
        }

        /// <summary>
        /// Gets a collection of email servers.
        /// </summary>
        /// <param name="executionContext"></param>
        /// <returns></returns>
        public static EmailServerReferenceCollection GetEmailServers(ActivityExecutionContext executionContext)
        {
            if (executionContext != null)
            {
                Activity root = GetRootActivity(executionContext.Activity);
                return root.GetValue(EmailServerReferenceCollection.EmailServerReferenceCollectionProperty) as EmailServerReferenceCollection;
            }

            return null;
        }

        /// <summary>
        /// Gets a service in the workflow runtime.
        /// </summary>
        /// <param name="executionContext"></param>
        /// <returns></returns>
        /// <remarks>
        /// Used by unit testing infrastructure.
        /// </remarks>
        public static T GetService<T>(ActivityExecutionContext executionContext)
        {
            // When unit test services are set, they fully replace the runtime lookup and must
            // contain every requested type, because a missing key throws.
            if (unitTestServices != null)
            {
                return (T)unitTestServices[typeof(T)];
            }

            return executionContext.GetService<T>();
        }

        /// <summary>
        /// Gets an instance of the specified task service. Will call the add service handler if the
        /// service wasn't found.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="executionContext"></param>
        /// <returns></returns>
        public static T GetTaskService<T>(ActivityExecutionContext executionContext) where T : ITaskServiceBase
        {
            T taskService = ActivityUtils.GetService<T>(executionContext);
            if (taskService == null)
            {
                // call to hook into the add task service method and test whether the workflow has the task service,
                // but the task service has not been added
                if (TaskServiceNotFound != null)
                {
                    int wfId = ActivityUtils.GetWorkflowId(executionContext.Activity);
                    TaskServiceNotFound(executionContext, new TaskServiceNotFoundArgs(typeof(T), wfId));

                    taskService = ActivityUtils.GetService<T>(executionContext);
                }
            }

            return taskService;
        }

        /// <summary>
        /// Gets an attached property container.
        /// </summary>
        /// <param name="executionContext"></param>
        /// <param name="dependencyProperty"></param>
        /// <returns></returns>
        public static IAttachedPropertyCollection GetAttachedPropertyContainer(ActivityExecutionContext executionContext, DependencyProperty dependencyProperty)
        {
            Activity root = GetRootActivity(executionContext.Activity);
            return root.GetValue(dependencyProperty) as IAttachedPropertyCollection;
        }

        /// <summary>
        /// Gets the workflow id for a given activity. Will return -1 if not set.
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public static int GetWorkflowId(Activity activity)
        {
            Activity root = GetRootActivity(activity);

            return GetWorkflowIdFromRootActivity(root);
        }

        private static int GetWorkflowIdFromRootActivity(Activity root)
        {
            ObnevioWorkflowInformation wfInfo = root.GetValue(ObnevioWorkflowInformation.WorkflowInformationProperty) as ObnevioWorkflowInformation;
            if (wfInfo != null)
            {
                return wfInfo.WorkflowId;
            }
            // -1 marks a workflow that has no workflow information attached.
            return -1;
        }

        /// <summary>
        /// Converts an EntryInformation82 object to ObnevioTaskEntry object.
        /// </summary>
        /// <param name="information"></param>
        /// <returns></returns>
        public static ObnevioTaskEntry ConvertEntryInformationToTaskEntry(EntryInformation82 information)
        {
            ObnevioTaskEntry entry = new ObnevioTaskEntry();
            entry.EntryGuid = information.Guid.ToString();
            entry.Id = information.Id;
            entry.FullPath = information.FullPath;
            entry.Repository = information.Repository;
            entry.Server = information.Server;
            return entry;
        }

        /// <summary>
        /// Makes sure that the entry is on the correct repository.
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="profileRepository"></param>
        /// <param name="context"></param>
        public static void VerifyEntry(EntryInformation82 entry, string profileRepository, ActivityExecutionContext context)
        {
            try
            {
                // A repository mismatch is only reported as a warning, and the comparison ignores
                // case.
                if (!String.Equals(entry.Repository, profileRepository, StringComparison.OrdinalIgnoreCase))
                {
                    Exception error = WER.NewInvalidOperationException(WER.Arguments.EntryIsNotOnProfileRepository, entry.FullPath, entry.Repository, profileRepository);
                    context.TrackData(TrackSpecialItem.WarningTrackingId, error);
                }
            }
            catch (Exception ex)
            {
                Obnevio.ExceptionHandler.DiagnosticException(ex);
            }
        }

        /// <summary>
        /// Converts ObnevioTaskEntry object to EntryInformation82 object.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static EntryInformation82 ConvertTaskEntryToEntryInformation(ObnevioTaskEntry entry)
        {
            EntryInformation82 info = new EntryInformation82();
            info.FullPath = entry.FullPath;
            // EntryGuid must be a valid Guid string; otherwise the Guid constructor throws.
            info.Guid = new Guid(entry.EntryGuid);
            info.Id = entry.Id;
            info.Repository = entry.Repository;
            info.Server = entry.Server;
            return info;
        }

        /// <summary>
        /// Gets an IEnumerable for the list of cultures specified for the workflow document.
        /// </summary>
        /// <param name="executionContext"></param>
        /// <param name="installedCulturesOnly">If true, limits collection to only installed cultures.</param>
        /// <returns></returns>
        public static IEnumerable<string> GetEachCulture(ActivityExecutionContext executionContext, bool installedCulturesOnly)
        {
            Activity root = GetRootActivity(executionContext.Activity);
            if (root != null)
            {
                // A missing culture list is not checked for, so a root without one throws here.
                CultureList cultures = root.GetValue(CultureList.CultureListProperty) as CultureList;
                if(installedCulturesOnly)
                {
                    return cultures.InstalledCultures;
                }
                else
                {
                 return cultures;
    
                }
            }

            return new List<string>();
        }

        /// <summary>
        /// Gets an IEnumerable for the list of cultures, as CultureInfo objects.
        /// </summary>
        /// <param name="executionContext"></param>
        /// <param name="installedCulturesOnly">If true, then only returns cultures that are installed.</param>
        /// <returns></returns>
        public static IEnumerable<CultureInfo> GetEachCultureInfo(ActivityExecutionContext executionContext, bool installedCulturesOnly)
        {
            List<CultureInfo> retVal = new List<CultureInfo>();
            foreach (string culture in GetEachCulture(executionContext, installedCulturesOnly))
            {
                try
                {
                    // An unrecognized culture name is traced and skipped instead of failing the
                    // whole list.
                    retVal.Add(new CultureInfo(culture));
                }
                catch (Exception ex)
                {
                    WfLog.Trace(ex);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the time the workflow instance started (on the workflow server).
        /// </summary>
        /// <param name="context"></param>
        public static DateTime GetInstanceStartTimeUTC(ActivityExecutionContext context)
        {
            Activity rootActivity = ActivityUtils.GetRootActivity(context.Activity);
            ObnevioWorkflowInformation wfInfo = rootActivity.GetValue(ObnevioWorkflowInformation.WorkflowInformationProperty) as ObnevioWorkflowInformation;
            if (wfInfo != null)
            {
                return wfInfo.StartingTimeUTC;
            }
            else
            {
                // Without workflow information, the current UTC time is used as the start time.
                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Registers the intent for an activity to wait on an instance queue with the instance queue service. See <see cref="IInstanceQueueService"/>. Not allowed from codebesides.
        /// </summary>
        /// <param name="executionContext"></param>
        /// <param name="queueName">The name of the global queue to register the instance queue with.</param>
        /// <param name="activityName">The name of the activity.</param>
        /// <param name="queueType"></param>
        /// <param name="queueData"></param>
        /// <param name="expirationTime">The expiration time of the queue in UTC.</param>
        /// <param name="flags"></param>
        /// <returns>The instance queue token if the instance queue service exists, otherwise null.</returns>
        public static InstanceQueueToken RegisterInstanceQueue(ActivityExecutionContext executionContext,
                                                               Guid queueName, string activityName,
                                                               string queueType, string queueData,
                                                               DateTime? expirationTime,
                                                               ActivityQueueServiceFlags flags)
        {
            InstanceQueueToken token = null;
            // Each token is also recorded on the root activity, so the registrations stay with the
            // workflow instance.
            IInstanceQueueService svc = ActivityUtils.GetService<IInstanceQueueService>(executionContext);
            if (svc != null)
            {
                Activity rootActivity = ActivityUtils.GetRootActivity(executionContext.Activity);
                int wfId = GetWorkflowIdFromRootActivity(rootActivity);
                token = svc.RegisterInstanceQueue(wfId, WorkflowEnvironment.WorkflowInstanceId, queueName, activityName, queueType, queueData, expirationTime, flags);

                InstanceQueueTokenCollection tokenCollection = (InstanceQueueTokenCollection)
                    rootActivity.GetValue(InstanceQueueTokenCollection.InstanceQueueTokenCollectionProperty);
                // The token collection is created lazily on the first registration.
                if (tokenCollection == null)
                {
                    tokenCollection = new InstanceQueueTokenCollection();
                    rootActivity.SetValue(InstanceQueueTokenCollection.InstanceQueueTokenCollectionProperty, tokenCollection);
                }

                tokenCollection.Add(token);
            }
            else
            {
                WfLog.Trace("The instance queue service has not been added!");
            }

            return token;
        }

        /// <summary>
        /// Deletes the specified instance queue.
        /// </summary>
        /// <param name="executionContext"></param>
        /// <param name="queueId">The id of the queue.</param>
        public static void DeleteInstanceQueue(ActivityExecutionContext executionContext, long queueId)
        {
            Activity rootActivity = ActivityUtils.GetRootActivity(executionContext.Activity);
            IInstanceQueueService svc = ActivityUtils.GetService<IInstanceQueueService>(executionContext);
            if (svc != null)
            {
                try
                {
                    svc.DeleteInstanceQueue(queueId);

                    InstanceQueueTokenCollection tokenCollection = (InstanceQueueTokenCollection)
                        rootActivity.GetValue(InstanceQueueTokenCollection.InstanceQueueTokenCollectionProperty);

                    if (tokenCollection != null)
                    {
                        // Only the last token that matches is removed, found by scanning from the
                        // end.
                        for (int idx = tokenCollection.Count - 1; idx >= 0; idx--)
                        {
                            if (tokenCollection[idx].QueueId == queueId)
                            {
                                tokenCollection.RemoveAt(idx);
                                break;
                            }
                        }

                        // Once it is empty, the collection is cleared from the root so that a
                        // later registration creates a fresh one.
                        if (tokenCollection.Count == 0)
                        {
                            // done with it, can remove safely
                            rootActivity.SetValue(InstanceQueueTokenCollection.InstanceQueueTokenCollectionProperty, null);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Diagnostic context is added before the error is handed to the activity error
                    // handler; the error is not rethrown.
                    ex.Data["Instance Id"] = WorkflowEnvironment.WorkflowInstanceId;
                    ex.Data["Activity"] = executionContext.Activity.Name;
                    ex.Data["Workflow"] = rootActivity.Name;

                    WfLog.HandleActivityError(ex);
                }
            }
            else
            {
                WfLog.Trace("The instance queue service has not been added!");
            }
        }

        /// <summary>
        /// Checks whether debugging is enabled by inspecting the debugging information in the workflow tracking service.
        /// </summary>
        /// <param name="executionContext">The execution context of the activity.</param>
        /// <returns>True if debugging is enabled. False otherwise.</returns>
        public static bool IsDebuggingEnabled(ActivityExecutionContext executionContext)
        {
            WorkflowDebuggingInformation debugInfo = GetDebuggingInformation(executionContext);
            // The nullable-looking comparison keeps a missing debugging object equal to disabled.
            return ((debugInfo != null) && (debugInfo.Enabled == true));
        }

        /// <summary>
        /// Gets the debugging information stored in the workflow tracking service.
        /// </summary>
        /// <param name="executionContext">The execution context of the activity.</param>
        /// <returns>The debugging information. Can be null if debugging is disabled or information is not available.</returns>
        public static WorkflowDebuggingInformation GetDebuggingInformation(ActivityExecutionContext executionContext)
        {
            return GetDebuggingInformation(executionContext.Activity);
        }

        /// <summary>
        /// Gets the debugging information stored in the workflow tracking service.
        /// </summary>
        /// <param name="activity">A reference to the current activity scope.</param>
        /// <returns>The debugging information. Can be null if debugging is disabled or information is not available.</returns>
        public static WorkflowDebuggingInformation GetDebuggingInformation(Activity activity)
        {
            WorkflowDebuggingInformation debugInfo = null;

            Activity root = GetRootActivity(activity);

            if (root != null)
            {
                debugInfo = root.GetValue(WorkflowDebuggingInformation.WorkflowDebuggingProperty) as WorkflowDebuggingInformation;
            }

            return debugInfo;
        }

        /// <summary>
        /// Checks whether regression checks are active.
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public static bool AreRegressionChecksActive(Activity activity)
        {
            return false;
        }
    }
}
