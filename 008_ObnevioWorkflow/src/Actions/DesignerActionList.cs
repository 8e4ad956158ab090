using System.Collections;
using System.Collections.Generic;

using Obnevio.Workflow.Notifications;

namespace Obnevio.Workflow.Actions
{
    /// <summary>
    /// Composite action that runs a sequence of child actions in order and gathers their
    /// notifications into one notification list. Each child runs through its own Invoke, as it
    /// would standalone. The same children can also be enumerated directly.
    /// </summary>
    public sealed class DesignerActionList : DesignerAction, IEnumerable<DesignerAction>
    {
        private IEnumerable<DesignerAction> actions;

        public DesignerActionList(IEnumerable<DesignerAction> actions)
        {
            if (actions == null)
                throw WER.NewArgumentNullException("actions");

            // The sequence is stored as given, not copied, so it is enumerated afresh on each
            // Execute and each enumeration.
            this.actions = actions;
        }

        public IEnumerable<DesignerAction> Actions
        {
            get
            {
                return this.actions;
            }
        }

        protected internal override DesignerNotification Execute()
        {
            List<DesignerNotification> notifications = new List<DesignerNotification>();

            DesignerNotification createdNotification;
            foreach (var command in this.actions)
            {
                createdNotification = command.Invoke();
                notifications.Add(createdNotification);
                // A server-not-found error ends the run early: later actions are not invoked, and
                // the list holds the notifications up to and including the failing one. Other
                // errors do not stop the loop.
                if (createdNotification.Error != null && createdNotification.Error is WorkflowServerNotFoundException)
                {
                    break; //stop running actions once network goes down.
                }
            }

            return new DesignerNotificationList(notifications);
        }

        #region IEnumerable<DesignerAction> Members

        public IEnumerator<DesignerAction> GetEnumerator()
        {
            return this.actions.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.actions.GetEnumerator();
        }

        #endregion
    }

}
