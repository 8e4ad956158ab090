/*
 * Declares a settable Guid SubscriptionId.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISubscription
    {
        Guid SubscriptionId { get; set; }
    }
}
