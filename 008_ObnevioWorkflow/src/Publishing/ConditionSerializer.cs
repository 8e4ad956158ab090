/*
 * Turns a condition tree from the designer into CodeDOM statements that rebuild it at run time.
 * Serialize pops the caller's ExpressionContext and resets three dictionaries keyed by generated
 * variable name. It then descends the tree: CreateInitialComposite wraps the root, CreateComposite
 * recurses into nested composites, and PublishCondition handles each leaf through its ProxyFor
 * runtime type. The AssignToProperty overloads and UseSerializer add each leaf's property values
 * to that variable's init block. The block it returns lists all declarations first, then each
 * variable's init statements, then the composites' Conditions.Add calls, and finally assigns the
 * top variable to the context's target expression.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using Obnevio.Workflow.Runtime;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;
using Obnevio.Project;
using System.Reflection;

namespace Obnevio.Workflow.Publishing
{
    public class ConditionSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Holds one declaration per generated variable. Dictionary.Add throws on a repeated key,
        /// so every name returned by RequestName within one Serialize call must be distinct.
        /// </summary>
        private Dictionary<string, CodeVariableDeclarationStatement> declareStatements;
        /// <summary>
        /// Holds each variable's constructor assignment followed by its property assignments. Every
        /// variable gets an entry, leaves included, because AssignToProperty and UseSerializer look
        /// it up by name.
        /// </summary>
        private Dictionary<string, CodeStatementCollection> initStatements;
        /// <summary>
        /// Only composites get an entry here. These statements are emitted after every init block,
        /// so each Conditions.Add or Condition assignment refers to an object that has already been
        /// constructed.
        /// </summary>
        private Dictionary<string, CodeStatementCollection> assignStatements;

        /// <summary>
        /// Serialize sets this from the manager. It serves as the context stack for nested
        /// serializers and is passed to PublishBinding and to the pre-publish methods, so the
        /// manager must implement IWorkflowProxyPublisher.
        /// </summary>
        private IWorkflowProxyPublisher designerPublisher;
        private Obnevio.ComponentModel.ITypeVariableProvider nameProvider;
        private IActivityProxyEx proxy;

        /// <summary>
        /// Works only after Serialize has set nameProvider. Every generated variable name comes
        /// from here.
        /// </summary>
        public string RequestName(Type type)
        {
            return nameProvider.RequestName(type);
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // Serialize requires the caller to have pushed an ExpressionContext whose Owner is the
            // CompositeConditionEx and whose Expression is the assignment target.
            this.designerPublisher = manager as IWorkflowProxyPublisher;
            this.nameProvider = (Obnevio.ComponentModel.ITypeVariableProvider)this.designerPublisher.GetService(typeof(Obnevio.ComponentModel.ITypeVariableProvider));

            //get the expression context
            ExpressionContext assignContext = (ExpressionContext)manager.Context.Pop();
            CompositeConditionEx compositeCondition = assignContext.Owner as CompositeConditionEx;
            CodeExpression assignExpression = assignContext.Expression;

            this.proxy = (IActivityProxyEx)manager.GetService(typeof(IActivityProxyEx));

            // Fresh dictionaries on each call keep variables from an earlier serialization out of
            // this block.
            this.declareStatements = new Dictionary<string, CodeVariableDeclarationStatement>();
            this.initStatements = new Dictionary<string, CodeStatementCollection>();
            this.assignStatements = new Dictionary<string, CodeStatementCollection>();
           
            // Builds the whole tree and fills all three dictionaries. It returns the declaration
            // of the outer WorkflowActivityCondition variable, which the final assignment uses.
            CodeVariableDeclarationStatement top = CreateInitialComposite(compositeCondition);

            CodeStatementCollection statements = new CodeStatementCollection();

            // An empty snippet statement renders as a blank line and separates the sections of the
            // generated code.
            statements.Add(new CodeSnippetStatement());  //add an empty line at the beginning of the block

            //order the statements appropriately
            foreach (string name in declareStatements.Keys)
            {
                statements.Add(declareStatements[name]);
            }

            statements.Add(new CodeSnippetStatement());

            foreach (string name in initStatements.Keys)
            {
                // A banner appears only when a variable has more than its constructor assignment.
                // A leaf with no published properties, or any composite (whose Adds go to
                // assignStatements), holds one init statement and gets no banner.
                if (initStatements[name].Count > 1)
                {
                    AddInitCommentBlock(statements, name);
                }

                statements.AddRange(initStatements[name]);
                statements.Add(new CodeSnippetStatement());
            }

            foreach (string name in assignStatements.Keys)
            {
                statements.AddRange(assignStatements[name]);
            }

            // The last real statement stores the finished condition in the target, giving code of
            // the form target = topName.
            statements.Add(new CodeAssignStatement(assignExpression, new CodeVariableReferenceExpression(top.Name)));

            statements.Add(new CodeSnippetStatement()); //add an empty line at the end of the block

            // Pushing the popped context back leaves the manager's context stack as the caller had
            // it.
            manager.Context.Push(assignContext);
            return statements;
        }

        /// <summary>
        /// Emits code that declares the top variable, creates a WorkflowActivityCondition in it and
        /// later sets its Condition property to the root composite's variable.
        /// </summary>
        private CodeVariableDeclarationStatement CreateInitialComposite(CompositeConditionEx compositeCondition)
        {
            //create the variable declaration for the top level composite
            Type compositeType = typeof(Obnevio.Workflow.Runtime.WorkflowActivityCondition);

            // The top name is requested and registered before the recursion starts, so its
            // declaration and init block come first in their sections.
            string compositeName = RequestName(compositeType);

            CodeVariableDeclarationStatement declareComposite = new CodeVariableDeclarationStatement(compositeType, compositeName);

            //create the object create for the top level composite
            CodeObjectCreateExpression createComposite = new CodeObjectCreateExpression(compositeType, new CodeExpression[] { });
            CodeVariableReferenceExpression compositeExp = new CodeVariableReferenceExpression(compositeName);
            CodeAssignStatement assignComposite = new CodeAssignStatement(compositeExp, createComposite);

            //our statement collections
            CodeStatementCollection assignStatements = new CodeStatementCollection();
            CodeStatementCollection initStatements = new CodeStatementCollection();

            //add the statements to the dictionaries
            this.declareStatements.Add(compositeName, declareComposite);
            this.initStatements.Add(compositeName, initStatements);
            this.assignStatements.Add(compositeName, assignStatements);

            initStatements.Add(assignComposite);

            CodePropertyReferenceExpression assignCompositeRef = new CodePropertyReferenceExpression(compositeExp, "Condition");

            //create the top level composite
            CodeVariableDeclarationStatement nestedComposite = CreateComposite(compositeCondition);

            CodeVariableReferenceExpression nestedCompositeExp = new CodeVariableReferenceExpression(nestedComposite.Name);
            CodeAssignStatement assignNestedComposite = new CodeAssignStatement(assignCompositeRef, nestedCompositeExp);

            assignStatements.Add(assignNestedComposite);

            return declareComposite;
        }

        /// <summary>
        /// Generates one CompositeActivityCondition variable and, for each child, a statement that
        /// adds it to the Conditions collection. Nested composites are handled recursively.
        /// </summary>
        private CodeVariableDeclarationStatement CreateComposite(CompositeConditionEx compositeCondition)
        {
            //create the composite's self references
            CodePrimitiveExpression valNegated = new CodePrimitiveExpression(compositeCondition.IsNegated);
            // The constructor receives IsConjunction first and IsNegated second. For example, a
            // negated OR becomes new CompositeActivityCondition(false, true).
            CodePrimitiveExpression valConjunction = new CodePrimitiveExpression(compositeCondition.IsConjunction);

            //create the composite
            CodeObjectCreateExpression createComposite =
                new CodeObjectCreateExpression(typeof(Obnevio.Workflow.Runtime.CompositeActivityCondition), new CodeExpression[] { valConjunction, valNegated });

            string compositeName = RequestName(typeof(Obnevio.Workflow.Runtime.CompositeActivityCondition));

            //declaration statement
            CodeVariableDeclarationStatement declareComposite =
                    new CodeVariableDeclarationStatement(typeof(Obnevio.Workflow.Runtime.CompositeActivityCondition), compositeName);


            //statements
            CodeStatementCollection assignStatements = new CodeStatementCollection();
            CodeStatementCollection initStatements = new CodeStatementCollection();

            //add the statements to the dictionaries
            this.declareStatements.Add(compositeName, declareComposite);
            this.initStatements.Add(compositeName, initStatements);
            this.assignStatements.Add(compositeName, assignStatements);

            CodeVariableReferenceExpression variableRef = new CodeVariableReferenceExpression(compositeName);
            CodeAssignStatement assignComposite =
                new CodeAssignStatement(variableRef, createComposite);

            initStatements.Add(assignComposite);
            CodePropertyReferenceExpression conditionCollectionRef = new CodePropertyReferenceExpression(variableRef, "Conditions");
            CodeMethodReferenceExpression addMethodRef = new CodeMethodReferenceExpression(conditionCollectionRef, "Add");
            // Children are visited in collection order, so the Add calls keep the designer's child
            // order.
            foreach (IConditionNode condition in compositeCondition.Conditions)
            {
                CodeVariableDeclarationStatement declareCondition = null;

                CompositeConditionEx nestedCompositeCondition = condition as CompositeConditionEx;

                // Nested composites recurse. Every other node is treated as a leaf whose runtime
                // type comes from its ProxyFor attribute.
                if (nestedCompositeCondition != null)
                {
                    //add a nested composite
                    declareCondition = CreateComposite(nestedCompositeCondition);
                }
                else
                {

                    //add a constant condition
                    declareCondition = PublishCondition(condition);

                }
                // A null result means PublishCondition found no ProxyFor attribute. That child is
                // left out with no Add call and no error.
                if (declareCondition != null)
                {
                    CodeVariableReferenceExpression conditionVarRef = new CodeVariableReferenceExpression(declareCondition.Name);
                    // Produces a statement of the form parentName.Conditions.Add(childName).
                    CodeMethodInvokeExpression addMethod = new CodeMethodInvokeExpression(addMethodRef, conditionVarRef);

                    //add the method to the composite
                    assignStatements.Add(addMethod);
                }
            }

            return declareComposite;
        }
       

        /// <summary>
        /// Builds and returns a statement that publishes a constant condition
        /// </summary>
        /// <param name="condition">The condition to publish</param>
        private CodeVariableDeclarationStatement PublishCondition(IConditionNode condition)
        {
            //get our target's type
            Type conditionType = condition.GetType();

            //get the ProxyFor attribute
            object[] conditionAttrs = conditionType.GetCustomAttributes(typeof(ProxyForAttribute), true);

            // A node type without ProxyFor, including one inherited from a base class, cannot be
            // mapped to a runtime type, so it yields no variable.
            if (conditionAttrs == null || conditionAttrs.Length == 0)
            {
                //no condition type??
                return null;
            }

            // When several ProxyFor attributes apply, only the first one returned decides the
            // runtime type.
            ProxyForAttribute proxyAttr = (ProxyForAttribute)conditionAttrs[0];

            Type runtimeType = proxyAttr.Type;

            string runtimeName = RequestName(runtimeType);

            CodeVariableDeclarationStatement declareRuntime = new CodeVariableDeclarationStatement(runtimeType, runtimeName);

            CodeStatementCollection initStatements = new CodeStatementCollection();

            CodeObjectCreateExpression createRuntime = new CodeObjectCreateExpression(runtimeType, new CodeExpression[] { });
            CodeVariableReferenceExpression runtimeRef = new CodeVariableReferenceExpression(runtimeName);
            CodeAssignStatement assignRuntime = new CodeAssignStatement(runtimeRef, createRuntime);

            //add the statements to the dictionaries
            this.declareStatements.Add(runtimeName, declareRuntime);
            // A leaf gets a declaration and an init block but no assignStatements entry, because
            // nothing is ever added to it.
            this.initStatements.Add(runtimeName, initStatements);
            initStatements.Add(assignRuntime);

            // Only public properties are inspected. A leaf with none is emitted with just its
            // constructor assignment.
            PropertyInfo[] props = conditionType.GetProperties();

            if (props == null || props.Length == 0)
            {
                return declareRuntime;
            }

            //iterate through props
            for (int i = 0; i < props.Length; i++)
            {
                PropertyInfo prop = props[i];

                MethodInfo getMethod = prop.GetGetMethod();
                // Properties with no public getter are skipped because their value cannot be read.
                if (getMethod == null)
                {
                    continue;
                }

                ActivityBindingProxy binding = null;
                BindingTargetBaseAttribute bindingTarget = null;

                //check to see if our property is a binding target
                BindingTargetBaseAttribute[] bindingTargets = (BindingTargetBaseAttribute[])prop.GetCustomAttributes(typeof(BindingTargetBaseAttribute), false);
                // A binding-target property is not assigned in the init block. If it holds an
                // ActivityBindingProxy with a bound activity, that activity publishes the binding
                // against this runtime variable and the attribute's dependency property.
                if (bindingTargets != null && bindingTargets.Length > 0)
                {
                    //get the binding from our actual condition
                    binding = prop.GetValue(condition, null) as ActivityBindingProxy;
                    bindingTarget = bindingTargets[0];

                    if (binding != null && binding.BoundActivityProxy != null)
                    {
                        binding.BoundActivityProxy.PublishBinding(designerPublisher, binding, bindingTarget.DependencyObjectType,
                            runtimeName, bindingTarget.DependencyProperty);
                    }
                }
                else
                {
                    //we are a regular property
                    ConditionPropertyPublishAttribute[] conditionAttributes = (ConditionPropertyPublishAttribute[])prop.GetCustomAttributes(typeof(ConditionPropertyPublishAttribute), true);

                    //skip properties without attributes
                    if (conditionAttributes == null || conditionAttributes.Length == 0)
                    {
                        continue;
                    }

                    // A pre-publish method is found only if it is public and takes exactly
                    // (IWorkflowProxyPublisher, string).
                    Type[] pubParams = new Type[] { typeof(IWorkflowProxyPublisher), typeof(String) };
                    if(conditionAttributes.Length > 0)
                    {
                        var conditionAttribs = new List<ConditionPropertyPublishAttribute>(conditionAttributes);
                        // Sorting makes the order of the emitted assignments stable, whatever
                        // order reflection returned the attributes in.
                        conditionAttribs.Sort(CompareAttributes);
                        conditionAttributes = conditionAttribs.ToArray();
                    }
                    foreach (ConditionPropertyPublishAttribute conditionAttribute in conditionAttributes)
                    {
                        if (!string.IsNullOrEmpty(conditionAttribute.PrePublishMethod))
                        {
                            MethodInfo prePublishMethod = conditionType.GetMethod(conditionAttribute.PrePublishMethod, pubParams);
                            // If the named method is missing or has another signature, the
                            // assignment goes ahead as though it had approved.
                            if (prePublishMethod != null)
                            {

                                object prePublishMethodResult = prePublishMethod.Invoke(condition, new object[] { designerPublisher, conditionAttribute.PropertyName });
                                // Only an explicit false return skips the assignment. A true, a
                                // null or any non-bool result lets it proceed.
                                if (prePublishMethodResult is bool && (bool)prePublishMethodResult == false)
                                {
                                    continue;
                                }
                            }
                        }

                        // One designer property can feed several runtime properties, one per
                        // attribute. The value is read again for each attribute.
                        AssignToProperty(runtimeName, runtimeType,
                            conditionAttribute.PropertyName, prop.GetValue(condition, null));
                    }
                }
            }

            return declareRuntime;
        }

        /// <summary>
        /// Orders attributes that have a pre-publish method first, sorted by method name and then
        /// by property name. Attributes without one follow, sorted by property name. For example,
        /// {pre "Check", prop "Z"} comes before {no pre, prop "A"}, because the mixed case returns
        /// -1 when only attr1 has a method.
        /// </summary>
        private static int CompareAttributes(ConditionPropertyPublishAttribute attr1, ConditionPropertyPublishAttribute attr2)
        {
            if(!string.IsNullOrWhiteSpace(attr1.PrePublishMethod) && !string.IsNullOrWhiteSpace(attr2.PrePublishMethod))
            {
                // String.Compare without options compares by the current culture, so ties are
                // broken on PropertyName.
                int comp = String.Compare(attr1.PrePublishMethod, attr2.PrePublishMethod);
                if(comp == 0)
                {
                    comp = String.Compare(attr1.PropertyName, attr2.PropertyName);
                }
                return comp;
            }
            else if(string.IsNullOrWhiteSpace(attr1.PrePublishMethod) &&  string.IsNullOrWhiteSpace(attr2.PrePublishMethod))
            {
                return String.Compare(attr1.PropertyName, attr2.PropertyName);
            }
            else if(string.IsNullOrWhiteSpace(attr1.PrePublishMethod))
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Chooses how to express a value in code, checking in this order: a DesignerSerializer
        /// attribute, PrimitiveSerializable, primitives and strings, enums, serializable lists,
        /// Guid, List&lt;object&gt;, then a static Parse(string). Every branch appends to name's
        /// init block.
        /// </summary>
        private void AssignToProperty(string name, Type conditionType, string propertyName, object value)
        {
            CodeStatementCollection initStatements = this.initStatements[name];

            CodeExpression right = null;

            // A null value becomes an explicit assignment of null.
            if (value == null)
                right = new CodePrimitiveExpression(null);
            else
            {
                Type valueType = value.GetType();

                //check for a serializer
                object[] serializerAttrs = valueType.GetCustomAttributes(typeof(DesignerSerializerAttribute), true);
                object[] serializableAttrs = valueType.GetCustomAttributes(typeof(Obnevio.ComponentModel.PrimitiveSerializableAttribute), true);

                // A serializer named by the value type's own attribute takes precedence over every
                // other rule.
                if (serializerAttrs != null && serializerAttrs.Length > 0)
                {
                    CodeDomSerializer typeSerializer = null;
                    string serializerTypeName = (serializerAttrs[0] as DesignerSerializerAttribute).SerializerTypeName;
                    // The serializer is created through its parameterless constructor. If it does
                    // not derive from CodeDomSerializer, the cast gives null and UseSerializer
                    // throws ArgumentNullException.
                    Type serializerType = TypeGetter.GetType(serializerTypeName);

                    typeSerializer = Activator.CreateInstance(serializerType) as CodeDomSerializer;

                    AssignToProperty(name, propertyName, value, valueType, typeSerializer);

                    return;
                }
                else if (serializableAttrs != null && serializableAttrs.Length > 0)
                {
                    //we have a special serialization case

                    CodeDomSerializer typeSerializer = null;
                    typeSerializer = new Obnevio.Serialization.DefaultCodeDomSerializer();
                    if (Obnevio.Serialization.DefaultCodeDomSerializer.CanBeSerialized(valueType))
                    {
                        AssignToProperty(name, propertyName, value, valueType, typeSerializer);

                        return;
                    }
                }
                else if (valueType.IsPrimitive || valueType == typeof(string))
                {
                    // Primitives and strings become literals, so an int 5 yields name.Prop = 5.
                    right = new CodePrimitiveExpression(value);
                }
                else if (valueType.IsSubclassOf(typeof(Enum)))
                {
                    //create for enum
                    right = Obnevio.Serialization.DefaultCodeDomSerializer.CreateEnumReference(valueType, value);
                }
                else if (Obnevio.Serialization.DefaultCodeDomSerializer.IsSerializableList(valueType))
                {
                    //create for a lists
                    CodeExpression variableRef = new CodeVariableReferenceExpression(name);
                    CodePropertyReferenceExpression propRef = new CodePropertyReferenceExpression(variableRef, propertyName);

                    //our context
                    ExpressionContext context = new ExpressionContext(propRef, propRef.GetType(), value);
                    // The list serializer reads its target from the top of the context stack, so
                    // the property reference is pushed just for that call and popped right after.
                    this.designerPublisher.Context.Push(context);

                    //statements for the serialized lists
                    CodeStatementCollection statements = (CodeStatementCollection)Obnevio.Serialization.DefaultCodeDomSerializer.SerializeList(this.designerPublisher, value);
                    this.designerPublisher.Context.Pop();

                    if (statements != null)
                    {
                        initStatements.AddRange(statements);
                    }
                    return;
                }
                else if (valueType == typeof(Guid))
                {
                    //create for a guid
                    CodePrimitiveExpression guidValue = new CodePrimitiveExpression(((Guid)value).ToString());
                    CodeTypeReference typeRef = new CodeTypeReference(valueType);
                    CodeObjectCreateExpression objectCreate = new CodeObjectCreateExpression(typeRef, new CodeExpression[] { guidValue });
                    right = objectCreate;
                }
                else if (valueType == typeof(List<object>))
                {
                    //create for a list
                    CodeExpression variableRef = new CodeVariableReferenceExpression(name);
                    CodePropertyReferenceExpression propRef = new CodePropertyReferenceExpression(variableRef, propertyName);

                    Obnevio.Serialization.ListPrimitiveObjectSerializer serializer =
                         new Obnevio.Serialization.ListPrimitiveObjectSerializer(value as List<object>);

                    // Each element type the list serializer cannot handle produces one error
                    // message. The first is shown with repeatedError false and all later ones with
                    // true; with two bad types, ShowErrorMessage gets false and then true.
                    bool repeatedError = false;
                    foreach (Type invalidType in serializer.InvalidTypes)
                    {
                        string errorMessage =
                            String.Format("Could not serialize object type '{0}' for property '{1}' in condition '{2}'." ,
                                                invalidType, propertyName, name);

                        Exception ex = new Exception(errorMessage);


                        BaseProject.ShowErrorMessage(ex, repeatedError);
                        repeatedError = true;
                    }

                    // The statements that the list serializer emits for propRef are still added
                    // after the invalid types have been reported.
                    CodeStatementCollection statements = serializer.Serialize(propRef);
                    initStatements.AddRange(statements);

                    return;
                }
                else
                {
                    //check for a parse method
                    MethodInfo method = valueType.GetMethod("Parse", new Type[] { typeof(string) });
                    // Any other type is emitted as Type.Parse of its ToString text. A TimeSpan of
                    // one minute, for example, becomes TimeSpan.Parse("00:01:00"), which assumes
                    // ToString output parses back to the same value.
                    if (method != null && method.IsStatic)
                    {
                        CodeMethodReferenceExpression invokeRef =
                            new CodeMethodReferenceExpression(new CodeTypeReferenceExpression(valueType), "Parse");

                        right = new CodeMethodInvokeExpression(invokeRef, new CodePrimitiveExpression(value.ToString()));

                        AssignToProperty(name, propertyName, right);

                        return;
                    }
                    else
                    {
                        // A type that matches no rule stops the publish with an exception instead
                        // of emitting code that could not compile.
                        throw WER.NewInvalidOperationException(325, valueType.FullName);
                    }
                }
            }

            AssignToProperty(name, propertyName, right);
        }

        /// <summary>
        /// Appends name.Prop = right to name's init block. The name must already be registered in
        /// initStatements or the lookup throws KeyNotFoundException.
        /// </summary>
        private void AssignToProperty(string name, string propertyName, CodeExpression right)
        {
            CodeVariableReferenceExpression varRef = new CodeVariableReferenceExpression(name);
            CodePropertyReferenceExpression propRef = new CodePropertyReferenceExpression(varRef, propertyName);
            CodeAssignStatement statement = new CodeAssignStatement(propRef, right);

            this.initStatements[name].Add(statement);
        }


        /// <summary>
        /// Puts the target property reference on the publisher's context stack so that the type's
        /// serializer can write its statements against it. The context is removed again once the
        /// serializer returns.
        /// </summary>
        private void AssignToProperty(string name, string propertyName, object value, Type valueType, CodeDomSerializer typeSerializer)
        {
            //create our expression context
            CodeVariableReferenceExpression varRef = new CodeVariableReferenceExpression(name);

            CodePropertyReferenceExpression propRef = new CodePropertyReferenceExpression(varRef, propertyName);

            ExpressionContext context = new ExpressionContext(propRef, propRef.GetType(), value);

            this.designerPublisher.Context.Push(context);

            UseSerializer(name, typeSerializer, value);

            this.designerPublisher.Context.Pop();

        }

        /// <summary>
        /// A null value produces no statements. A serializer result that is not a
        /// CodeStatementCollection is dropped.
        /// </summary>
        private void UseSerializer(string name, CodeDomSerializer serializer, object value)
        {
            if (serializer == null)
            {
                throw WER.NewArgumentNullException("serializer");
            }

            if (value != null)
            {
                CodeStatementCollection statements = serializer.Serialize(this.designerPublisher, value) as CodeStatementCollection;

                if (statements != null)
                {
                    this.initStatements[name].AddRange(statements);
                }
            }
        }

        /// <summary>
        /// Surrounds the variable's name with two dashed comment lines so each init block stands
        /// out in the generated code.
        /// </summary>
        private void AddInitCommentBlock(CodeStatementCollection inits, string name)
        {
            CodeCommentStatement commentA = new CodeCommentStatement("-----------------------------------------------------------------");
            CodeCommentStatement commentConditionName = new CodeCommentStatement(String.Format("   {0}", name));
            CodeCommentStatement commentB = new CodeCommentStatement("-----------------------------------------------------------------");

            inits.AddRange(new CodeCommentStatement[] { commentA, commentConditionName, commentB });
        }
    }
}
