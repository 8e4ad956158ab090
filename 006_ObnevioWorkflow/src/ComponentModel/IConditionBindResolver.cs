/*
 * Declares resolving an ActivityBind to an object of a target type within an execution context.
 */
using System;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IConditionBindResolver
    {
        Object ResolveBinding( ActivityExecutionContext executionContext, ActivityBind bind, Type targetType );
    }
}
