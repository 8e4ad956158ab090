/*
 * Extends a single-entry activity proxy with a second entry binding, TargetEntry, which sits
 * beside the inherited EntryInformation binding. Each override checks whether the property asked
 * for is TargetEntry and handles it here; any other property goes to the base class. Through these
 * overrides TargetEntry joins the property list, binding validation, binding types and publishing.
 * When an activity bound to either entry binding changes its display name, the description summary
 * is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Resources;
using System.Workflow.ComponentModel;
using Microsoft.Win32;
using Obnevio;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.Publishing;
using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Activities.Proxies
{
    [SRMetadata("ActivityMetadata_Entry")]
    [DesignerVisible(false)]
    public class DoubleEntryActivityProxy : SingleEntryActivityProxy
    {
        public const string TargetEntryPropertyName = "TargetEntry";

        /// <summary>
        /// Only TargetEntry allows automatic scope binding, and the base class is not consulted, so
        /// every other property name, inherited ones included, returns false.
        /// </summary>
        public override bool IsAutoScopeBindingAllowed(string propertyName)
        {
            return propertyName == TargetEntryPropertyName;
        }

        [EditorBrowsable(EditorBrowsableState.Never), Sortable(80), EditControl(typeof(EntryInformationEditControl), UseDefaultEditControl = false)]
        [BindingTarget(true)]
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

        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            // Copies the inherited names and appends TargetEntry, so the caller gets one name more
            // than the base returns.
            List<string> propNames = new List<string>(base.GetPropertyNames());
            propNames.Add(TargetEntryPropertyName);
            return propNames.AsReadOnly();
        }

        public override string[] GetPropertiesWithBindingsToValidate()
        {
            // TargetEntry is added to the inherited set of properties whose bindings get
            // validated.
            List<string> props = new List<string>(base.GetPropertiesWithBindingsToValidate());
            props.Add(TargetEntryPropertyName);
            return props.ToArray();
        }

        public override ActivityBindingProxy[] GetBindings(string property)
        {
            if (property == TargetEntryPropertyName)
            {
                // TargetEntry carries exactly one binding, so its result is a one-element array
                // wrapping whatever GetBinding returns.
                ActivityBindingProxy entryInfoBinding = this.GetBinding(property);

                return new ActivityBindingProxy[] { entryInfoBinding };
            }

            return base.GetBindings(property);
        }

        public override Type[] GetBindingTypes(string property)
        {
            if (property == TargetEntryPropertyName)
            {
                // A binding to TargetEntry must be of type EntryInformation82.
                return new Type[] { typeof(EntryInformation82) };
            }

            return base.GetBindingTypes(property);
        }

        protected override void OnPublishBinding(IWorkflowProxyPublisher publisher, string property, ActivityBindingProxy binding)
        {
            if (property == TargetEntryPropertyName)
            {
                // A missing binding, or one with no bound activity, publishes nothing; otherwise
                // the bound activity publishes it under this proxy's SafeName and the property
                // name, using the inherited EntryBindingType.
                if (binding != null && binding.BoundActivityProxy != null)
                {
                    binding.BoundActivityProxy.PublishBinding(publisher, binding, EntryBindingType, this.SafeName, property);
                }
            }
            else
            {
                // Base publishing is skipped for TargetEntry and used for all other properties.
                base.OnPublishBinding(publisher, property, binding);
            }
        }

        protected override void OnAnyActivityDisplayNameChanged(IActivityProxyEx activity, Obnevio.ChangedEventArgs<string> e)
        {
            base.OnAnyActivityDisplayNameChanged (activity, e);

            ActivityBindingProxy entryInfoBinding = this.GetBinding(SingleEntryActivityProxy.EntryInformationPropertyName);
            ActivityBindingProxy targetEntryInfoBinding = this.GetBinding(TargetEntryPropertyName);

            // The summary is refreshed only when the renamed activity is the source of one of the
            // two entry bindings; a null activity, or one bound to neither, leaves it unchanged.
            if (activity != null)
            {
                if ((entryInfoBinding != null && (activity == entryInfoBinding.BoundActivityProxy)) ||
                    (targetEntryInfoBinding != null && (activity == targetEntryInfoBinding.BoundActivityProxy)))
                {
                    // one of our two EntryInformation bindings has changed.
                    // refresh our properties description, so we'll show up-to-date EntryInformation.
                    this.Description.RefreshSummary();
                }
            }
        }

        protected override void ValidateProperty(string propertyName, Obnevio.Workflow.ComponentModel.IValidationErrorCollection collection)
        {
            // Base validation runs for every property first; for TargetEntry, the entry-binding
            // check's messages are then added as errors.
            base.ValidateProperty(propertyName, collection);

            if (propertyName == TargetEntryPropertyName)
            {
                IEnumerable<string> messages = ActivityBindingUtil.ValidateBindings(this, propertyName,
                    ActivityBindingUtil.BindingTypeForValidationMessage.Entry);

                collection.AddErrors(messages);
            }
        }
    }
}
