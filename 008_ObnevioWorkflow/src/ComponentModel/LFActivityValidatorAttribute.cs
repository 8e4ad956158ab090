using System;
using Obnevio.Workflow;


namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// This class is used to add extra validators to activities.
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Class)]
    public class LFActivityValidatorAttribute : Attribute
    {
        private Type activityType;
        private string typeName;

        /// <summary>
        /// Creates a new instance of the LFActivityValidatorAttribute class.
        /// </summary>
        /// <param name="type">The type of the validator.</param>
        public LFActivityValidatorAttribute(Type type)
        {
            if (type == null)
            {
                throw WER.NewArgumentNullException("type");
            }

            this.Type = type;
        }

        /// <summary>
        /// Creates a new instance of the LFActivityValidatorAttribute class.
        /// </summary>
        /// <param name="typeName">The type name of the validator.</param>
        public LFActivityValidatorAttribute(string typeName)
        {
            // The name is stored without being checked and is resolved only when Type is first
            // read, so a bad name shows up later as a null Type, not as an error here.
            this.typeName = typeName;
        }

        /// <summary>
        /// Gets or sets the type of the validator.
        /// </summary>
        public Type Type
        {
            get
            {
                // The lookup is cached once it succeeds. If it returns null, every later read
                // tries the lookup again.
                if (this.activityType == null && !String.IsNullOrEmpty(this.typeName))
                {
                    this.activityType = TypeGetter.GetType(this.typeName);
                }

                return this.activityType;
            }
            set
            {
                // Setting null is rejected, but the string constructor can still leave Type null
                // when no name is given.
                if (value == null)
                {
                    throw WER.NewArgumentNullException("value");
                }

                this.activityType = value;
            }
        }
    }
}
