using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;
using System.Diagnostics;


namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// An derived class to create custom activities using custom dlls. 
    /// </summary>
    public abstract class CustomCompositeActivity : CompositeActivityBase, ICustomActivity
    {
        /// <summary>
        /// Not serialized, so after the workflow is persisted and loaded again the list starts
        /// empty; connections opened before persistence are not tracked by the reloaded instance.
        /// </summary>
        [NonSerialized] List<IDisposable> disposableItems = new List<IDisposable>();

        /// <summary>
        /// Constructor for <see cref="CustomCompositeActivity"/> object.
        /// </summary>
        protected CustomCompositeActivity()
            : base()
        {
        }

        #region ICustomActivity Members

        /// <summary>
        /// Returns an easier to use API for working with tokens.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual WorkflowTokens GetTokenAPI(ActivityExecutionContext context)
        {
            return new WorkflowTokens(context);
        }

        /// <summary>
        /// Items are disposed in the order added, on context unload; the same item added twice is
        /// disposed twice.
        /// </summary>
        public void AddDisposableRuntimeItem(IDisposable item)
        {
            if (disposableItems == null)
                disposableItems = new List<IDisposable>();
            disposableItems.Add(item);
        }

        /// <summary>
        /// Called when the context for an <see cref="Activity"/> is unloaded from memory.
        /// </summary>
        /// <param name="provider"></param>
        protected override void OnActivityExecutionContextUnload(IServiceProvider provider)
        {
            // Each item is disposed in its own try, so one failing Dispose does not stop the rest
            // from being released.
            if (disposableItems == null)
                disposableItems = new List<IDisposable>();
            foreach (IDisposable item in disposableItems)
            {
                try
                {
                    // Null entries are allowed in the list and are skipped.
                    if((item != null))
                        item.Dispose();
                }
                catch (Exception ex)
                {
                    // Failures are only reported for diagnostics and never rethrown, so unloading
                    // always goes on to the base call.
                    ExceptionHandler.DiagnosticException(ex);
                }
            }

            // Clearing afterwards keeps a second unload from disposing the same items again.
            disposableItems.Clear();

            // The base unload runs last, after every tracked resource has been released.
            base.OnActivityExecutionContextUnload(provider);
        }
        #endregion
    }
}
