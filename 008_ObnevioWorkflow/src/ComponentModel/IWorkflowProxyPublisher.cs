/*
 * A CodeDom publishing context for a workflow. Besides being a designer serialization manager and
 * service provider, it makes unique variable names and adds activities, property values,
 * dependency properties, variables, bindings and tokens to the generated WorkflowType. It also
 * resolves dynamic activities.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflowProxyPublisher : IDesignerSerializationManager, IServiceProvider
    {
        /// <summary>
        /// Variable names are made unique per method name; the second overload also takes a
        /// variable name.
        /// </summary>
        string GetUniqueVariableName(string methodName);

        string GetUniqueVariableName(string methodName, string variableName);

        /// <summary>
        /// Adds an activity under a parent CodeExpression. The overloads type it by Type or by a
        /// type name string, or give it a name without a proxy.
        /// </summary>
        void AddActivity(IActivityProxyEx activityProxy, Type activityType, CodeExpression parent);

        void AddActivity(IActivityProxyEx activityProxy, string activityType, CodeExpression parent);

        void AddActivity(string name, Type activityType, CodeExpression parent);

        void AssignToProperty(IActivityProxyEx activity, string propertyName, object value);

        void SetDependencyProperty(IActivityProxyEx activity, System.Workflow.ComponentModel.DependencyProperty property, object value);

        void AddVariable(string name, Type varType);

        /// <summary>
        /// Links a property on one activity to a property on another. The all-string overload names
        /// both activities instead of passing proxies.
        /// </summary>
        void AddBinding(IActivityProxyEx boundToProxy, string boundProperty, IActivityProxyEx boundFromActivity, string boundFromProperty);

        void AddBinding(IActivityProxyEx boundToProxy, string boundProperty, Type baseType, IActivityProxyEx boundFromActivity, string boundFromProperty);

        void AddBinding(string boundToActivity, string boundProperty, Type baseType, string boundFromActivity, string boundFromProperty);

        void AddToken(Token token);

        void AddToken(string tokenName, string activityName, Type tokenType, string bindingName);

        void AddToken(string tokenName, string activityName, Type tokenType, string bindingName, string bindingActivity);

        /// <summary>
        /// The CodeDom type declaration for the workflow being published.
        /// </summary>
        CodeTypeDeclaration WorkflowType { get; }

        string WorkflowKey { get; }

        bool PublishToServer { get; }

        bool AddCustomStatements(IActivityProxyEx activityProxy, CodeStatementCollection collection);

        /// <summary>
        /// Takes the same parameters as IDynamicActivityContainer.FindDynamicActivity.
        /// </summary>
        IActivityProxyEx GetDynamicActivity(IActivityProxyEx contextActivity, string activityName, bool isSafeName);
    }
}
