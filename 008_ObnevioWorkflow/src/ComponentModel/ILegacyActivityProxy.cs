namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Marks the proxy of an activity of the legacy activity library. A workflow holding one is
    /// compiled with the legacy assemblies (this designer library and Obnevio.Workflow) added to
    /// its references.
    /// </summary>
    public interface ILegacyActivityProxy : IActivityProxyEx
    {
    }
}
