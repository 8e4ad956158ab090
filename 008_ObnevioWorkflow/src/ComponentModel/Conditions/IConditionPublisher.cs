using System.Workflow.ComponentModel;
using System.CodeDom;

namespace Obnevio.Workflow.ComponentModel.Conditions
{
    /// <summary>
    /// Provides methods for publishing a custom condition in the <see cref="WorkflowProxy"/> class.
    /// </summary>
    public interface IConditionPublisher
    {
        /// <summary>
        /// Creates a code expression that represents a condition to be used later.
        /// </summary>
        /// <param name="publisher">The <see cref="WorkflowProxyPublisher"/> being used to publish this workflow.</param>
        /// <param name="conditionHandler">The handling method that is used to calculate conditions, if needed.</param>
        /// <returns>The expression representing the use of this condition.</returns>
        CodeExpression Publish(IWorkflowProxyPublisher publisher, CodeMemberMethod conditionHandler);
    }
}
