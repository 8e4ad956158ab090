using System;
using System.Collections.Generic;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Notifications;

namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Unlike the created notification, the single-rule constructor keeps a null rule as a
    /// one-element array.
    /// </summary>
    public sealed class RulesDeletedNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RulesDeletedNotification"/> class.
        /// </summary>
        public RulesDeletedNotification(StartingRule rule)
        {
            // A null rule is not filtered out, so consumers may see a null entry.
            this.StartingRules = new StartingRule[] { rule };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RulesDeletedNotification"/> class.
        /// </summary>
        public RulesDeletedNotification(IEnumerable<StartingRule> rules)
        {
            if (rules != null)
            {
                this.StartingRules = rules;
            }
            else
            {
                // A null sequence becomes an empty array, so StartingRules is never null on this
                // path.
                this.StartingRules = new StartingRule[0];
            }
        }

        /// <summary>
        /// The deleted starting rules.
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
                return DesignerNotificationType.RulesDeleted;
            }
        }
    }
}
