namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// An activity (or workflow) that names the repository connection profile it works with.
    /// </summary>
    public interface IWorkflowProfile : IConnectionProfile, IConnectionProfileId
    {
    }
}
