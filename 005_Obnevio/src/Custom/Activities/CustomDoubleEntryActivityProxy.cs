using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Obnevio.ComponentModel;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.UI;
using Obnevio.Serialization;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Represents out-of-the-box double entry activity for the custom activity SDK.
    /// Note that functionalities are still subject to changes and are not backward compatible.
    /// </summary>
    [DesignerVisibleAttribute(false)]
    public abstract class CustomDoubleEntryActivityProxy : CustomSingleEntryActivityProxy
    {
        #region Public Constants

        /// <summary>
        /// Represents the name of the <see cref="TargetEntry"/> property.
        /// This field is constant.
        /// </summary>
        public const string TargetEntryPropertyName = "TargetEntry";
        #endregion

        #region Public properties

        /// <summary>
        /// Holds no value: get always returns null and set discards its argument. The entry reaches
        /// the activity only through a binding under this name.
        /// </summary>
        [EditControlAttribute(typeof(EntryInformationEditControl), UseDefaultEditControl = false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        [BindingTarget(true)]
        [Sortable(90)]
        public virtual EntryInformation82 TargetEntry
        {
            get
            {
                return null;
            }
            set
            {
                
            }
        }

        #endregion

        #region Public Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDoubleEntryActivityProxy"/> class.
        /// </summary> 
        public CustomDoubleEntryActivityProxy()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves a list of all available property names on the object.
        /// </summary>
        /// <returns>Returns a list of all available property names on the object.</returns>
        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            List<string> propertyNames = new List<string>(base.GetPropertyNames());
            // Appended after the base names so generic property enumeration includes TargetEntry.
            propertyNames.Add(CustomDoubleEntryActivityProxy.TargetEntryPropertyName);
            return propertyNames.AsReadOnly();
        }


        /// <summary>
        /// Returns all properties in the activity proxy that can be implemented with bindings.
        /// </summary>
        /// <returns>Returns all properties in the activity proxy that can be implemented with bindings.</returns>
        public override string[] GetPropertiesWithBindingsToValidate()
        {
            List<string> propertyNames = new List<string>(base.GetPropertyNames());
            propertyNames.Add(CustomDoubleEntryActivityProxy.TargetEntryPropertyName);
            return propertyNames.ToArray();
        }


        /// <summary>
        /// Retrieves a list of all activity bindings (ActivityBindingProxy objects) defined
        /// for the specified property.
        /// </summary>
        /// <param name="property">The name of the property to retrieve bindings for.</param>
        /// <returns>Returns a list of all activity bindings defined for the specified property.</returns>
        public override ActivityBindingProxy[] GetBindings(string property)
        {
            if (property == CustomDoubleEntryActivityProxy.TargetEntryPropertyName)
            {
                // TargetEntry takes a single binding, so the result is always a one-element array
                // wrapping whatever GetBinding returns.
                ActivityBindingProxy binding = base.GetBinding(property);
                return new ActivityBindingProxy[] { binding };
            }
            else
            {
                return base.GetBindings(property);
            }
        }

        /// <summary>
        /// Gets types associated with a bindable property.
        /// </summary>
        /// <param name="property">The name of the property.</param>
        /// <returns>Returns an array of Type objects associated with the property, or null.</returns>
        public override Type[] GetBindingTypes(string property)
        {
            // Only EntryInformation82 values may be bound to TargetEntry.
            if (property == CustomDoubleEntryActivityProxy.TargetEntryPropertyName)
                return new Type[] { typeof(EntryInformation82) };

            return base.GetBindingTypes(property);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Publishes the specified property value and its binding. Called by the PublishBinding method in the ActivityProxy class.
        /// </summary>
        /// <param name="publisher">An WorkflowProxyPublisher object that represents the proxy.</param>
        /// <param name="property">Name of the property being published.</param>
        /// <param name="binding">An ActivityBindingProxy object that represents the property binding for this activity proxy.</param>
        protected override void OnPublishBinding(IWorkflowProxyPublisher publisher, string property, ActivityBindingProxy binding)
        {
            if (property == CustomDoubleEntryActivityProxy.TargetEntryPropertyName)
            {
                // An unbound TargetEntry, or one whose binding has no source activity, publishes
                // nothing. The base is not called for this property.
                if (binding != null && binding.BoundActivityProxy != null)
                {
                    // The source activity publishes the binding, targeting this activity by
                    // SafeName and property name.
                    binding.BoundActivityProxy.PublishBinding(publisher, binding, EntryBindingType, this.SafeName, property);
                }
            }
            else
            {
                base.OnPublishBinding(publisher, property, binding);
            }
        }

        protected override void OnAnyActivityDisplayNameChanged(IActivityProxyEx activity, ChangedEventArgs<string> e)
        {
            // The base runs first. The summary is then redrawn only when the renamed activity
            // feeds either entry binding.
            base.OnAnyActivityDisplayNameChanged(activity, e);
            ActivityBindingProxy entryBinding = this.GetBinding(EntryInformationPropertyName);
            ActivityBindingProxy secondEntryBinding = this.GetBinding(CustomDoubleEntryActivityProxy.TargetEntryPropertyName);
            if (activity != null)
            {
                if ((entryBinding != null && activity == entryBinding.BoundActivityProxy)||
                    (secondEntryBinding != null && activity == secondEntryBinding.BoundActivityProxy))
                {
                    this.Description.RefreshSummary();
                }
            }
        }


        /// <summary>
        /// Validates the value of a property.
        /// </summary>
        /// <param name="propertyName">Name of the property to validate.</param>
        /// <param name="collection">Collection of errors found during validation.</param>
        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            base.ValidateProperty(propertyName, collection);
            
            if (propertyName == CustomDoubleEntryActivityProxy.TargetEntryPropertyName)
            {
                // TargetEntry is validated through its binding only; other properties are left to
                // the base.
                var errors = ActivityBindingUtil.ValidateBindings(this, propertyName, ActivityBindingUtil.BindingTypeForValidationMessage.Entry);
                collection.AddErrors(errors);
            }
        }


        #endregion

    }
}
