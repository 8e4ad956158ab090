/*
 * Lets an object carry a connection profile id; the extended form resolves an id per binding
 * proxy.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IAdditionalConnectionProfile
    {
        Guid ProfileId { get; set; }
    }

    public interface IAdditionalConnectionProfileEx : IAdditionalConnectionProfile
    {
        Guid GetProfileIdForBinding(ActivityBindingProxy proxy);
    }
}
