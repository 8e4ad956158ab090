/*
 * CustomTaskExecutor runs custom task modules for the task subsystem. Initialize stores the
 * runtime, and workflow runtimes receive a CustomTaskService built from it. Execute finds the
 * module type by name and creates an instance. It runs the module's Execute and copies warnings
 * and messages into a TaskResult. On failure it lets the module adjust the retry options, then
 * disposes the module. Errors while finding or creating the module become a CriticalError with
 * Retry false.
 */
namespace Obnevio.Custom.Runtime
{
    using Obnevio.Connection;
    using Obnevio.Custom.Activities;
    using Obnevio.Workflow;
    using Obnevio.Workflow.Configuration;
    using Obnevio.Workflow.ComponentModel;
    using Obnevio.Workflow.Runtime.Systems;
    using Obnevio.Workflow.Runtime.Systems.Delegator;
    using Obnevio.Workflow.Runtime.Systems.Tasks;
    using System;
    using System.Collections.Generic;
    using System.Workflow.Runtime;

    internal sealed class CustomTaskExecutor : IExecutor
    {
        /// <summary>
        /// Null when Initialize was given a runtime that is not an ITaskRuntime.
        /// </summary>
        private ITaskRuntime runtime;

        internal ITaskRuntime Runtime
        {
            get
            {
                return this.runtime;
            }
        }

        /// <summary>
        /// Adds a CustomTaskService and returns true only when the requested type can be assigned
        /// to ICustomTaskService. Otherwise it adds nothing and returns false.
        /// </summary>
        public bool HandleMissingTaskService(WorkflowRuntime runtime, Type taskServiceType)
        {
            if (typeof(ICustomTaskService).IsAssignableFrom(taskServiceType))
            {
                runtime.AddService(new CustomTaskService(this.runtime));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every added workflow runtime gets its own CustomTaskService built from the stored
        /// runtime.
        /// </summary>
        public void NotifyWorkflowRuntimeAdded(WorkflowRuntime runtime)
        {
            runtime.AddService(new CustomTaskService(this.Runtime));
        }

        public void Initialize(IRuntime runtime, TaskExecutorElement configuration)
        {
            this.runtime = runtime as ITaskRuntime;
        }

        public IResult Execute(object options, SubsystemContextBase statusContext)
        {
            // Outside the try, so an Exception passed as options reaches the caller instead of
            // being turned into a CriticalError.
            if (options is Exception)
            {
                throw options as Exception;
            }
            // Also outside the try: options that are not CustomTaskOptionsInternal throw
            // InvalidCastException to the caller.
            CustomTaskOptionsInternal internalOption = (CustomTaskOptionsInternal)options;
            Activities.CustomTaskOptions wrapper = new Activities.CustomTaskOptions(internalOption);
            TaskResult result = new TaskResult();
            result.Retry = false;
            CustomTaskModuleBase Module = null;
            try
            {
                // A null type leads to FailToLoadTypeFromModule. An exception from
                // Activator.CreateInstance, such as a missing parameterless constructor, goes to
                // the outer catch.
                Type moduleType = TypeGetter.FindType(wrapper.InternalOptions.ModuleTypeName);
                // use reflection to get the task module
                if (moduleType != null)
                {
                    // The as cast gives null for types that do not derive from
                    // CustomTaskModuleBase, which leads to the CannotCastToType error.
                    Module = Activator.CreateInstance(moduleType) as CustomTaskModuleBase;
                    if (Module != null)
                    {
                        try
                        {
                            List<object> executeResult = new List<object>();
                            List<Exception> executeErrors = new List<Exception>();
                            CustomTaskRetryOptions retryOptions = new CustomTaskRetryOptions();

                            try
                            {
                                executeResult = Module.Execute(wrapper);
                                // Runs only when Execute succeeds, so warnings and messages from a
                                // failed run are not copied.
                                SetResultProperties(result, Module, executeErrors);
                            }
                            catch (Exception executeError)
                            {
                                Exception executeException = executeError;
                                if (LFSOException.IsLFSOException(executeError))
                                {
                                    // The wrapped exception is never thrown and so has no stack of
                                    // its own, which is why the original trace is kept in Data.
                                    executeException = new LFSOException(executeError);
                                    executeException.Data["StackTrace"] = executeError.StackTrace;
                                }

                                executeErrors.Add(executeException);
                                retryOptions.CriticalError = executeException;
                            }

                            // After a failure executeResult is still the empty list made above, so
                            // the result is an empty array.
                            result.SetResult(executeResult.ToArray());

                            if (executeErrors.Count > 0)
                            {
                                // give module a chance to decide on retry options
                                Module.ModifyTaskRetryOptions(retryOptions);
                            }

                            // set result properties base on the retry options
                            result.NextRetryAttempt = retryOptions.RetryTime;
                            result.MaxRetryCount = retryOptions.MaxRetryAttempts;
                            result.Retry = retryOptions.Retry;
                            result.CriticalError = retryOptions.CriticalError;
                        }
                        finally
                        {
                            try
                            {
                                // Disposal errors are only traced, so a failing Dispose does not
                                // replace the result already built.
                                Module.Dispose();
                            }
                            catch (Exception ex)
                            {
                                WfLog.Trace(ex);
                            }
                        }
                    }
                    else
                    {
                        throw WER.NewInvalidOperationException(WERCode.CannotCastToType, wrapper.GetType(), "CustomTaskModuleBase");
                    }
                }
                else
                {
                    throw WER.NewInvalidOperationException(WERCode.FailToLoadTypeFromModule, wrapper.GetType());
                }                              
            }
            catch (Exception ex)
            {
                // Setup failures override any retry choice: the exception becomes the
                // CriticalError and Retry is forced to false.
                result.CriticalError= ex;
                result.Retry = false;
                WfLog.HandleException(ex);
            }
            return result;
        }

        /// <summary>
        /// Copies the module's warnings and then its messages, keeping their order.
        /// </summary>
        private static void SetResultProperties(TaskResult result, CustomTaskModuleBase module, List<Exception> errors)
        {
            foreach (object Warning in module.Warnings)
            {
                result.AddWarning(Warning);
            }
            foreach (string Message in module.Messages)
            {
                result.AddMessage(Message);
            }
        }

        public void NotifyWorkflowRuntimeDeleted(WorkflowRuntime runtime)
        {
        }

        public void PerformMaintenance(SubsystemContextBase subsystemContext, GCContext collectionContext)
        {
        }
    }
}
