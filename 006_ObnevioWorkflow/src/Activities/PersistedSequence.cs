/*
 * Sequence activity whose state the workflow runtime persists when it closes.
 */
using System.Workflow.ComponentModel;
using System.Workflow.Activities;

namespace Obnevio.Workflow.Activities
{
    [PersistOnClose]
    public class PersistedSequence : SequenceActivity
    {
        public PersistedSequence() { }
    }
}
