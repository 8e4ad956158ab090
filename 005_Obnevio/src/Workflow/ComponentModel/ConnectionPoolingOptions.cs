/*
 * Keeps legacy connection pooling option names; because the obsolete attribute passes true, any
 * code referencing this enum fails to compile.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Legacy connection pooling options.
    /// </summary>
    [Obsolete("This enumeration is no longer supported.", true)]
    public enum ConnectionPoolingOptions
    {
        None,
        Default,
        Thread,
        Global,
        Instance,
        InstanceThreaded,
        InstanceType,
        InstanceTypeThreaded,
        ActivityType,
        ActivityTypeThreaded,
    }
}
