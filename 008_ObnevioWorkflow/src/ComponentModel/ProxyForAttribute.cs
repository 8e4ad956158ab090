using System;
using Obnevio.Workflow;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Adds proxy information to a class.
	/// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ProxyForAttribute : Attribute
    {
        /// <summary>
        /// Starts null and stays null when only a name is given, until Type is first read.
        /// </summary>
        private Type activityType = null;
        private string typeName;

        /// <summary>
        /// Initializes a new instance of the ProxyForAttribute class.
        /// </summary>
        /// <param name="type">The System.Type that the attributed class is a proxy for.</param>
        public ProxyForAttribute(Type type)
        {
            if (type == null)
            {
                throw WER.NewArgumentNullException("type");
            }
            this.Type = type;
        }

		/// <summary>
		/// Gets the type name.
		/// </summary>
        public string TypeName
        {
            get
            {
                return this.typeName; 
            }
        }

        /// <summary>
        /// Initializes a new instance of the ProxyForAttribute class.
		/// <para>Use this constructor to specify the type by name when the type that you are providing a proxy for is in an assembly that is not referenced by the designer project.</para>
		/// <para>Use the Type constructor whenever possible. </para>
        /// </summary>
        /// <param name="typeName">A string value containing the type name. 
        /// The type name must include the assembly information for parsing with System.Type.GetType.</param>
        public ProxyForAttribute(string typeName)
        {
            // No null check here, so a null or empty name leaves Type null rather than throwing.
            this.typeName = typeName;
        }

		/// <summary>
		/// The type of a given proxied item.
		/// </summary>
        public Type Type
        {
            get
            {
                // Resolves the name once and caches the result, so later reads skip the lookup. If
                // the lookup yields null, every read tries again.
                if (this.activityType == null && !String.IsNullOrEmpty(this.typeName))
                {
                    // The name is resolved here, on first read, rather than in the constructor.
                    activityType = TypeGetter.GetType(typeName);
                }
                return this.activityType;
            }
            set 
            {
                // Once a type is set it takes precedence, because the name is only used while the
                // cached type is null.
                if (value == null)
                {
                    throw WER.NewArgumentNullException("value");
                }
                this.activityType = value;
            }
        }
    }
}
