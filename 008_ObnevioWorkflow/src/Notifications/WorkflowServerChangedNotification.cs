/*
 * Notification that carries no data; its ServerChanged type alone is the message.
 */
using System;

namespace Obnevio.Workflow.Notifications
{
    public sealed class WorkflowServerChangedNotification : DesignerNotification
    {
        public override DesignerNotificationType Type
        {
            get { return DesignerNotificationType.ServerChanged; }
        }
    }
}
