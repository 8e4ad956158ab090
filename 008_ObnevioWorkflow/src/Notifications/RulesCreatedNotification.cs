/*
 * Notification that reports the starting rules just created, as a sequence that is never null.
 */
using System;
using System.Collections.Generic;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Notifications;

namespace Obnevio.Workflow.Notifications
{
    public sealed class RulesCreatedNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RulesCreatedNotification"/> class.
        /// </summary>
        public RulesCreatedNotification(StartingRule rule)
        {
            // Casting to object forces a reference null check that skips any == operator
            // StartingRule may define. A null rule yields an empty array rather than a one-element
            // array holding null.
            if ((object)rule != null)
            {
                this.StartingRules = new StartingRule[] { rule };
            }
            else
            {
                this.StartingRules = new StartingRule[0];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RulesCreatedNotification"/> class.
        /// </summary>
        public RulesCreatedNotification(IEnumerable<StartingRule> rules)
        {
            // A non-null sequence is kept as given, without copying, so later changes to the
            // caller's collection show through StartingRules.
            if (rules != null)
            {
                this.StartingRules = rules;
            }
            else
            {
                this.StartingRules = new StartingRule[0];
            }
        }

        /// <summary>
        /// The new StartingRule
        /// </summary>
        public IEnumerable<StartingRule> StartingRules
        {
            get;
            private set;
        }


        public override DesignerNotificationType Type
        {
            get
            {
                return DesignerNotificationType.RulesCreated;
            }
        }
    }
}
