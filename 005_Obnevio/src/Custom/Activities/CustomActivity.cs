namespace Obnevio.Custom.Activities
{
    using Obnevio.Workflow.Activities;
    using System;
    using System.Collections.Generic;
    using System.Workflow.ComponentModel;

    /// <summary>
    /// Custom activity for capturing tokens
    /// </summary>
    public abstract class CustomActivity : ActivityBase, ICustomActivity
    {
        /// <summary>
        /// Not serialized, so after the workflow is reloaded the list is null; the DisposableItems
        /// getter creates it again.
        /// </summary>
        [NonSerialized]
        private List<IDisposable> disposableItems = new List<IDisposable>();

        /// <summary>
        /// Gets the disposable items.
        /// </summary>
        /// <value>The disposable items.</value>
        private List<IDisposable> DisposableItems
        {
            get
            {
                if (this.disposableItems == null)
                {
                    this.disposableItems = new List<IDisposable>();
                }

                return this.disposableItems;
            }
        }

        /// <summary>
        /// Initialize a tokenAPI for capture tokens.
        /// </summary>
        /// <param name="context">the current activityExecutionContext</param>
        /// <returns>a tokenAPI with the capture information</returns>
        public virtual Obnevio.Custom.Activities.WorkflowTokens GetTokenAPI(ActivityExecutionContext context)
        {
            return new Obnevio.Custom.Activities.WorkflowTokens(context);
        }

        /// <summary>
        /// Adds the disposable runtime item.
        /// </summary>
        /// <param name="item">The item.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "disposableItems", Justification = "Getter lazyloads the list")]
        public void AddDisposableRuntimeItem(IDisposable item)
        {
            // Items are disposed only when the execution context is unloaded, not when the
            // activity closes.
            this.DisposableItems.Add(item);
        }

        /// <summary>
        /// Notification that the parent execution context is being unloaded and it's the last chance for this activity to clean up its resources.
        /// </summary>
        /// <param name="provider">A service provider through which to obtain the services needed.</param>
        /// <remarks>
        /// Override this method to clean up an members of this object or call <see cref="ActivityExecutionContext.Unload"/>
        /// on any activity execution context that's been created by this activity execution context.
        /// </remarks>
        protected override void OnActivityExecutionContextUnload(IServiceProvider provider)
        {
            foreach (IDisposable item in this.DisposableItems)
            {
                try
                {
                    // Each item is disposed on its own; a failure is logged and does not stop the
                    // remaining items from being disposed.
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }
                catch (Exception exp)
                {
                    ExceptionHandler.DiagnosticException(exp);
                }
            }

            // Cleared so that a later unload does not dispose the same items twice.
            this.DisposableItems.Clear();
            base.OnActivityExecutionContextUnload(provider);
        }
    }
}
