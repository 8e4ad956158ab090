using System;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.Runtime;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Connection;
using System.Workflow.ComponentModel.Compiler;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// An interface for activities that allow adding <seealso cref="IDisposable"/> items.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public interface ICustomActivity
    {
        /// <summary>
        /// Adds a <seealso cref="IDisposable"/>to the shared runtime cache.
        /// </summary>
        /// <param name="item">The item to add.</param>
        void AddDisposableRuntimeItem(IDisposable item);
    }

    /// <summary>
    /// An interface for handling connection profile references for <see cref="ConnectionProfile"/> instances that can be dynamically injected.
    /// </summary>
    /// <remarks>Introduced to allow an extended schema file for an activity that no longer has its own custom user control and still allows value injection dynamically.</remarks>
    /// <threadsafety static="true" instance="false"/>
    internal interface IProfileActivityInternal : IConnectionProfileId
    {
        /// <summary>
        /// Gets the connection profile based on the current execution context.
        /// </summary>
        /// <param name="executionContext">The current execution context.</param>
        /// <returns>The connection profile.</returns>
        ConnectionProfile GetProfile(ActivityExecutionContext executionContext);
    }
}
