using System;
using System.Collections.Generic;
namespace Obnevio.Workflow.ComponentModel.Conditions
{
    /// <summary>
    /// a factory to create condition objects for the GUI
    /// </summary>
    /// <remarks>this class is not meant to be used by code:  it is meant to be used by the GUI to create conditions.
    /// code should create conditions directly using constructors</remarks>
    public class DebugConditionFactory : ConditionFactoryBase
    {
        
        /// <summary>
        /// create a new root condition
        /// </summary>
        /// <returns> an empty, blank or operator</returns>
        public override CompositeConditionEx CreateRootCondition()
        {
            // The root and composite conditions are both plain CompositeConditionEx instances.
            return new CompositeConditionEx();
        }

        /// <summary>
        /// create a new blank condition
        /// </summary>
        /// <returns> a new blank condition</returns>
        public override ConditionEx CreateBlankCondition()
        {
            return new DebugCondition();
        }

        /// <summary>
        /// create a new composite condition
        /// </summary>
        /// <returns> a new composite condition</returns>
        public override CompositeConditionEx CreateCompositeCondition()
        {
            return new CompositeConditionEx();
        }

        /// <summary>
        /// create a condition
        /// </summary>
        /// <param name="conditionType">the type of the condition (used as "the interface")</param>
        /// <param name="blankCondition">a prototype condition of the type needed by the base</param>
        /// <returns>a condidtion of the type specified by conditionType</returns>
        public override ConditionEx CreateCondition(Type conditionType, ConditionEx blankCondition)
        {
            // blankCondition is ignored. The type needs a public parameterless constructor, and
            // any type that is not a ConditionEx causes an invalid cast.
            ConditionEx result = (ConditionEx)Activator.CreateInstance(conditionType);

            return result;
        }

        /// <summary>
        /// enumerate the types of conditions
        /// </summary>
        public override IEnumerable<Type> ConditionTypes
        {
            get
            {
                // A new list is built on every read, and this order is the order the editor
                // receives.
                return new List<Type>
                        { 
                            typeof(DebugCondition),
                            typeof(DebugCondition2),
                            typeof(IndexedCondition),
                            typeof(IndexedCondition2),
                            typeof(GenericDebugCondition),
                         };
            }
        }
    }
}
