using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Helper class used to publish activities via proxies.
    /// </summary>
    public static class ActivityPublisher
    {
        /// <summary>
        /// Publishes an activity with the given name and manages the expression context.
        /// </summary>
        /// <typeparam name="T">The proxy type.</typeparam>
        /// <param name="publisher">The publisher.</param>
        /// <param name="activityName">Name of the activity.</param>
        /// <returns>The published activity.</returns>
        /// <exception cref="System.ArgumentNullException">If activityName is null.</exception>
        /// <exception cref="System.ArgumentNullException">If publisher is null.</exception>
        public static T PublishActivity<T>(this IWorkflowProxyPublisher publisher, string activityName)
            where T : IActivityProxyEx, new()
        {
            if (string.IsNullOrEmpty(activityName))
            {
                throw WER.NewArgumentNullException("activityName");
            }

            if (publisher == null)
            {
                throw WER.NewArgumentNullException("publisher");
            }

            IDesignerSerializationManager serializationManager = publisher;
            T proxy = new T();
            // Validation stays off while the name is set and publishing runs, so the half-built
            // proxy is not checked too early.
            proxy.SuspendValidation();
            proxy.DisplayName = activityName;
            // The context is pushed before Publish so the serializers see the proxy as
            // this.<SafeName>, and popped afterwards so the stack stays balanced. If Publish
            // throws, the pop is skipped.
            serializationManager.Context.Push(GetActivityContext(proxy));
            proxy.Publish(publisher);
            proxy.ResumeValidation();
            serializationManager.Context.Pop();

            return proxy;
        }

        /// <summary>
        /// Prepares the proxy and starts publishing the dynamic activity.
        /// </summary>
        /// <typeparam name="T">The proxy type.</typeparam>
        /// <param name="publisher">The publisher.</param>
        /// <param name="parentProxy">The parent proxy.</param>
        /// <param name="activityName">Name of the activity.</param>
        /// <returns>The freshly created proxy to be used.</returns>
        public static T StartPublishActivity<T>(this IWorkflowProxyPublisher publisher, IActivityProxyEx parentProxy, string activityName)
            where T : IActivityProxyEx, new()
        {
            if (string.IsNullOrEmpty(activityName))
            {
                throw WER.NewArgumentNullException("activityName");
            }

            T proxy = new T();
            proxy.SuspendValidation();
            // parentProxy is dereferenced without a check, so a null parent throws here.
            // Validation stays suspended until StopPublishActivity is called.
            proxy.InitializeDynamicActivity(parentProxy.RootActivity, activityName);
            return proxy;
        }

        /// <summary>
        /// Stops the publishing of an dynamic activity.
        /// </summary>
        /// <typeparam name="T">The proxy type.</typeparam>
        /// <param name="proxy">The proxy.</param>
        /// <param name="publisher">The publisher.</param>
        public static void StopPublishActivity<T>(this IWorkflowProxyPublisher publisher, T proxy)
            where T : IActivityProxyEx
        {
            // Must be paired with StartPublishActivity, which suspended validation; this method
            // resumes it once publishing is done.
            if (publisher == null)
            {
                throw WER.NewArgumentNullException("publisher");
            }

            IDesignerSerializationManager serializationManager = publisher;
            // The push and pop must stay around Publish, the same way as in PublishActivity.
            serializationManager.Context.Push(GetActivityContext(proxy));
            proxy.Publish(publisher);
            proxy.ResumeValidation();
            serializationManager.Context.Pop();
        }

        /// <summary>
        /// Gets the activity context that can be used with publish.
        /// </summary>
        /// <param name="proxy">The proxy</param>
        /// <returns>The generated expression context for use by the publisher.</returns>
        private static ExpressionContext GetActivityContext(IActivityProxyEx proxy)
        {
            CodeThisReferenceExpression ctx = new CodeThisReferenceExpression();
            // SafeName becomes the field name, e.g. a proxy with SafeName "copy1" is referenced as
            // this.copy1 in the generated code.
            CodeFieldReferenceExpression expression = new CodeFieldReferenceExpression(ctx, proxy.SafeName);
            return new ExpressionContext(expression, expression.GetType(), proxy);
        }
    }
}
