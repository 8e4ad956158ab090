/*
 * Declares retrieval of a WorkflowConnectionProfile by Guid, with an activity as context.
 */
using System;
using System.Workflow.ComponentModel;

using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IProfileProvider
    {
        WorkflowConnectionProfile RetrieveProfile( Activity activity, Guid profileId );
    }
}
