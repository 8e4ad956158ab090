/*
 * Declares a settable Guid ProfileId identifying a connection profile.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IConnectionProfileId
    {
        Guid ProfileId { get; set; }
    }
}
