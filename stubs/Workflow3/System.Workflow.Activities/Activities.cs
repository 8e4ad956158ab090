// Stands in for WF3's standard activities and IEventActivity (System.Workflow.Activities.dll, empty on
// Mono): the types exist so that activity trees can be built and typed; running them needs the WF3
// workflow runtime, which this stand-in does not have, so Execute throws NotSupportedException.
using System;
using System.Workflow.ComponentModel;

namespace System.Workflow.Activities
{
    public interface IEventActivity
    {
        IComparable QueueName { get; }

        void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler);

        void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler);
    }

    public class SequenceActivity : CompositeActivity
    {
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            throw new NotSupportedException(GetType().Name + ".Execute needs a running WF3 workflow runtime, which this stand-in does not have.");
        }
    }

    public class SequentialWorkflowActivity : SequenceActivity
    {
    }

    public sealed class CompensatableSequenceActivity : SequenceActivity
    {
    }

    public class ParallelActivity : CompositeActivity
    {
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            throw new NotSupportedException("ParallelActivity.Execute needs a running WF3 workflow runtime, which this stand-in does not have.");
        }
    }
}
