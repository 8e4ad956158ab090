using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.Runtime
{
    /// <summary>
    /// A condition of the published workflow, evaluated for an activity when the workflow runs.
    /// </summary>
    public interface IActivityCondition
    {
        bool Evaluate(Activity activity, IServiceProvider provider);
    }

    /// <summary>
    /// The published form of a composite condition of the designer: its conditions joined by
    /// AND (conjunction) or OR, and the result negated when asked.
    /// </summary>
    [Serializable]
    public class CompositeActivityCondition : IActivityCondition
    {
        private readonly List<IActivityCondition> conditions = new List<IActivityCondition>();

        public CompositeActivityCondition()
            : this(true, false)
        {
        }

        public CompositeActivityCondition(bool isConjunction, bool isNegated)
        {
            this.IsConjunction = isConjunction;
            this.IsNegated = isNegated;
        }

        public bool IsConjunction { get; set; }

        public bool IsNegated { get; set; }

        public List<IActivityCondition> Conditions
        {
            get { return conditions; }
        }

        /// <summary>
        /// An empty composite is true (before negation), as is an empty AND; an OR needs one
        /// true condition. Evaluation stops at the first condition that decides the result.
        /// </summary>
        public bool Evaluate(Activity activity, IServiceProvider provider)
        {
            bool result = IsConjunction || conditions.Count == 0;
            foreach (IActivityCondition condition in conditions)
            {
                bool value = condition.Evaluate(activity, provider);
                if (IsConjunction && !value)
                {
                    result = false;
                    break;
                }
                if (!IsConjunction && value)
                {
                    result = true;
                    break;
                }
            }
            return IsNegated ? !result : result;
        }
    }

    /// <summary>
    /// The condition the publisher assigns to a conditional activity: it wraps the top-level
    /// composite. Without one the condition is true.
    /// </summary>
    [Serializable]
    public class WorkflowActivityCondition : IActivityCondition
    {
        public CompositeActivityCondition Condition { get; set; }

        public bool Evaluate(Activity activity, IServiceProvider provider)
        {
            return Condition == null || Condition.Evaluate(activity, provider);
        }
    }
}
