using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Resources;
using System.Workflow.ComponentModel;
using System.Xml;
using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.Workflow;
using Obnevio.Workflow.Publishing;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
    [ProxyFor(typeof(FaultHandlerActivity))]
    [DesignerVisible(false)]
    public class FaultHandlerActivityProxy : CompositeActivityProxyEx
    {
        #region Fields
        // The type name of the exception that this fault handler will be handling.
        private string faultType;
        #endregion Fields

        #region Public Constants and Properties

        // The name of the FaultType property.
        public const string FaultTypePropertyName = "FaultType";

        // The exception type of the exception that this fault handler will be handling.
        // The type should inherit from Exception.
        [Browsable(false), Sortable(2)]
        public virtual string FaultType
        {
            get
            {
                return this.faultType;
            }
            set
            {
                if (this.faultType != value)
                {
                    this.faultType = value;
                }
            }
        }

        // An Exception representing the exception that caused this fault handler to fire.
        // This property is bound when the fault handler runs.
        // This property is read-only, because it is assigned internally by the WF runtime
        // when this activity is executed.
        [BindingSource(true), Browsable(false)]
        public virtual Exception Fault
        {
            get
            {
                return null;
            }
        }

        [Browsable(false)]
        public override ChildrenExecutionStyle ExecutionStyle
        {
            get
            {
                return ChildrenExecutionStyle.Event;
            }
        }

        [Browsable(false)]
        public override bool IsGuaranteedToRun
        {
            get
            {
                return false;
            }
        }

        #endregion Public Constants and Properties

        /// <summary>
        /// A new handler starts out catching the base Exception type, which matches how an empty
        /// FaultType is treated during validation.
        /// </summary>
        public FaultHandlerActivityProxy()
        {
            this.faultType = typeof(Exception).FullName;
            // Children of a fault handler are published as a container of their own, unlike the
            // enclosing FaultHandlersActivityProxy, which does not publish one.
            this.PublishChildContainer = true;
        }

        #region Public Methods

        // returns the value of the specified proxy property
        public override object GetProperty(string propertyName)
        {
            if (propertyName == FaultTypePropertyName)
            {
                return this.FaultType;
            }
            return base.GetProperty(propertyName);
        }

        // sets the value of the specified proxy property
        public override bool SetProperty(string propertyName, object value)
        {
            if (propertyName == FaultTypePropertyName)
            {
                this.FaultType = (string)value;
                return true;
            }

            return base.SetProperty(propertyName, value);
        }

        /// <summary>
        /// Publishes the properties of this proxy to the activity.
        /// </summary>
        /// <param name="publisher">The publisher.</param>
        public override void Publish(IWorkflowProxyPublisher publisher)
        {
            base.Publish(publisher);

            // publish the type as a type name
            AdvancedPublishing.AssignTypeNameToTypeProperty(
                this,
                publisher,
                AdvancedPublishing.GetTypeMethod.TypeGetterGetType,
                FaultTypePropertyName,
                this.FaultType);
        }

        /// <summary>
        /// Virtual so that sibling types can be resolved another way; a null result makes
        /// validation warn instead of comparing types.
        /// </summary>
        public virtual Type ResolveFaultType(string typeName)
        {
            return TypeGetter.GetType(typeName);
        }
        #endregion Public Methods

        #region Protected Methods

        // Reads the proxy property values from the XML.
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // Only acts when the reader is positioned on the FaultType element after the base
            // properties have been read, so this element has to be written after them as well.
            if (reader.Name == FaultTypePropertyName)
            {
                this.FaultType = reader.ReadElementContentAsString();
            }
        }

        // Writes the proxy property values to the XML.
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            // Written straight after the base properties so that ReadProperties finds the element
            // in the same order.
            writer.WriteElementString(FaultTypePropertyName, this.faultType);
        }

        // Validate the FaultType property value
        //
        // Checks to see if the FaultType property value is not empty,
        // is a valid type convertable to an Exception, and that it
        // is not handled by an earlier fault handler.
        //
        protected virtual void ValidateFaultType(IValidationErrorCollection collection)
        {
            // keep track of the exception types that we've seen
            Dictionary<Type, string> exceptionTypes = new Dictionary<Type, string>();

            // Only handlers under the same parent compete with each other; a handler without a
            // parent gets no FaultType checks.
            ICompositeActivityProxyEx fhsp = this.Parent;
            if (fhsp != null)
            {
                ReadOnlyCollection<IActivityProxyEx> siblings = fhsp.Children;
                // Siblings are visited in order, and only those before this handler and this
                // handler itself are checked, since a later handler cannot hide an earlier one.
                for (int i = 0; i < siblings.Count; i++)
                {
                    FaultHandlerActivityProxy siblingProxy =
                        siblings[i] as FaultHandlerActivityProxy;
                    // Disabled handlers are skipped, so they neither hide later handlers nor get
                    // reported themselves.
                    if (siblingProxy != null && siblingProxy.Enabled)
                    {
                        // get name of the exception type
                        string siblingExceptionTypeName = siblingProxy.FaultType;

                        // assume that an empty type name means the base Exception type,
                        // because that's the default in the Workflow API
                        if (string.IsNullOrEmpty(siblingExceptionTypeName))
                        {
                            siblingExceptionTypeName = typeof(Exception).FullName;
                        }

                        // Types that cannot be resolved are never recorded, so they cannot hide
                        // later handlers.
                        Type siblingExceptionType = ResolveFaultType(siblingExceptionTypeName);
                        // only perform these checks if the siblingExceptionType could be found
                        if (siblingExceptionType != null)
                        {
                            string previousMatchingType = null;
                            foreach (KeyValuePair<Type, string> exceptionTypeAndSibling in exceptionTypes)
                            {
                                // An earlier handler hides this one when its type is the same or a
                                // base type. For example, an earlier Exception handler hides a
                                // later ArgumentException handler, but an earlier
                                // ArgumentException handler does not hide a later Exception
                                // handler.
                                if (exceptionTypeAndSibling.Key == siblingExceptionType ||
                                    exceptionTypeAndSibling.Key.IsAssignableFrom(siblingExceptionType))
                                {
                                    // match!
                                    previousMatchingType = exceptionTypeAndSibling.Value;
                                    break;
                                }
                            }
                            // Errors and warnings are added only for this handler; matches among
                            // other siblings just decide what is recorded.
                            if (!string.IsNullOrEmpty(previousMatchingType))
                            {
                                // add validation error if this FaultHandler matches a previous one.
                                if (this == siblingProxy)
                                {
                                    collection.AddError(Resources.Validation_CatchHandlerWillNotExecute,
                                        ValidationErrorType.FaultHandlerWillNotExecute, previousMatchingType,
                                        siblingExceptionType.FullName);
                                }
                            }
                            else
                            {
                                // Only record the exception type if we didn't have
                                // a match.  This behavior matches the Workflow
                                // validation logic in
                                // FaultHandlersActivity.ValidateCompensatableChildren
                                // in Microsoft.Workflow.ComponentModel/Compiler/
                                // Validation.cs.

                                exceptionTypes[siblingExceptionType] = siblingProxy.DisplayName;
                            }
                        }
                        else if (this == siblingProxy)
                        {
                            // A type that cannot be resolved gives only a warning, because it
                            // might still exist when the workflow runs.
                            collection.AddWarning(Resources.Validation_CouldNotResolveType,
                                ValidationErrorType.FaultTypeCouldNotBeResolved, siblingExceptionTypeName);
                        }
                    }

                    // stop processing sibling FaultHandlers if we get to ourselves
                    if (this == siblingProxy)
                    {
                        // Earlier siblings have already been processed when this point is reached,
                        // so the loop can stop here.
                        break;
                    }
                }
            }
        }
        #endregion Protected Methods
    }
}
