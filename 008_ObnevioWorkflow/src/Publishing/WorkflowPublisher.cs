/*
 * Builds an in-memory CodeDOM model of a C# workflow class from a tree of activity proxies, then
 * writes it out as source. Callers add activities, property values, bindings, variables and
 * tokens, and each call appends statements to a named bucket in initCompStatements. There is one
 * bucket per activity, plus reserved buckets for initializations, bindings and finalizations.
 * Publish merges the buckets into InitializeComponent in a fixed order, adds an InitializeTokens
 * method built from the collected token bindings, and renders the compile unit with the C#
 * provider. The class also acts as a minimal designer serialization manager and service provider
 * for the CodeDOM serializers it calls, giving them a context stack, the current proxy and the
 * token service.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.IO;
using System.CodeDom;
using System.Workflow.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Globalization;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Serialization;
using Microsoft.CSharp;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Serialization;
using System.Workflow.Activities;
using Obnevio;
using System.Threading;
using System.Reflection;

namespace Obnevio.Workflow.Publishing
{
    /// <summary>
    /// An instance holds all generated code until Publish. AddActivity must run for an activity
    /// before any property value or custom statement targets it, because those calls index the
    /// activity's bucket. AddActivityBinding only tests for the bucket to decide between a field
    /// and a local reference.
    /// </summary>
    internal class WorkflowPublisher : IWorkflowProxyPublisher, IDesignerSerializationManager, IServiceProvider, ITypeVariableProvider, IDisposable, ITokenBindingProvider
    {
        private CodeNamespace ns;
        private CodeTypeDeclaration type;
        private CodeMemberMethod initializeComponent;
        private CodeConstructor constructor;
        /// <summary>
        /// Buckets are keyed by activity safe name, plus "Initializations", "Finalizations",
        /// "Bindings" and the workflow's own name. Statements stay here until
        /// MergeInitializeComponentStatements copies them into InitializeComponent, so
        /// InitializeComponent's statement list is empty before publishing.
        /// </summary>
        private Dictionary<string, CodeStatementCollection> initCompStatements;
        /// <summary>
        /// Per-type counter that RequestName uses to number generated variables.
        /// </summary>
        private Dictionary<Type, int> typeVariableNames;
        /// <summary>
        /// Maps lower-cased "activity_token" keys to binding names. GetTokenBindingPath reads it
        /// while publishing is still under way.
        /// </summary>
        private Dictionary<string, string> tokenBindings = new Dictionary<string, string>();
        /// <summary>
        /// Holds indexer assignments on a local named bindingMap. They are only valid inside the
        /// InitializeTokens method that GenerateTokenCode wraps around them.
        /// </summary>
        private CodeStatementCollection tokenStatements = new CodeStatementCollection();
        private string workflowKey;
        private bool publishToServer;
        /// <summary>
        /// Proxy whose values are currently being serialized. Serializers get it through
        /// GetService(typeof(IActivityProxyEx)).
        /// </summary>
        private IActivityProxyEx currentProxy;
        private Dictionary<string, List<IActivityProxyEx>> dynamicActivities = new Dictionary<string, List<IActivityProxyEx>>();
        private ICompositeActivityProxyEx root;
        private IProxyTokenService tokenService;

        /// <summary>
        /// Context stack handed to serializers through IDesignerSerializationManager.Context.
        /// ExpressionContext entries pushed here tell a serializer which expression its generated
        /// code should fill.
        /// </summary>
        private ContextStack context = new ContextStack();

        public WorkflowPublisher(ICompositeActivityProxyEx root, string name, string key, bool publishToServer)
        {
            this.root = root;
            // The token service is captured once here. GetService falls back to
            // root.GetTokenService() only when this captured value is null.
            this.tokenService = root.GetTokenService();
            this.workflowKey = key;
            this.publishToServer = publishToServer;
            // Dynamic activities left from earlier work are cleared before generation begins, and
            // OnAfterPublish clears them again afterwards.
            if (this.root is IDynamicActivityContainer)
            {
                ((IDynamicActivityContainer)this.root).ClearDynamicActivities();
            }

            this.typeVariableNames = new Dictionary<Type, int>();
            this.initCompStatements = new Dictionary<string, CodeStatementCollection>();
            // Reserved keys share the dictionary with activity names. A workflow or activity name
            // equal to "Initializations", "Finalizations" or "Bindings" therefore makes Add throw
            // ArgumentException.
            this.initCompStatements.Add("Initializations", new CodeStatementCollection());
            this.initCompStatements.Add("Finalizations", new CodeStatementCollection());
            this.initCompStatements.Add("Bindings", new CodeStatementCollection());
            // The workflow's own bucket receives the statements whose parent is this;
            // GetReferenceToActivity maps this name to a this reference.
            this.initCompStatements.Add(name, new CodeStatementCollection());

            this.initializeComponent = new CodeMemberMethod();
            this.initializeComponent.Name = "InitializeComponent";
            this.initializeComponent.Attributes = MemberAttributes.Private;
            this.initializeComponent.CustomAttributes.Add(new CodeAttributeDeclaration("System.Diagnostics.DebuggerNonUserCode"));
            this.initializeComponent.Comments.Add(new CodeCommentStatement("<summary>\r\n" +
                " Required method for Designer support - do not modify\r\n" +
                " the contents of this method with the code editor.\r\n" +
                "</summary>", true));

            // CanModifyActivities is set true in the workflow bucket and false in Finalizations,
            // which the merge emits last. Every Activities.Add, property assignment and binding in
            // between therefore runs while modification is allowed.
            CodeAssignStatement canModify = new CodeAssignStatement();
            canModify.Left = new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "CanModifyActivities");
            canModify.Right = new CodePrimitiveExpression(true);
            this.initCompStatements[name].Add(canModify);

            CodeAssignStatement stopModify = new CodeAssignStatement();
            stopModify.Left = new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "CanModifyActivities");
            stopModify.Right = new CodePrimitiveExpression(false);
            this.initCompStatements["Finalizations"].Add(stopModify);

            this.constructor = new CodeConstructor();
            this.constructor.Attributes = MemberAttributes.Public;
            // The generated constructor calls InitializeComponent and then InitializeTokens.
            // GenerateTokenCode returns a method even when there are no tokens, so the second call
            // always has a target.
            this.constructor.Statements.Add(new CodeMethodInvokeExpression(null, "InitializeComponent", new CodeExpression[] { }));
            this.constructor.Statements.Add(new CodeMethodInvokeExpression(null, "InitializeTokens", new CodeExpression[] { }));

            this.type = new CodeTypeDeclaration();
            this.type.Name = name;
            // The base type defaults to SequentialWorkflowActivity and is replaced by the type
            // named in the root proxy's ProxyForAttribute when the root has one.
            Type baseType = typeof(SequentialWorkflowActivity);
            ProxyForAttribute proxyFor = AttributeHelper.GetAttribute<ProxyForAttribute>(root);
            if (proxyFor != null)
            {
                baseType = proxyFor.Type;
            }
            this.type.BaseTypes.Add(baseType);

            // Final together with Public renders as a public sealed class.
            this.type.Attributes = MemberAttributes.Final | MemberAttributes.Public;
            this.type.Members.Add(this.constructor);
            this.type.Members.Add(this.initializeComponent);

            this.ns = new CodeNamespace();
            this.ns.Name = "Obnevio.Workflow.DynamicallyGenerated";
            this.ns.Imports.Add(new CodeNamespaceImport("System"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.ComponentModel"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.ComponentModel.Design"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Collections"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Collections.Generic"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Drawing"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Workflow.ComponentModel.Compiler"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Workflow.ComponentModel.Serialization"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Workflow.ComponentModel"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Workflow.ComponentModel.Design"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Workflow.Runtime"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Workflow.Activities.Rules"));
            this.ns.Imports.Add(new CodeNamespaceImport("System.Workflow.Activities"));
            this.ns.Imports.Add(new CodeNamespaceImport("Obnevio.Workflow.ComponentModel"));
            // The workflow type is the only type placed in the namespace, which is why the merge
            // can reach it as ns.Types[0].
            this.ns.Types.Add(this.type);
        }

        public string WorkflowKey
        {
            get
            {
                return this.workflowKey;
            }
        }

        public CodeNamespace WorkflowNamespace
        {
            get
            {
                return this.ns;
            }
        }

        public CodeTypeDeclaration WorkflowType
        {
            get
            {
                return this.type;
            }
        }

        public bool PublishToServer
        {
            get
            {
                return this.publishToServer;
            }
        }

        /// <summary>
        /// Uses "var" as the base name.
        /// </summary>
        public string GetUniqueVariableName(string methodName)
        {
            return GetUniqueVariableName(methodName, "var");
        }

        public string GetUniqueVariableName(string methodName, string variableName)
        {
            // Find the method to add this to
            CodeMemberMethod method = null;
            // When several methods share the name, the last match is kept. An unknown methodName
            // throws error 324 instead of returning a name that was never checked.
            foreach (CodeTypeMember member in this.type.Members)
            {
                if (member is CodeMemberMethod &&
                    member.Name == methodName)
                {
                    method = member as CodeMemberMethod;
                }
            }
            if (method == null)
            {
                throw WER.NewInvalidOperationException(324, new object[] { methodName, variableName });
            }

            // Names are collected only from top-level variable declarations whose name contains
            // variableName (case-sensitive Contains). Declarations nested inside other statements
            // are not seen.
            List<string> usedNames = new List<string>();
            foreach (CodeStatement statement in method.Statements)
            {
                if (statement is CodeVariableDeclarationStatement)
                {
                    CodeVariableDeclarationStatement vars = statement as CodeVariableDeclarationStatement;
                    if (vars.Name.Contains(variableName))
                    {
                        usedNames.Add(vars.Name);
                    }
                }
            }
            // Before Publish, InitializeComponent's own statement list is empty because its
            // statements still sit in the buckets. For that method the buckets are the real source
            // of names already in use.
            if (methodName == "InitializeComponent")
            {
                foreach (KeyValuePair<string, CodeStatementCollection> kvp in this.initCompStatements)
                {
                    foreach (CodeStatement statement in kvp.Value)
                    {
                        if (statement is CodeVariableDeclarationStatement)
                        {
                            CodeVariableDeclarationStatement vars = statement as CodeVariableDeclarationStatement;
                            if (vars.Name.Contains(variableName))
                            {
                                usedNames.Add(vars.Name);
                            }
                        }
                    }
                }
            }

            // The collected names go to the Uniquify extension together with the requested name
            // and a case-insensitive current-culture comparison.
            return variableName.Uniquify(usedNames, false, false, true, StringComparison.CurrentCultureIgnoreCase);
        }

        public void AddActivity(IActivityProxyEx activityProxy, string activityType, CodeExpression parent)
        {
            // The activity type is resolved by name through TypeGetter. An unresolved name throws
            // error 344 before anything is generated.
            Type type = TypeGetter.GetType(activityType);
            if (type == null)
            {
                throw WER.NewInvalidOperationException(344, new object[] { activityType });
            }
            AddActivity(activityProxy, type, parent);
        }

        public void AddActivity(string safeName, Type activityType, CodeExpression parent)
        {
            // Setup the field
            CodeMemberField field = new CodeMemberField(activityType, safeName);
            field.Attributes = MemberAttributes.Private;
            this.type.Members.Add(field);

            CodeFieldReferenceExpression fieldReference = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), safeName);

            // New Up the field
            CodeAssignStatement assignment = new CodeAssignStatement();
            assignment.Left = fieldReference;
            assignment.Right = new CodeObjectCreateExpression(activityType, new CodeExpression[] { });

            // Add assignment to InitializeComponent
            this.initCompStatements["Initializations"].Add(assignment);

            // Prepare for the add
            try
            {
                // The bucket key doubles as a duplicate check. On ArgumentException,
                // Data["KeyAlreadyAdded"] is set to true when the name is already a key and false
                // otherwise; for example, a null safeName makes Dictionary.Add throw
                // ArgumentNullException, an ArgumentException subclass. The field and its
                // initialization statement have already been added when this throws.
                this.initCompStatements.Add(safeName, new CodeStatementCollection());
            }
            catch (ArgumentException ae)
            {
                ae.Data["KeyAlreadyAdded"] = safeName != null && this.initCompStatements.ContainsKey(safeName);
                throw;
            }
            // These three comment statements render as a "//", "// name", "//" banner heading the
            // activity's section.
            this.initCompStatements[safeName].Add(new CodeCommentStatement(""));
            this.initCompStatements[safeName].Add(new CodeCommentStatement(" " + safeName));
            this.initCompStatements[safeName].Add(new CodeCommentStatement(""));

            // Add to parent's list of activities
            CodePropertyReferenceExpression activitiesReference =
                    new CodePropertyReferenceExpression(parent, "Activities");
            CodeMethodInvokeExpression addCall =
                new CodeMethodInvokeExpression(activitiesReference, "Add", new CodeExpression[] { fieldReference });
            CodeExpressionStatement addStatement = new CodeExpressionStatement(addCall);

            // The Activities.Add call lands in the parent's bucket, so a child is attached inside
            // its parent's section. A this parent uses the workflow bucket. A field parent must
            // already have its own bucket, or the indexer throws KeyNotFoundException. Only these
            // two expression kinds receive an Add statement.
            if (parent is CodeThisReferenceExpression)
            {
                this.initCompStatements[this.type.Name].Add(addStatement);
            }
            if (parent is CodeFieldReferenceExpression)
            {
                this.initCompStatements[(parent as CodeFieldReferenceExpression).FieldName].Add(addStatement);
            }
        }

        public void AddActivity(IActivityProxyEx activityProxy, Type activityType, CodeExpression parent)
        {
            try
            {
                this.AddActivity(activityProxy.SafeName, activityType, parent);
            }
            catch (Exception ex)
            {
                // Exceptions carrying KeyAlreadyAdded = true are rethrown as NotLocalizedException
                // naming the activity. For a dynamic child the message names its parent's display
                // name, which is empty when there is no parent.
                if (ex.Data.Contains("KeyAlreadyAdded") && (bool)ex.Data["KeyAlreadyAdded"])
                {
                    string activityName = activityProxy.DisplayName;
                    if (activityProxy.DynamicRootActivity != null)
                    {
                        string parentName = activityProxy.Parent != null ? activityProxy.Parent.DisplayName : string.Empty;
                        throw new NotLocalizedException("The dynamic child activity '" + activityName
                                                                + "' has the same name as another activity. The parent activity's name is '"
                                                                + parentName + "'. Rename the parent activity to resolve this conflict.", ex);
                    }
                    else
                    {
                        throw new NotLocalizedException("The activity '" + activityName
                                                                + "' has the same name as another activity. Rename the activity to resolve this conflict.", ex);
                    }
                }
            }

            // Tokens are published only after the activity's field and bucket exist.
            this.AddActivityTokensWithCulture(activityProxy);
        }

        private void AddActivityTokensWithCulture(IActivityProxyEx activityProxy)
        {
            // The UI culture is saved so each culture pass can switch Thread.CurrentUICulture, and
            // the original is put back at the end.
            CultureInfo originalCulture = Thread.CurrentThread.CurrentUICulture;

            IEnumerable<string> cultures = null;
            if (activityProxy.RootActivity != null)
            {
                // Cultures come from the root activity's "cultures" property. With no root
                // activity, or no enumerable of strings there, tokens are published once under the
                // current culture.
                cultures = activityProxy.RootActivity.GetProperty("cultures") as IEnumerable<string>;
            }
            if (cultures != null)
            {
                // Tokens are published once per culture. When a token's lower-cased key repeats
                // across passes, tokenBindings keeps the last binding name, while tokenStatements
                // holds one assignment per pass and the last one wins when the generated code
                // runs.
                foreach (string culture in cultures)
                {
                    try
                    {
                        // An invalid culture name or any failure while publishing is reported
                        // through ShowErrorMessage, and the loop continues with the next culture.
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                        this.AddActivityTokens(activityProxy);
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ex, false);
                    }
                }
            }
            else
            {
                this.AddActivityTokens(activityProxy);
            }
            // Restores the saved UI culture after every pass has run.
            Thread.CurrentThread.CurrentUICulture = originalCulture;
        }

        private void AddActivityTokens(IActivityProxyEx activityProxy)
        {
            // Without a token service nothing is published, not even custom tokens.
            if (this.tokenService != null)
            {
                // Tokens are copied into a read-only collection before iterating. Each proxy
                // decides through PublishToken how its token is recorded, and this publisher is
                // passed back as the sink.
                ReadOnlyCollection<Token> activityTokens = new ReadOnlyCollection<Token>(this.tokenService.RetrieveActivityTokens(activityProxy).GetAllTokens());
                foreach (Token token in activityTokens)
                {
                    activityProxy.PublishToken(this, token);
                }

                // Proxies that implement ICustomTokenPublisher add further tokens after the
                // standard ones.
                ICustomTokenPublisher customPublisher = activityProxy as ICustomTokenPublisher;
                if (customPublisher != null)
                {
                    customPublisher.PublishCustomTokens(this);
                }
            }
        }

        /// <summary>
        /// The workflow's own name maps to this, and any other name maps to this.name. For workflow
        /// "Workflow1" with child "delay1", "Workflow1" gives this and "delay1" gives this.delay1.
        /// The method does not check that the field exists.
        /// </summary>
        private CodeExpression GetReferenceToActivity(string activityName)
        {
            CodeExpression reference;
            if (activityName == this.type.Name)
            {
                reference = new CodeThisReferenceExpression();
            }
            else
            {
                reference = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), activityName);
            }
            return reference;
        }

        /// <summary>
        /// For name "Count", the getter returns this.m_Count and the setter assigns the incoming
        /// value to it.
        /// </summary>
        public void AddVariable(string name, Type varType)
        {
            CodeStatementCollection getterStatements = new CodeStatementCollection();
            getterStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "m_" + name)));

            CodeStatementCollection setterStatements = new CodeStatementCollection();
            setterStatements.Add(new CodeAssignStatement(
                new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "m_" + name),
                new CodePropertySetValueReferenceExpression()));
            this.AddVariable(name, varType, getterStatements, setterStatements);
        }

        public void AddVariable(string name, Type varType, CodeStatementCollection getStatements, CodeStatementCollection setStatements)
        {
            // The m_ backing field is always added, even when the supplied accessor statements do
            // not use it.
            CodeMemberField variable = new CodeMemberField(varType, "m_" + name);
            variable.Attributes = MemberAttributes.Private;
            this.type.Members.Add(variable);

            CodeMemberProperty property = new CodeMemberProperty();
            property.Name = name;
            property.Type = new CodeTypeReference(varType);
            property.Attributes = MemberAttributes.Final | MemberAttributes.Public;
            // A null collection leaves that accessor out, so passing null for setStatements yields
            // a get-only property.
            if (getStatements != null)
            {
                property.HasGet = true;
                property.GetStatements.AddRange(getStatements);
            }
            if (setStatements != null)
            {
                property.HasSet = true;
                property.SetStatements.AddRange(setStatements);
            }
            this.type.Members.Add(property);
        }

        public void AddBinding(IActivityProxyEx boundToProxy, string boundProperty,
            IActivityProxyEx boundFromActivity, string boundFromProperty)
        {
            // The target type comes from the bound proxy's ProxyForAttribute, which must be
            // present. Its static property field is what the generated SetBinding call refers to.
            ProxyForAttribute proxyFor = AttributeHelper.GetAttribute<ProxyForAttribute>(boundToProxy);

            this.AddActivityBinding(boundToProxy.SafeName, boundProperty, proxyFor.Type,
                boundFromActivity.SafeName, boundFromProperty);
        }

        public void AddBinding(IActivityProxyEx boundToProxy, string boundProperty, Type baseType,
           IActivityProxyEx boundFromActivity, string boundFromProperty)
        {
            this.AddActivityBinding(boundToProxy.SafeName, boundProperty, baseType,
                boundFromActivity.SafeName, boundFromProperty);
        }

        public void AddBinding(string boundToActivity, string boundProperty, Type baseType,
            string boundFromActivity, string boundFromProperty)
        {
            this.AddActivityBinding(boundToActivity, boundProperty, baseType,
                boundFromActivity, boundFromProperty);
        }

        public void AddActivityBinding(string activitySafeName, string propertyName,
            Type activityType, string sourceActivity, string sourceActivityProperty)
        {
            // The local name is built by concatenation: activity "delay1" and property
            // "TimeoutDuration" give "delay1TimeoutDurationBind". Unlike other generated locals,
            // it does not pass through GetUniqueVariableName.
            string variableName = activitySafeName + propertyName + "Bind";

            // A bucket exists only for names added through AddActivity (or the workflow's own
            // name). Those are emitted as this.name; any other name is emitted as a plain local
            // variable reference.
            bool isFieldReference = this.initCompStatements.ContainsKey(activitySafeName);

            CodeObjectCreateExpression objectCreation = new CodeObjectCreateExpression(typeof(ActivityBind));

            CodeVariableDeclarationStatement variableDeclaration = new CodeVariableDeclarationStatement(typeof(ActivityBind), variableName, objectCreation);

            CodeThisReferenceExpression thisReference = new CodeThisReferenceExpression();

            CodeVariableReferenceExpression bindVariableReference = new CodeVariableReferenceExpression(variableName);

            CodeExpression activityVariableReference = new CodeVariableReferenceExpression(activitySafeName);

            if (isFieldReference)
            {
                activityVariableReference = new CodeFieldReferenceExpression(thisReference, activitySafeName);
            }

            // Builds target.SetBinding(ActivityType.<property>Property, bind). Before that call,
            // bind.Name is set to the source activity name and bind.Path to the source property,
            // both as string literals.
            CodeMethodReferenceExpression boundMethod = new CodeMethodReferenceExpression(activityVariableReference, "SetBinding");

            CodeTypeReferenceExpression dependencyPropertyReference = new CodeTypeReferenceExpression(activityType);
            CodePropertyReferenceExpression dependentPropertyReference =
                new CodePropertyReferenceExpression(dependencyPropertyReference, propertyName + "Property");

            CodePropertyReferenceExpression nameReference = new CodePropertyReferenceExpression(bindVariableReference, "Name");
            CodePropertyReferenceExpression pathReference = new CodePropertyReferenceExpression(bindVariableReference, "Path");

            CodePrimitiveExpression sourceActivityReference = new CodePrimitiveExpression(sourceActivity);
            CodePrimitiveExpression sourcePropertyReference = new CodePrimitiveExpression(sourceActivityProperty);

            CodeAssignStatement propertyBindingAssignment = new CodeAssignStatement(nameReference, sourceActivityReference);
            CodeAssignStatement propertyPathBindingAssignment = new CodeAssignStatement(pathReference, sourcePropertyReference);

            CodeMethodInvokeExpression setBindingInvoke = new CodeMethodInvokeExpression(boundMethod,
                dependentPropertyReference, bindVariableReference);

            // All binding code goes into the Bindings bucket, which the merge emits after every
            // activity section. Both ends of a binding therefore exist and are attached when it
            // runs. The empty snippet separates one binding block from the next.
            this.initCompStatements["Bindings"].Add(variableDeclaration);
            this.initCompStatements["Bindings"].Add(propertyBindingAssignment);
            this.initCompStatements["Bindings"].Add(propertyPathBindingAssignment);
            this.initCompStatements["Bindings"].Add(setBindingInvoke);
            this.initCompStatements["Bindings"].Add(new CodeSnippetStatement());
        }

        public void SetDependencyProperty(IActivityProxyEx activity,
            DependencyProperty property, object value)
        {
            // currentProxy is set for serializers that ask GetService for the proxy. Unlike the
            // public AssignToProperty, this method leaves it set afterwards.
            this.currentProxy = activity;
            // The local name comes from the camel-cased property name ("TimeoutDuration" becomes
            // "timeoutDuration"), made unique across InitializeComponent's buckets.
            string safeName = CodeIdentifier.MakeCamel(property.Name);

            string variableName = GetUniqueVariableName("InitializeComponent", safeName);

            Type typeToDeclare = property.PropertyType;
            Type actualType = value != null ? value.GetType() : typeToDeclare;

            // The declared type is narrowed to the value's runtime type when that type is
            // assignable to the property type. A null value keeps the property type.
            if (typeToDeclare.IsAssignableFrom(actualType))
            {
                typeToDeclare = actualType;
            }

            CodeVariableDeclarationStatement variableDeclaration =
                new CodeVariableDeclarationStatement(typeToDeclare, variableName);
            CodeVariableReferenceExpression varRef = new CodeVariableReferenceExpression(variableName);

            // The ExpressionContext names varRef as the target for serializers that read the
            // context stack. It is popped once the strategy chain finishes.
            ExpressionContext expressionContext = new ExpressionContext(varRef, varRef.GetType(), value);
            this.context.Push(expressionContext);

            CodeStatementCollection serializedStatements = null;
            CodeExpression initializationExpression = null;
            if (value == null)
            {
                initializationExpression = new CodePrimitiveExpression(null);
            }
            else
            {
                object[] serializerAttributes =
                    actualType.GetCustomAttributes(typeof(DesignerSerializerAttribute), true);
                object[] primitiveSerializableAttributes =
                    actualType.GetCustomAttributes(typeof(PrimitiveSerializableAttribute), true);
                // Strategies are tried in this order: a DesignerSerializer attribute whose base
                // type is CodeDomSerializer, then PrimitiveSerializable, the listed primitives,
                // enums, serializable lists and special primitives. Any other type throws error
                // 325. Only the first DesignerSerializer attribute is examined.
                if (serializerAttributes != null && serializerAttributes.Length > 0 &&
                    typeof(CodeDomSerializer).IsAssignableFrom(TypeGetter.GetType(
                        ((DesignerSerializerAttribute)serializerAttributes[0]).SerializerBaseTypeName)))
                {
                    CodeDomSerializer typeSerializer = null;
                    string serializerName = ((DesignerSerializerAttribute)serializerAttributes[0]).SerializerTypeName;
                    Type serializerType = TypeGetter.GetType(serializerName);
                    // The serializer is created through its parameterless constructor, and its
                    // output is kept only when it is a CodeStatementCollection.
                    typeSerializer = Activator.CreateInstance(serializerType) as CodeDomSerializer;
                    serializedStatements = typeSerializer.Serialize(this, value) as CodeStatementCollection;
                }
                else if (primitiveSerializableAttributes != null && primitiveSerializableAttributes.Length > 0)
                {
                    // A PrimitiveSerializable type that CanBeSerialized rejects produces neither
                    // an expression nor statements. The variable then starts as null and SetValue
                    // passes null.
                    if (DefaultCodeDomSerializer.CanBeSerialized(actualType))
                    {
                        CodeDomSerializer typeSerializer = new WorkflowCodeDomSerializer();
                        serializedStatements = typeSerializer.Serialize(this, value) as CodeStatementCollection;
                    }
                }
                else if (actualType == typeof(string) ||
                    actualType == typeof(short) ||
                    actualType == typeof(int) ||
                    actualType == typeof(long) ||
                    actualType == typeof(float) ||
                    actualType == typeof(double) ||
                    actualType == typeof(bool))
                {
                    initializationExpression = WorkflowCodeDomSerializer.MakePrimitiveExpressionEx(value, this);
                }
                else if (actualType.IsSubclassOf(typeof(Enum)))
                {
                    initializationExpression = DefaultCodeDomSerializer.CreateEnumReference(actualType, value);
                }
                else if (DefaultCodeDomSerializer.IsSerializableList(actualType))
                {
                    serializedStatements = (CodeStatementCollection)WorkflowCodeDomSerializer.SerializeListEx(this, value);
                }
                else if (DefaultCodeDomSerializer.IsSpecialPrimitiveType(actualType))
                {
                    initializationExpression = DefaultCodeDomSerializer.CreateSpecialPrimitiveType(actualType, value);
                }
                else
                {
                    throw WER.NewInvalidOperationException(325, new object[] { actualType.FullName });
                }
            }

            this.context.Pop();

            // With no initialization expression the declaration starts as null. Any serialized
            // statements are appended right after it in the activity's bucket.
            if (initializationExpression != null)
            {
                variableDeclaration.InitExpression = initializationExpression;
            }
            else
            {
                variableDeclaration.InitExpression = new CodePrimitiveExpression(null);
            }

            // Assign the property of the proxy
            this.initCompStatements[activity.SafeName].Add(variableDeclaration);

            if (serializedStatements != null)
            {
                this.initCompStatements[activity.SafeName].AddRange(serializedStatements);
            }

            CodeExpression target = GetReferenceToActivity(activity.SafeName);

            // The last statement is target.SetValue(Owner.<name>Property, variable). It references
            // the static field on the dependency property's owner type, which can differ from the
            // activity's own type.
            CodeTypeReferenceExpression dependencyPropertyReference = new CodeTypeReferenceExpression(property.OwnerType);
            CodeFieldReferenceExpression staticFieldReference = new CodeFieldReferenceExpression(dependencyPropertyReference, property.Name + "Property");
            CodeMethodInvokeExpression setValueInvoke = new CodeMethodInvokeExpression(target, "SetValue", staticFieldReference, varRef);
            this.initCompStatements[activity.SafeName].Add(setValueInvoke);
        }

        /// <summary>
        /// Returns false and adds nothing when the activity has no bucket yet.
        /// </summary>
        public bool AddCustomStatements(IActivityProxyEx activityProxy, CodeStatementCollection collection)
        {
            CodeStatementCollection initStatements;
            bool found = this.initCompStatements.TryGetValue(activityProxy.SafeName, out initStatements);
            if (found)
            {
                initStatements.AddRange(collection);
                return true;
            }
            return false;
        }

        public void AssignToProperty(IActivityProxyEx activity, string propertyName, object value)
        {
            try
            {
                // currentProxy is cleared in the finally block on every exit path, including early
                // returns and exceptions.
                this.currentProxy = activity;

                // Bound properties are skipped, because the binding emitted in the Bindings
                // section supplies their value.
                if (activity.IsBound(propertyName))
                {
                    return;
                }

                CodeExpression right = null;

                if (value == null)
                {
                    right = new CodePrimitiveExpression(null);
                }
                else
                {
                    Type valueType = value.GetType();
                    object[] serializerAttributes =
                      valueType.GetCustomAttributes(typeof(DesignerSerializerAttribute), true);
                    object[] primitiveSerializableAttributes =
                        valueType.GetCustomAttributes(typeof(PrimitiveSerializableAttribute), true);
                    // The designer serializer path is taken only when the attribute's base type
                    // resolves to CodeDomSerializer and the created instance casts to it.
                    // Otherwise control falls through to the checks below.
                    if (serializerAttributes != null && serializerAttributes.Length > 0)
                    {
                        CodeDomSerializer typeSerializer = null;
                        string serializerName = ((DesignerSerializerAttribute)serializerAttributes[0]).SerializerTypeName;
                        Type serializerType = TypeGetter.GetType(serializerName);

                        Type baseType = TypeGetter.GetType(
                            ((DesignerSerializerAttribute)serializerAttributes[0]).SerializerBaseTypeName);

                        if (typeof(CodeDomSerializer).IsAssignableFrom(baseType))
                        {
                            typeSerializer = Activator.CreateInstance(serializerType) as CodeDomSerializer;
                            if (typeSerializer != null)
                            {
                                this.AssignToProperty(activity, propertyName, value, valueType, typeSerializer);
                                return;
                            }
                        }
                    }
                    // This check is a separate if that heads the else-if chain. When the attribute
                    // is present but CanBeSerialized refuses, none of the later branches run,
                    // right stays null, and the property is assigned null.
                    if (primitiveSerializableAttributes != null && primitiveSerializableAttributes.Length > 0)
                    {
                        if (DefaultCodeDomSerializer.CanBeSerialized(valueType))
                        {
                            CodeDomSerializer typeSerializer = new WorkflowCodeDomSerializer();
                            this.AssignToProperty(activity, propertyName, value, valueType, typeSerializer);
                            return;
                        }
                    }
                    else if (valueType == typeof(string) ||
                        valueType == typeof(short) ||
                        valueType == typeof(int) ||
                        valueType == typeof(long) ||
                        valueType == typeof(float) ||
                        valueType == typeof(double) ||
                        valueType == typeof(bool))
                    {
                        right = WorkflowCodeDomSerializer.MakePrimitiveExpressionEx(value, this);
                    }
                    else if (valueType.IsSubclassOf(typeof(Enum)))
                    {
                        right = DefaultCodeDomSerializer.CreateEnumReference(valueType, value);
                    }
                    else if (DefaultCodeDomSerializer.IsSerializableList(valueType))
                    {
                        CodeExpression activityReference = this.GetReferenceToActivity(activity.SafeName);
                        CodePropertyReferenceExpression property = new CodePropertyReferenceExpression(activityReference, propertyName);
                        ExpressionContext context = new ExpressionContext(property, property.GetType(), value);
                        this.context.Push(context);
                        CodeStatementCollection list = (CodeStatementCollection)WorkflowCodeDomSerializer.SerializeListEx(this, value);
                        this.context.Pop();
                        if (list != null)
                        {
                            this.initCompStatements[activity.SafeName].AddRange(list);
                        }
                        return;
                    }
                    else if (DefaultCodeDomSerializer.IsSpecialPrimitiveType(valueType))
                    {
                        right = DefaultCodeDomSerializer.CreateSpecialPrimitiveType(valueType, value);
                    }
                    else
                    {
                        // As a last resort, a public static Parse(string) on the value type is
                        // used. A value whose ToString() returns "abc" is emitted as
                        // T.Parse("abc"), which round-trips only when Parse accepts what ToString
                        // produces.
                        MethodInfo method = valueType.GetMethod("Parse", new Type[] { typeof(string) });
                        if (method != null && method.IsStatic)
                        {
                            CodeMethodReferenceExpression methodReference = new CodeMethodReferenceExpression(new CodeTypeReferenceExpression(valueType), "Parse");
                            right = new CodeMethodInvokeExpression(methodReference, new CodePrimitiveExpression(value.ToString()));
                            this.AssignToProperty(activity, propertyName, right);
                            return;
                        }

                        // No strategy applies, so error 325 is thrown with the type's full name.
                        throw WER.NewInvalidOperationException(325, new object[] { valueType.FullName });
                    }
                }

                this.AssignToProperty(activity, propertyName, right);
            }
            finally
            {
                this.currentProxy = null;
            }
        }

        /// <summary>
        /// Targets this.activity.Property (this.Property for the workflow itself) through the
        /// pushed ExpressionContext, so the serializer's statements write into that property. The
        /// result is always null.
        /// </summary>
        private string AssignToProperty(IActivityProxyEx activity, string propertyName, object value, Type valueType, CodeDomSerializer typeSerializer)
        {
            CodeExpression activityReference = this.GetReferenceToActivity(activity.SafeName);
            CodePropertyReferenceExpression property = new CodePropertyReferenceExpression(activityReference, propertyName);
            ExpressionContext context = new ExpressionContext(property, property.GetType(), value);
            this.context.Push(context);
            this.UseSerializer(activity, typeSerializer, value);
            this.context.Pop();
            return null;
        }

        /// <summary>
        /// The binding check is repeated here because the Parse path calls this overload directly.
        /// The method builds target.Property = rightHandSide.
        /// </summary>
        private void AssignToProperty(IActivityProxyEx activity, string propertyName, CodeExpression rightHandSide)
        {
            if (activity.IsBound(propertyName))
            {
                return;
            }

            CodeExpression target = GetReferenceToActivity(activity.SafeName);

            // Setup the assignment statement
            CodeAssignStatement assignment = new CodeAssignStatement();
            assignment.Left = new CodePropertyReferenceExpression(target, propertyName);
            assignment.Right = rightHandSide;

            // Add assignment to initialize component
            try
            {
                // A missing key means AddActivity has not yet run for this activity. The error is
                // rethrown with a message telling the caller to call base.Publish first.
                this.initCompStatements[activity.SafeName].Add(assignment);
            }
            catch (KeyNotFoundException knf)
            {
                throw new InvalidOperationException(String.Format("You must call base.Publish for activity '{0}' before publishing any other property.", activity.GetType().Name), knf);
            }
        }

        /// <summary>
        /// A null serializer throws, a null value emits nothing, and a result that is not a
        /// CodeStatementCollection is dropped.
        /// </summary>
        private void UseSerializer(IActivityProxyEx activity, CodeDomSerializer serializer, object value)
        {
            if (serializer == null)
            {
                throw WER.NewArgumentNullException("serializer");
            }

            if (value != null)
            {
                CodeStatementCollection code = serializer.Serialize(this, value) as CodeStatementCollection;

                if (code != null)
                {
                    this.initCompStatements[activity.SafeName].AddRange(code);
                }
            }
        }

        private void MergeInitializeComponentStatements()
        {
            // The method body is rebuilt from the buckets on every merge. The order is
            // Initializations, then every other bucket (the workflow's and each activity's) in
            // dictionary enumeration order, then Bindings, then Finalizations.
            this.initializeComponent.Statements.Clear();

            this.initializeComponent.Statements.Add(new CodeCommentStatement(""));
            this.initializeComponent.Statements.Add(new CodeCommentStatement(" Initializations"));
            this.initializeComponent.Statements.Add(new CodeCommentStatement(""));
            this.initializeComponent.Statements.AddRange(this.initCompStatements["Initializations"]);

            this.initializeComponent.Statements.Add(new CodeCommentStatement(""));
            this.initializeComponent.Statements.Add(new CodeCommentStatement(" " + this.type.Name));
            this.initializeComponent.Statements.Add(new CodeCommentStatement(""));
            foreach (KeyValuePair<string, CodeStatementCollection> kvp in this.initCompStatements)
            {
                // The reserved keys are skipped here because they are emitted in their own
                // sections.
                if (kvp.Key != "Initializations" &&
                    kvp.Key != "Finalizations" &&
                    kvp.Key != "Bindings")
                {
                    this.initializeComponent.Statements.AddRange(kvp.Value);
                }
            }

            this.initializeComponent.Statements.Add(new CodeCommentStatement(""));
            this.initializeComponent.Statements.Add(new CodeCommentStatement(" Bindings"));
            this.initializeComponent.Statements.Add(new CodeCommentStatement(""));
            this.initializeComponent.Statements.AddRange(this.initCompStatements["Bindings"]);

            this.initializeComponent.Statements.Add(new CodeCommentStatement(""));
            this.initializeComponent.Statements.Add(new CodeCommentStatement(" Finalizations"));
            this.initializeComponent.Statements.Add(new CodeCommentStatement(""));
            this.initializeComponent.Statements.AddRange(this.initCompStatements["Finalizations"]);

            // GenerateTokenCode always returns a method. It is inserted at index 1, between the
            // constructor and InitializeComponent.
            CodeMemberMethod tokenMethod = GenerateTokenCode();
            if (tokenMethod != null)
            {
                this.ns.Types[0].Members.Insert(1, tokenMethod);
            }
        }

        private CodeMemberMethod GenerateTokenCode()
        {
            IProxyTokenService tokenService = this.tokenService;

            CodeMemberMethod method = new CodeMemberMethod();
            method.Name = "InitializeTokens";
            // Family makes InitializeTokens a protected method of the generated class.
            method.Attributes = MemberAttributes.Family;

            if (tokenService != null)
            {
                CodeStatementCollection statements = new CodeStatementCollection();

                statements.AddRange(this.tokenStatements);

                // With no token service or no collected statements, the method stays empty.
                if (statements.Count > 0)
                {
                    // Emits TokenBindingMap bindingMap = new TokenBindingMap(), then the collected
                    // indexer assignments, then
                    // this.SetValue(TokenBindingMap.TokenBindingMapProperty, bindingMap).
                    CodeVariableDeclarationStatement bindingMapDeclaration =
                        new CodeVariableDeclarationStatement(typeof(TokenBindingMap), "bindingMap");
                    bindingMapDeclaration.InitExpression = new CodeObjectCreateExpression(typeof(TokenBindingMap));
                    method.Statements.Add(bindingMapDeclaration);
                    method.Statements.AddRange(statements);
                    CodeVariableReferenceExpression bindingMapRef = new CodeVariableReferenceExpression("bindingMap");
                    CodeThisReferenceExpression thisReference = new CodeThisReferenceExpression();
                    CodeMethodReferenceExpression setValueMethod = new CodeMethodReferenceExpression(thisReference, "SetValue");
                    CodeTypeReferenceExpression typeReference = new CodeTypeReferenceExpression(typeof(TokenBindingMap));
                    CodeFieldReferenceExpression field = new CodeFieldReferenceExpression(typeReference, "TokenBindingMapProperty");
                    CodeMethodInvokeExpression setValue = new CodeMethodInvokeExpression(setValueMethod, field, bindingMapRef);
                    method.Statements.Add(setValue);

                    return method;
                }
            }

            return method;
        }

        public void AddToken(Token token)
        {
            this.AddToken(token.Name, token.ActivityName, token.TokenType, token.BindingName);
        }

        /// <summary>
        /// The bindingActivity argument is not used.
        /// </summary>
        public void AddToken(string tokenName, string activityName, Type tokenType, string bindingName, string bindingActivity)
        {
            this.AddToken(tokenName, activityName, tokenType, bindingName);
        }

        public void AddToken(string tokenName, string activityName, Type tokenType, string bindingName)
        {
            // A token without a binding name records nothing.
            if (!String.IsNullOrEmpty(bindingName))
            {
                // For activity "SendMail1" and token "To", the key is "sendmail1_to".
                // GetTokenBindingPath uses the dictionary's default case-sensitive comparer, so
                // "SendMail1_To" returns an empty string.
                string tokenBindingName = String.Format("{0}_{1}", activityName, tokenName).ToLowerInvariant();
                tokenBindings[tokenBindingName] = bindingName;

                CodeVariableReferenceExpression bindingMapReference = new CodeVariableReferenceExpression("bindingMap");
                CodePrimitiveExpression keyExpression = new CodePrimitiveExpression(tokenBindingName);
                CodeIndexerExpression set = new CodeIndexerExpression(bindingMapReference, keyExpression);
                CodePrimitiveExpression valueExpression = new CodePrimitiveExpression(bindingName);
                CodeAssignStatement assignment = new CodeAssignStatement(set, valueExpression);
                // The assignment bindingMap["sendmail1_to"] = bindingName is kept for
                // InitializeTokens.
                this.tokenStatements.Add(assignment);
            }
        }

        public void Publish(string filename)
        {
            // The StreamWriter is disposed after generation, including when generation throws.
            using (StreamWriter sw = new StreamWriter(filename))
            {
                this.Publish(sw);
            }
        }

        public void Publish(TextWriter codeText)
        {
            Publish(codeText, String.Empty);
        }

        public void Publish(TextWriter codeText, string assemblyVersion)
        {
            try
            {
                if (String.IsNullOrEmpty(assemblyVersion))
                {
                    assemblyVersion = "1.0.0.0";
                }

                // The merge must come before generation, since the statements are still in the
                // buckets until then.
                this.MergeInitializeComponentStatements();

                CodeGeneratorOptions options = new CodeGeneratorOptions();
                // "C" bracing puts opening braces on their own lines, and indentation is four
                // spaces.
                options.BracingStyle = "C";
                options.IndentString = "    ";

                CodeCompileUnit unit = new CodeCompileUnit();
                CodeAttributeArgument arg = new CodeAttributeArgument(new CodePrimitiveExpression(assemblyVersion));
                unit.AssemblyCustomAttributes.Add(new CodeAttributeDeclaration("System.Reflection.AssemblyVersionAttribute", arg));
                unit.Namespaces.Add(this.ns);
                CSharpCodeProvider provider = new CSharpCodeProvider();
                provider.GenerateCodeFromCompileUnit(unit, codeText, options);
            }
            finally
            {
                // OnAfterPublish runs even when merging or generation throws, so dynamic
                // activities are cleared either way.
                OnAfterPublish();
            }
        }

        protected virtual void OnAfterPublish()
        {
            // Remove any dynamic activities calls created during initial creation
            if (this.root is IDynamicActivityContainer)
            {
                ((IDynamicActivityContainer)this.root).ClearDynamicActivities();
            }
        }

        #region IDesignerSerializationManager Members

        /// <summary>
        /// Only Context and GetName do real work in this manager; the other members throw
        /// NotImplementedException. Serializers invoked by this publisher must limit themselves to
        /// those two.
        /// </summary>
        void IDesignerSerializationManager.AddSerializationProvider(IDesignerSerializationProvider provider)
        {
            throw WER.NewNotImplementedException();
        }

        ContextStack IDesignerSerializationManager.Context
        {
            get { return this.context; }
        }

        object IDesignerSerializationManager.CreateInstance(Type type, System.Collections.ICollection arguments, string name, bool addToContainer)
        {
            throw WER.NewNotImplementedException();
        }

        object IDesignerSerializationManager.GetInstance(string name)
        {
            throw WER.NewNotImplementedException();
        }

        string IDesignerSerializationManager.GetName(object value)
        {
            // Proxies are named by SafeName, which matches the generated field names. Any other
            // object throws.
            if (value is Obnevio.Workflow.ComponentModel.IActivityProxyEx)
            {
                return ((Obnevio.Workflow.ComponentModel.IActivityProxyEx)value).SafeName;
            }
            else
            {
                throw WER.NewNotImplementedException();
            }
        }

        object IDesignerSerializationManager.GetSerializer(Type objectType, Type serializerType)
        {
            throw WER.NewNotImplementedException();
        }

        Type IDesignerSerializationManager.GetType(string typeName)
        {
            throw WER.NewNotImplementedException();
        }

        PropertyDescriptorCollection IDesignerSerializationManager.Properties
        {
            get { throw WER.NewNotImplementedException(); }
        }

        void IDesignerSerializationManager.RemoveSerializationProvider(IDesignerSerializationProvider provider)
        {
            throw WER.NewNotImplementedException();
        }

        void IDesignerSerializationManager.ReportError(object errorInformation)
        {
            throw WER.NewNotImplementedException();
        }

        private ResolveNameEventHandler ResolveNameEventStorage;
        event ResolveNameEventHandler IDesignerSerializationManager.ResolveName
        {
            add
            {
                this.ResolveNameEventStorage += value;
            }
            remove
            {
                this.ResolveNameEventStorage -= value;
            }
        }

        private EventHandler SerializationCompleteEventStorage;
        event EventHandler IDesignerSerializationManager.SerializationComplete
        {
            add
            {
                this.SerializationCompleteEventStorage += value;
            }
            remove
            {
                this.SerializationCompleteEventStorage -= value;
            }
        }

        void IDesignerSerializationManager.SetName(object instance, string name)
        {
            throw WER.NewNotImplementedException();
        }

        #endregion

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            // This publisher answers for ITypeVariableProvider and ITokenBindingProvider. The
            // token service comes from the field or from the root. The current proxy may be null.
            // Any other service type yields null.
            if (serviceType == typeof(ITypeVariableProvider))
            {
                return this;
            }
            if (serviceType == typeof(ITokenBindingProvider))
            {
                return this;
            }
            if (serviceType == typeof(IProxyTokenService))
            {
                if (this.tokenService != null)
                {
                    return this.tokenService;
                }
                else
                {
                    return this.root.GetTokenService();
                }
            }
            if (serviceType == typeof(IActivityProxyEx))
            {
                return this.currentProxy;
            }
            return null;
        }

        #endregion

        #region ITypeVariableProvider Members

        public string RequestName(Type type)
        {
            // Each type gets its own counter starting at 1. The first two requests for TimeSpan
            // give "timeSpan1" and "timeSpan2", and numbers are never reused. These names are not
            // checked against names from GetUniqueVariableName.
            if (!this.typeVariableNames.ContainsKey(type))
            {
                this.typeVariableNames.Add(type, 0);
            }

            return CodeIdentifier.MakeCamel(type.Name + (++this.typeVariableNames[type]));
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The publisher holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region ITokenBindingProvider Members

        public string GetTokenBindingPath(string tokenName)
        {
            string path;
            // Unknown names return an empty string rather than null.
            if (!this.tokenBindings.TryGetValue(tokenName, out path))
            {
                path = string.Empty;
            }

            return path;
        }

        #endregion

        #region IWorkflowProxyPublisher Members

        public IActivityProxyEx GetDynamicActivity(IActivityProxyEx contextActivity, string activityName, bool isSafeName)
        {
            // Only a root that is an IDynamicActivityContainer can find dynamic activities;
            // otherwise the result is null.
            if (this.root is IDynamicActivityContainer)
            {
                return ((IDynamicActivityContainer)this.root).FindDynamicActivity(contextActivity, activityName, isSafeName);
            }
            return null;
        }
        #endregion
    }
}
