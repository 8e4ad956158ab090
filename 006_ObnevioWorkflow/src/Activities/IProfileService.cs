/*
 * Declares a lookup of a ConnectionProfile by Guid, with an activity supplying context.
 */
using System;
using System.Workflow.ComponentModel;

using Obnevio.Connection;

namespace Obnevio.Workflow.Activities
{
    public interface IProfileService
    {
        ConnectionProfile GetConnectionProfile(Activity contextActivity, System.Guid profileId);
    }
}
