using Obnevio.Workflow.ComponentModel.AttachedProperties;


namespace Obnevio.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// Identifies a property linked to an activity.
    /// </summary>
    public sealed class LinkedProperty
    {
        /// <summary>
        /// Creates a new instance from an existing linked property.
        /// </summary>
        /// <param name="property">The linked property to copy the identifiers from.</param>
        public LinkedProperty(ILinkedProperty property)
        {
            this.Id = property.Id;
            // The property's ObjectType becomes the property type id.
            this.PropertyTypeId = property.ObjectType;
            this.InternalId = property.InternalId;
        }

        /// <summary>
        /// Creates a new instance from the given identifiers.
        /// </summary>
        /// <param name="propertyId">The property id.</param>
        /// <param name="propertyType">The property type id.</param>
        /// <param name="internalId">The internal id.</param>
        public LinkedProperty(int propertyId, int propertyType, string internalId)
        {
            this.Id = propertyId;
            this.PropertyTypeId = propertyType;
            this.InternalId = internalId;
        }

        /// <summary>
        /// Gets the property id.
        /// </summary>
        public int Id
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the property type id.
        /// </summary>
        public int PropertyTypeId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the internal id.
        /// </summary>
        public string InternalId
        {
            get;
            private set;
        }
    }
}
