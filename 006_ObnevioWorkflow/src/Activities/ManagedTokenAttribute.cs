/*
 * Repeatable, inherited attribute on activity classes that declares a managed token with a name
 * and a type name, and says whether the activity name is prepended.
 */
using System;

namespace Obnevio.Workflow.Activities
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class ManagedTokenAttribute : ActivityTokenAttribute
    {
        #region Construction

        public ManagedTokenAttribute(string tokenName, string typeName, bool prependActivityName)
            : base(tokenName, typeName)
        {
            this.PrependActivityName = prependActivityName;
            this.IsManaged = true;
        }

        #endregion //Construction
    }
}
