/*
 * Receives designer notifications one at a time for processing.
 */
namespace Obnevio.Workflow
{
    public interface IDesignerNotificationProcessor
    {
        void ProcessNotification(DesignerNotification notification);
    }
}
