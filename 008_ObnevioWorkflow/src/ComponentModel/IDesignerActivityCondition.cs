/*
 * A designer condition linked to an activity proxy through Context; Publish turns it into a
 * CodeDom expression for a condition handler method.
 */
using System;
using System.CodeDom;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IDesignerActivityCondition
    {
        IActivityProxyEx Context { get; set; }

        CodeExpression Publish(IWorkflowProxyPublisher publisher, CodeMemberMethod conditionHandler);

        event EventHandler ContextChanged;
    }
}
