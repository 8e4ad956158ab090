/*
 * A backend item that exposes the IMinimap it hosts.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface IMinimapContainer : Obnevio.UI.IBackendItem
    {
        IMinimap Minimap { get; }
    }
}
