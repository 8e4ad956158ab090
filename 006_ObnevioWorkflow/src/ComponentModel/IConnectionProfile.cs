/*
 * Declares one read-only ConnectionProfile property for types that expose a profile.
 */
using Obnevio.Connection;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IConnectionProfile
    {
        ConnectionProfile ConnectionProfile { get; }
    }
}
