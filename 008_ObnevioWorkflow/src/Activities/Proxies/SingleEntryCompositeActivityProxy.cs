/*
 * Gives the composite, profile-based activity proxy a single bindable repository entry, alongside
 * its inherited connection profile. EntryInformation keeps no value of its own. The binding stored
 * under that name is what gets published and validated, and it is matched against renamed
 * activities to refresh the summary. Each override handles only the EntryInformation name.
 * Publishing and validation forward other names to the base composite proxy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using Obnevio.ComponentModel;
using System.ComponentModel;

namespace Obnevio.Workflow.Activities.Proxies
{
    /// <summary>
    /// A base composite activity utilizing the Obnevio standard namespace entry editor.
    /// </summary>
    [SRMetadata("ActivityMetadata_Entry")]
    [DesignerVisible(false)]
    public class SingleEntryCompositeActivityProxy : ProfileCompositeActivityProxy, ISupportBindingValidation
    {
        public SingleEntryCompositeActivityProxy()
        {
            // Opts in to display-name changes of any activity. The override near the end uses them
            // to refresh the summary when the bound activity is renamed.
            this.SubscribeToAnyActivityDisplayNameChanged = true;
        }

        /// <summary>
        /// This one key links the property list, the binding lookup, the binding queries,
        /// publishing and validation, so it must match in all of them.
        /// </summary>
        public const string EntryInformationPropertyName = "EntryInformation";

        /// <summary>
        /// This property contains information about a Obnevio repository entry.
        /// </summary>    
        [EditControl(typeof(EntryInformationEditControl), UseDefaultEditControl = false)]
        [SingleEntrySummary]
        [BindingTarget(true)]
        [CommonWorkflowDisplayNameAttribute("RoutingActivity_EntryPropertyName")] 
        [SRDescription("ObnevioActivity_EntryInformation_Desc")]
        [Sortable(80)]
        public virtual EntryInformation82 EntryInformation
        {
            // Always returns null and the setter ignores its value; the entry lives in the binding
            // retrieved with GetBinding under this property's name.
            get { return null; }
            set { }
        }

        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            List<string> propertyNames = new List<string>(base.GetPropertyNames());
            // The resulting order is the base names, including ProfileId, followed by
            // EntryInformation.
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
                // When the property has no binding, this returns a one-element array containing
                // null.
                return new ActivityBindingProxy[] { binding };
            }
            // Any property other than EntryInformation gets null instead of an empty array.
            return null;
        }

        public virtual Type[] GetBindingTypes(string property)
        {
            // The type is fixed here and does not consult EntryBindingType, so overriding that
            // property does not change this result.
            if (property == EntryInformationPropertyName)
                return new Type[] { typeof(EntryInformation82) };

            return null;
        }
        #endregion

        /// <summary>
        /// Return the type to be used by the activity to describe the bound entry information
        /// </summary>
        protected virtual Type EntryBindingType
        {
            get
            {
                return typeof(EntryInformation82);
            }
        }

        protected override void OnPublishBinding(Obnevio.Workflow.ComponentModel.IWorkflowProxyPublisher publisher, string property, Obnevio.Workflow.ComponentModel.ActivityBindingProxy binding)
        {
            if (property == EntryInformationPropertyName)
            {
                if ((binding != null) && (binding.BoundActivityProxy != null))
                {
                    // The bound activity's proxy publishes the value, using EntryBindingType, this
                    // activity's SafeName and the property name. A missing binding or bound proxy
                    // means nothing is published, and the base method is skipped.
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
            // All three conditions must hold; renames of unrelated activities, or renames while no
            // entry is bound, leave the summary alone.
            if (activity != null && entryInformationBinding != null && activity == entryInformationBinding.BoundActivityProxy)
            {
                this.Description.RefreshSummary();
            }
        }

        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            // The base validation runs first, which covers the ProfileId check.
            base.ValidateProperty(propertyName, collection);

            if (propertyName == EntryInformationPropertyName)
            {
                // Binding problems are reported with the Entry message wording and are added as
                // errors, not warnings.
                IEnumerable<string> errorMessages = ActivityBindingUtil.ValidateBindings(this, propertyName, ActivityBindingUtil.BindingTypeForValidationMessage.Entry);
                collection.AddErrors(errorMessages);
            }
        }
    }
}
