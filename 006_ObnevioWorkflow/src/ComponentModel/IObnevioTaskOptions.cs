/*
 * Extends task-options XML serialization with a task profile and a module Type.
 */
using Obnevio.Connection;
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IObnevioTaskOptions : ITaskOptionsSerialize
    {
        ObnevioTaskProfile Profile { get; }

        Type GetModule();
    }
}
