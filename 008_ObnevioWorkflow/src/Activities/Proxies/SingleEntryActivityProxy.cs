/*
 * Adds one bindable repository entry property to the profile-based activity proxy, alongside the
 * connection profile it inherits. The entry is not stored in the proxy: EntryInformation is a
 * placeholder, and the binding kept under its name drives publishing, validation and summary
 * refresh. Listing, binding queries, publishing and validation each handle the EntryInformation
 * name here. Publishing and validation pass other names on to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;


namespace Obnevio.Workflow.Activities.Proxies
{
    /// <summary>
    /// A base activity utilizing the Obnevio standard namespace entry editor.
    /// </summary>
    [SRMetadata("ActivityMetadata_Entry")]
    [DesignerVisible(false)]
    public class SingleEntryActivityProxy : ProfileActivityProxy, ISupportBindingValidation
    {
        public SingleEntryActivityProxy()
        {
            // Turns on the inherited flag for display-name changes of other activities. The
            // OnAnyActivityDisplayNameChanged override below uses those changes to refresh the
            // summary when the renamed activity is the bound one.
            this.SubscribeToAnyActivityDisplayNameChanged = true;
        }

        #region Activity Properties
        /// <summary>
        /// The entry that will be used
        /// </summary>    
        [EditorBrowsable(EditorBrowsableState.Never)]
        [EditControl(typeof(EntryInformationEditControl), UseDefaultEditControl = false)]
        [SingleEntrySummary]
        [BindingTarget(true)]
        [CommonWorkflowDisplayName("Entry")]
        [Sortable(80)]
        public virtual EntryInformation82 EntryInformation
        {
            // The getter always returns null and the setter discards its value; the entry is
            // reached only through GetBinding(EntryInformationPropertyName).
            get { return null; }
            set { }
        }
        #endregion

        /// <summary>
        /// This name is the key for the binding, the property list, the binding queries and
        /// validation, so all of them must use the same string.
        /// </summary>
        public const string EntryInformationPropertyName = "EntryInformation";

        /// <summary>
        /// Return the type to be used by the activity to describe the bound entry information
        /// </summary>
        protected virtual Type EntryBindingType
        {
            get
            {
                // Subclasses may override this to publish a different type; GetBindingTypes below
                // still reports EntryInformation82.
                return typeof(EntryInformation82);
            }
        }

        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            List<string> propertyNames = new List<string>(base.GetPropertyNames());
            // The entry is appended after the base names, which already include ProfileId.
            propertyNames.Add(EntryInformationPropertyName);
            return propertyNames.AsReadOnly();
        }

        #region ISupportBindingValidation Members

        public virtual string[] GetPropertiesWithBindingsToValidate()
        {
            return new string[] { EntryInformationPropertyName };
        }
        
        public virtual ActivityBindingProxy[] GetBindings(string property)
        {
            if (property == EntryInformationPropertyName)
            {
                ActivityBindingProxy binding = GetBinding(property);
                // If no binding exists, the array holds a single null element rather than being
                // empty.
                return new ActivityBindingProxy[] { binding };
            }
            // Properties other than EntryInformation report null here, not an empty array.
            return null;
        }

        public virtual Type[] GetBindingTypes(string property)
        {
            if (property == EntryInformationPropertyName)
                return new Type[] { typeof(EntryInformation82) };
            
            return null;
        }
        #endregion

        protected override void OnPublishBinding(IWorkflowProxyPublisher publisher, string property, ActivityBindingProxy binding)
        {
            if (property == EntryInformationPropertyName)
            {
                if ((binding != null) && (binding.BoundActivityProxy != null))
                {
                    // Publishing is delegated to the bound activity's proxy, together with the
                    // binding type, this activity's SafeName and the property name. With no
                    // binding or no bound proxy, nothing is published and the base method is not
                    // called.
                    binding.BoundActivityProxy.PublishBinding(publisher, binding, this.EntryBindingType, this.SafeName, property);
                }
            }
            else
            {
                base.OnPublishBinding(publisher, property, binding);
            }
        }

        protected override void OnAnyActivityDisplayNameChanged(IActivityProxyEx activity, ChangedEventArgs<string> e)
        {
            base.OnAnyActivityDisplayNameChanged(activity, e);

            ActivityBindingProxy entryInformationBinding = this.GetBinding(EntryInformationPropertyName);
            // The summary is refreshed only when the renamed activity is the one this entry is
            // bound to.
            if (activity != null && entryInformationBinding != null && activity == entryInformationBinding.BoundActivityProxy)
            {
                this.Description.RefreshSummary();
            }
        }

        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            // The base runs first, so the ProfileId check still applies. Entry binding messages
            // are then added as errors.
            base.ValidateProperty(propertyName, collection);

            if (propertyName == EntryInformationPropertyName)
            {
                IEnumerable<string> errorMessages = ActivityBindingUtil.ValidateBindings(this, propertyName, ActivityBindingUtil.BindingTypeForValidationMessage.Entry);
                collection.AddErrors(errorMessages);
            }
        }
    }
}
