using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Defines a class that supports getting notified when an attached property has changed
    /// and needs to give the class the opportunity to reassign the property.
    /// </summary>
    /// <typeparam name="T">The <see cref="IActivityProxyEx"/> type that contains this type.</typeparam>
    public interface IReassignAttachedProperties<T>
    {
        /// <summary>
        /// Called when an attached property has changed to a new attached property.
        /// An example is if the Event Log location or Content Manager location has changed.
        /// </summary>
        /// <param name="oldPropertyId">The original id of the old value.</param>
        /// <param name="newPropertyId">The new attached property id.</param>
        /// <returns>True if the item was reassigned.</returns>
        bool ReassignProperty(string oldPropertyId, string newPropertyId);
    }
}
