/*
 * Declares the activity proxy contract the designer works with: naming, enablement, parent links,
 * bindings, named properties, publishing and validation. WorkflowValidator relies on part of it:
 * it skips a proxy whose Enabled is false, calls RefreshPropertyValidationErrors for each name
 * from GetPropertyNames and then RefreshOtherValidationErrors before reading ValidationErrors, and
 * walks Parent upward to find an IWorkflowProfile. IActivityProxyExInternal is a separate
 * interface that gives Key a setter and adds the Unreachable flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Workflow.ComponentModel.Compiler;
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IActivityProxyEx : IXmlSerializable, INameValidationService, Obnevio.ComponentModel.INameValidation, ISupportReachability
    {
        #region Events

        event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        #endregion

        #region Properties

        string DisplayName { get; set; }

        string SafeName { get; }
        bool Enabled { get; set; }

        bool IsAncestorDisabled { get; }

        ActivityDescription Description { get; set; }

        bool IsValid { get; }
        bool HasWarnings { get; }
        bool HasErrors { get; }

        bool IsRequiredByParent { get; }

        string Key { get; }

        /// <summary>
        /// Typed as a composite, so a walk up through Parent only passes composite proxies;
        /// WorkflowValidator's profile lookup follows it until it finds a profile or reaches null.
        /// </summary>
        ICompositeActivityProxyEx Parent { get; set; }
        ICompositeActivityProxyEx RootActivity { get; }
        ICompositeActivityProxyEx DynamicRootActivity { get; }

        ReadOnlyCollection<Type> AllowedParentTypes { get; }

        ReadOnlyCollection<ValidationError> ValidationErrors { get; }

        #endregion

        #region Methods

        IProxyTokenService GetTokenService();

        void SetBinding(string propertyName, ActivityBindingProxy binding);

        /// <summary>
        /// Same as the two-argument form, plus a flag for whether the changed event is suppressed.
        /// </summary>
        void SetBinding(string propertyName, ActivityBindingProxy binding, bool suppressChangedEvent);

        ActivityBindingProxy GetBinding(string propertyName);

        bool IsBound(string propertyName);

        ReadOnlyCollection<string> GetBindableProperties();

        bool IsBindingAllowed(string propertyName);

        bool IsAutoScopeBindingAllowed(string propertyName);

        IActivityProxyEx Clone();

        ReadOnlyCollection<string> GetPropertyNames();

        object GetProperty(string propertyName);

        bool SetProperty(string propertyName, object value);

        void Publish(IWorkflowProxyPublisher publisher);

        void PublishBinding(IWorkflowProxyPublisher publisher, ActivityBindingProxy binding, Type bindingType, string proxy, string property);

        void PublishToken(IWorkflowProxyPublisher publisher, Token token);

        void Initialize(IWorkflow workflow);

        void InitializeDynamicActivity(ICompositeActivityProxyEx rootActivity, string displayName);

        void Uninitialize(IWorkflow workflow);

        void RefreshOtherValidationErrors();
        void RefreshPropertyValidationErrors(string propertyName);

        void SuspendValidation();
        void ResumeValidation();

        #endregion
    }

    /// <summary>
    /// Holds settable counterparts kept off the public interface: Key gets a setter here, and
    /// GenerateNewKey produces a key value.
    /// </summary>
    public interface IActivityProxyExInternal
    {
        string Key { get; set; }

        bool Unreachable { get; set; }

        string GenerateNewKey();
    }
}
