using System;

namespace Obnevio.Workflow.Runtime.Systems
{
    /// <summary>
    /// The workflow runtime that hosts a subsystem's executors.
    /// </summary>
    public interface IRuntime
    {
    }

    /// <summary>
    /// What an executor returns for one piece of work.
    /// </summary>
    public interface IResult
    {
    }

    /// <summary>
    /// The state a subsystem keeps while its executors run.
    /// </summary>
    public abstract class SubsystemContextBase
    {
    }

    /// <summary>
    /// What the runtime's periodic clean-up hands to each executor.
    /// </summary>
    public class GCContext
    {
    }
}
