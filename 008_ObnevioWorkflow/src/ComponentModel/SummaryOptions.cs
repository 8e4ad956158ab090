namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Represents summary generation options
    /// </summary>
    public class SummaryOptions
    {
    }
}
