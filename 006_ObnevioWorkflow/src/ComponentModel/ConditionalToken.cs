/*
 * Base for tokens that produce a boolean through Evaluate; ToString shows that result and
 * evaluates again on every call.
 */
namespace Obnevio.Workflow.ComponentModel
{
    using System;

    [Serializable]
    public abstract class ConditionalToken
    {
        public abstract bool Evaluate();

        public override string ToString()
        {
            return this.Evaluate().ToString();
        }
    }
}
