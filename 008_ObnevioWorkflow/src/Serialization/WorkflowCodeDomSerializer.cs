/*
 * Turns an object graph into CodeDom statements that rebuild it, with a twist for strings: any
 * token inside a string is rewritten to carry its binding path from an ITokenBindingProvider,
 * instead of being written as its resolved value. Serialize reads the target expression from the
 * current ExpressionContext and assigns a new instance to it. It then emits one assignment per
 * public read/write instance property. Arrays, lists, dictionaries and attributed nested objects
 * are handed to the static Ex helpers or to sub-serializers. Each handoff first pushes an
 * ExpressionContext whose Owner is the property value, and pops it afterwards. Each Ex entry point
 * returns an empty collection unless the current context's Owner is that same object.
 */
using System;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Workflow.ComponentModel.Serialization;
using Obnevio.Workflow.ComponentModel;
using System.Xml.Serialization;
using Obnevio.Serialization;
using Obnevio.Workflow;
using Obnevio.Workflow.Publishing;
using System.Reflection;
using Obnevio.Project;
using System.Workflow.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.Serialization
{
    public class WorkflowCodeDomSerializer : DefaultCodeDomSerializer
    {
        /// <summary>
        /// Alternate MakePrimitiveExpression method that serializes the token path of the token as the Designer instance and not the final
        /// value, allowing the value to be serialized to the final value of the token at the current design time, without binding to the token
        /// syncing with the serialization.
        /// </summary>
        public new static CodePrimitiveExpression MakePrimitiveExpressionEx(object value, IDesignerSerializationManager manager)
        {
            // Only strings get token rewriting. The string is split into literal text and token
            // matches, and every match is replaced in place while the text between matches is
            // copied unchanged.
            if (value is string)
            {
                CodePrimitiveExpression result = null;
                List<TokenParserMatch> tokens = TokenParser.RetrieveTokens((string)value);

                // With no tokens the string is emitted as an ordinary literal, and the binding
                // provider is not consulted at all.
                if (tokens.Count == 0)
                {
                    result = new CodePrimitiveExpression(value);
                }
                else
                {
                    // The provider comes from the serialization manager's services and maps each
                    // token name to a binding path.
                    ITokenBindingProvider provider = ((ITokenBindingProvider)manager.GetService(typeof(ITokenBindingProvider)));
                    string val = (string)value;
                    StringBuilder b = new StringBuilder(String.Empty);

                    // lastIndex is the first character after the previous token. It starts at 0 so
                    // that text before the first token is copied too.
                    int lastIndex = 0;
                    foreach (TokenParserMatch match in tokens)
                    {
                        // first append the regular text between the last token and the current token
                        string text = val.Substring(lastIndex, match.StartIndex - lastIndex);
                        b.Append(text);

                        // Then get the tokenbinding path
                        string tokenBindingPath = provider.GetTokenBindingPath(match.TokenName);
                        // When the provider has no path for a token name, the token is written
                        // back in its delimited form unchanged, so unbound tokens survive
                        // serialization as they were typed.
                        if (!String.IsNullOrEmpty(tokenBindingPath))
                        {
                            // And then generate the token with the token binding path
                            string tokenReference = TokenParser.AppendBindingToToken(match, tokenBindingPath, false);
                            b.Append(tokenReference);
                        }
                        else
                        {
                            b.Append(match.DelimitedFullTokenName);
                        }

                        // EndIndex is inclusive, hence the +1. For a 9-character string with one
                        // token spanning 2..6, characters 0..1 were copied, the token was
                        // appended, and lastIndex becomes 7.
                        lastIndex = match.EndIndex + 1;
                    }

                    // Finally append the rest of the raw text
                    string rest = val.Substring(tokens[tokens.Count - 1].EndIndex + 1);
                    // tokens[Count - 1].EndIndex + 1 equals the final lastIndex. In the
                    // 9-character example above, characters 7..8 are appended here.
                    b.Append(rest);

                    // The rewritten text is still emitted as a plain string literal, so the token
                    // references reach the generated code as text rather than as resolved values.
                    result = new CodePrimitiveExpression(b.ToString());
                }


                return result;
            }
            else
            {
                // Non-string values such as numbers, booleans and null fall through to the base
                // primitive conversion unchanged.
                return MakePrimitiveExpression(value);
            }
        }

        /// <summary>
        /// Alternate version of SerializeDictionary that utilizes the MakePrimitiveExpressionEx method above so that the values of dictionaries
        /// are properly serialized.
        /// </summary>
        public new static object SerializeDictionaryEx(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
                    throw WER.NewArgumentNullException("manager");

            Type defaultItemType = null;
            Type defaultKeyType = null;

            // Like every entry point here, this method expects the caller to have pushed an
            // ExpressionContext for the value. Owner is compared with == on object, which is a
            // reference comparison, so the context must hold this exact instance.
            ExpressionContext exp = manager.Context.Current as ExpressionContext;
            CodeExpression serializedObject = null;

            if (exp != null && exp.Owner == value)
            {
                serializedObject = exp.Expression;
            }

            // Without a matching context there is no target expression to assign to, so nothing is
            // emitted rather than throwing.
            if (serializedObject == null)
            {
                return new CodeStatementCollection();
            }

            Type dictionaryType = value.GetType();
            // The Try method reports which serializer types to use for the keys and the items of
            // this dictionary type.
            if (TryIsSerializableDictionary(dictionaryType, out defaultKeyType, out defaultItemType))
            {
                // The default serializer is swapped for this class so that nested keys and items
                // also get token-aware string handling.
                if (defaultItemType == typeof(DefaultCodeDomSerializer))
                {
                    defaultItemType = typeof(WorkflowCodeDomSerializer);
                }

                if (defaultKeyType == typeof(DefaultCodeDomSerializer))
                {
                    defaultKeyType = typeof(WorkflowCodeDomSerializer);
                }

                // The target expression and both serializer types are passed on. The value is cast
                // to the non-generic IDictionary for enumeration.
                return InternalSerializeDictionary(manager, serializedObject, dictionaryType, defaultKeyType, defaultItemType, value as System.Collections.IDictionary);
            }

            // A dictionary type that does not qualify as serializable produces no statements.
            return new CodeStatementCollection();
        }

        /// <summary>
        /// Alternate version of SerializeList that utilizes the MakePrimitiveExpressionEx method above so that the values of lists
        /// are properly serialized.
        /// </summary>
        public new static object SerializeListEx(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
                throw WER.NewArgumentNullException("manager");

            Type defaultItemType = null;

            ExpressionContext exp = manager.Context.Current as ExpressionContext;
            CodeExpression serializedObject = null;
            if (exp != null && exp.Owner == value)
            {
                serializedObject = exp.Expression;
            }

            if (serializedObject == null)
            {
                return new CodeStatementCollection();
            }

            Type listType = value.GetType();
            // Primitive lists are delegated before the serializable-list check. The delegate
            // re-reads the same ExpressionContext, which is still current because nothing has been
            // popped.
            if (IsPrimitiveList(listType))
            {
                return SerializePrimitiveListEx(manager, value);
            }

            // Only the item serializer type is reported for lists. It is swapped to this class for
            // the same reason as in the dictionary case.
            if (TryIsSerializableList(listType, out defaultItemType))
            {
                if (defaultItemType == typeof(DefaultCodeDomSerializer))
                {
                    defaultItemType = typeof(WorkflowCodeDomSerializer);
                }

                // The list is passed as non-generic IList along with the resolved item serializer.
                return InternalSerializeList(manager, serializedObject, listType, defaultItemType, value as System.Collections.IList);
            }

            return new CodeStatementCollection();
        }

        /// <summary>
        /// Alternate version of SerializePrimitiveList that utilizes the MakePrimitiveExpressionEx method above so that the values of lists
        /// are properly serialized.
        /// </summary>
        public new static object SerializePrimitiveListEx(IDesignerSerializationManager manager, object list)
        {
            if (manager == null)
                throw WER.NewArgumentNullException("manager");

            ExpressionContext exp = manager.Context.Current as ExpressionContext;
            CodeExpression serializedObject = null;

            if (exp != null && exp.Owner == list)
            {
                serializedObject = exp.Expression;
            }

            if (serializedObject == null)
            {
                return new CodeStatementCollection();
            }

            Type listType = list.GetType();
            // Every item becomes an Add call on the target. See InternalSerializePrimitiveList
            // below for how the items are converted.
            return InternalSerializePrimitiveList(serializedObject, listType, list as System.Collections.IList, manager);
        }

        /// <summary>
        /// Alternate version of SerializePrimitiveArray that utilizes the MakePrimitiveExpressionEx method above so that the values of lists
        /// are properly serialized.
        /// </summary>
        public new static object SerializePrimitiveArrayEx(IDesignerSerializationManager manager, object array)
        {
            if (manager == null)
                throw WER.NewArgumentNullException("manager");

            ExpressionContext exp = manager.Context.Current as ExpressionContext;
            CodeExpression serializedObject = null;

            if (exp != null && exp.Owner == array)
            {
                serializedObject = exp.Expression;
            }

            if (serializedObject == null)
            {
                return new CodeStatementCollection();
            }

            Type arrayType = array.GetType();
            // The whole array becomes a single initializer expression. See
            // InternalSerializePrimitiveArray below.
            return InternalSerializePrimitiveArray(serializedObject, arrayType, array as Array, manager);
        }

        /// <summary>
        /// Alternate version of SerializeArray that utilizes the MakePrimitiveExpressionEx method above so that the values of arrays
        /// are properly serialized.  It also calls InternalSerializeArrayEx for serializing the items
        /// of non-primitive arrays.
        /// </summary>
        public new static object SerializeArrayEx(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
                throw WER.NewArgumentNullException("manager");

            Type defaultItemType = null;
            ExpressionContext exp = manager.Context.Current as ExpressionContext;
            CodeExpression serializedObject = null;

            if (exp != null && exp.Owner == value)
            {
                serializedObject = exp.Expression;
            }

            if (serializedObject == null)
            {
                return new CodeStatementCollection();
            }

            Type arrayType = value.GetType();
            // Primitive element arrays are emitted inline as one initializer. Other arrays get one
            // variable per element through InternalSerializeArrayEx.
            if (IsPrimitiveArray(arrayType))
            {
                return SerializePrimitiveArrayEx(manager, value);
            }

            if (TryIsSerializableArray(arrayType, out defaultItemType))
            {
                // As with lists, the default item serializer is replaced by this class so that
                // element strings are token-rewritten.
                if (defaultItemType == typeof(DefaultCodeDomSerializer))
                {
                    defaultItemType = typeof(WorkflowCodeDomSerializer);
                }

                return InternalSerializeArrayEx(manager, serializedObject, arrayType, defaultItemType, value as Array);
            }

            return new CodeStatementCollection();
        }

        /// <summary>
        /// Alternate version of SerializePrimitive that utilizes the MakePrimitiveExpressionEx method above so that the values of primitives
        /// are properly serialized.
        /// </summary>
        public new static CodeStatementCollection SerializePrimitiveEx(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
                throw WER.NewArgumentNullException("manager");

            ExpressionContext exp = manager.Context.Current as ExpressionContext;
            CodeExpression serializedObject = null;

            if (exp != null && exp.Owner == value)
            {
                serializedObject = exp.Expression;
            }

            if (serializedObject == null)
            {
                return new CodeStatementCollection();
            }

            // A single assignment of the token-rewritten literal to the context's target
            // expression.
            CodePrimitiveExpression codeExpr = MakePrimitiveExpressionEx(value, manager);
            CodeAssignStatement assignment = new CodeAssignStatement(serializedObject, codeExpr);
            return new CodeStatementCollection { assignment };
        }

        /// <summary>
        /// Entry point used by the designer serialization manager. It also runs recursively for
        /// nested objects through the sub-serializer branch below.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
                throw WER.NewArgumentNullException("manager");

            //create  a  new  CodeStatementCollection
            CodeStatementCollection resultCollection = new CodeStatementCollection();
            ExpressionContext exp = manager.Context.Current as ExpressionContext;
            CodeExpression serializedObject = null;
            // The target expression is only taken when the context belongs to this exact value.
            // Otherwise the method emits nothing.
            if (exp != null && exp.Owner == value)
            {
                serializedObject = exp.Expression;//  syntax  tree
            }
            if (serializedObject == null)
            {
                return new CodeStatementCollection();//  syntax  tree  can't  be  null
            }
            //  Basic  property  decoration
            if (value == null)
            {
                resultCollection.Add(new CodeAssignStatement(serializedObject, DefaultCodeDomSerializer.MakePrimitiveExpression(value)));
                return resultCollection;
            }
            Type valueType = value.GetType();
            //  value  type  is  an  elementary  data  type
            if (DefaultCodeDomSerializer.IsPrimitive(valueType))
            {
                // Primitive values are written as a single assignment, so their properties are
                // never walked.
                resultCollection.Add(new CodeAssignStatement(serializedObject, MakePrimitiveExpressionEx(value, manager)));
                return resultCollection;
            }
            else if (DefaultCodeDomSerializer.IsSpecialPrimitiveType(valueType))
            //  value  type  is  a  special  elementary  data  type  (Color,  Point,  etc.)
            {
                // Special primitive types are built by the base helper rather than through object
                // creation and property assignment.
                CodeExpression assignment = DefaultCodeDomSerializer.CreateSpecialPrimitiveType(valueType, value);
                CodeAssignStatement assignStateemnt = new CodeAssignStatement(serializedObject, assignment);
                resultCollection.Add(assignStateemnt);
                return resultCollection;
            }
            else if (DefaultCodeDomSerializer.IsEnumType(valueType))
            //  value  type  is  an  enumeration  type
            {
                resultCollection.Add(new CodeAssignStatement(serializedObject, DefaultCodeDomSerializer.CreateEnumReference(valueType, value)));
                return resultCollection;
            }
            // add an instance of the type that gets serialized
            CodeObjectCreateExpression objexp = new CodeObjectCreateExpression(valueType);
            // A cast cannot be assigned to. When the target was wrapped in a cast for an
            // interface-typed property, the new instance is assigned to the inner property
            // reference instead.
            if (serializedObject is CodeCastExpression)
            {
                CodeAssignStatement objassign = new CodeAssignStatement(((CodeCastExpression)serializedObject).Expression, objexp);
                resultCollection.Add(objassign);
            }
            else
            {
                CodeAssignStatement objassign = new CodeAssignStatement(serializedObject, objexp);
                resultCollection.Add(objassign);
            }
            //  Foreach  all  the  properties,  of  the  object  we  are 

             // serializing
            foreach (PropertyInfo pi in valueType.GetProperties())
            {
                //  If the  property  has a get/set,  if its  a 
                // property, and is not marked static
                MethodInfo getMethod = pi.GetGetMethod();
                if (getMethod == null || getMethod.IsStatic == true)
                {
                    continue;
                }
                MethodInfo setMethod = pi.GetSetMethod();
                if (setMethod == null || setMethod.IsStatic == true)
                {
                    continue;
                }
                if (getMethod == null || setMethod == null)
                {
                    continue;
                }
                // skip properties marked to not as not serializable
                PrimitiveSerializationVisbilityAttribute primitiveVisibility = AttributeHelper.GetAttribute<PrimitiveSerializationVisbilityAttribute>(pi);
                if (primitiveVisibility != null && primitiveVisibility.Visible == false)
                {
                    continue;
                }
                Type type = pi.PropertyType;
                // The current value is read once and then used for every branch below.
                object propertyObj = getMethod.Invoke(value, null);
                // Each property's target is a property reference on the object's own target
                // expression, so the generated code reads like obj.Prop = ....
                CodeExpression primitiveAssignment = new CodePropertyReferenceExpression(serializedObject, pi.Name);
                // If there is an interface value, we want to serialize the actual value
                // by casting to the runtime type
                if (type.IsInterface && propertyObj != null)
                {
                    type = propertyObj.GetType();
                    primitiveAssignment = new CodeCastExpression(type, primitiveAssignment);
                }

                //  If  the  value  type  is  primitive
                if (DefaultCodeDomSerializer.IsPrimitive(type))
                {
                    // A null string property reaches here as null and is converted by the base
                    // primitive path, not the token path.
                    CodePrimitiveExpression codeExpr = MakePrimitiveExpressionEx(propertyObj, manager);
                    CodeAssignStatement assignStateemnt = new CodeAssignStatement(primitiveAssignment, codeExpr);
                    resultCollection.Add(assignStateemnt);
                }
                else if (DefaultCodeDomSerializer.IsSpecialPrimitiveType(type))  //  special  primitive  type  value
                {
                    CodeExpression assignment = DefaultCodeDomSerializer.CreateSpecialPrimitiveType(type, propertyObj);
                    CodeAssignStatement assignStateemnt = new CodeAssignStatement(primitiveAssignment, assignment);
                    resultCollection.Add(assignStateemnt);
                }
                else if (DefaultCodeDomSerializer.IsSerializableArray(type))     //  property  values  serializable  arrays
                {
                    // A null array property produces no statement, so the property keeps whatever
                    // the constructor set.
                    if (propertyObj != null)
                    {
                    // The pushed context lets SerializeArrayEx find its target, because Owner is
                    // this same array instance. It is popped right after, so later properties see
                    // the outer context again.
                    ExpressionContext ec = new ExpressionContext(primitiveAssignment, primitiveAssignment.GetType(), propertyObj);
                    manager.Context.Push(ec);
                    resultCollection.AddRange((CodeStatementCollection)SerializeArrayEx(manager, propertyObj));
                    manager.Context.Pop();
                    }
                }
                else if (DefaultCodeDomSerializer.IsSerializableDictionary(type))
                {
                    // Null arrays, dictionaries and lists emit no statement at all. This differs from
                    // other null references, which get an explicit null assignment.
                    IDictionary dict = propertyObj as IDictionary;
                    if (dict != null)
                    {
                        // Same push, serialize and pop pattern, this time with the dictionary as
                        // Owner.
                        ExpressionContext ec = new ExpressionContext(primitiveAssignment, primitiveAssignment.GetType(), dict);
                        manager.Context.Push(ec);
                        resultCollection.AddRange((CodeStatementCollection)SerializeDictionaryEx(manager, dict));
                        manager.Context.Pop();
                    }
                }
                else if (DefaultCodeDomSerializer.IsSerializableList(type))
                {
                    IList list = propertyObj as IList;
                    if (list != null)
                    {
                        // Same pattern for lists. The value is tested as non-generic IList, so a
                        // list type not implementing it emits nothing.
                        ExpressionContext ec = new ExpressionContext(primitiveAssignment, primitiveAssignment.GetType(), list);
                        manager.Context.Push(ec);
                        resultCollection.AddRange((CodeStatementCollection)SerializeListEx(manager, list));
                        manager.Context.Pop();
                    }
                }
                else if (DefaultCodeDomSerializer.IsEnumType(type))
                {
                    // Enums are written as references to the named enum members through the base
                    // helper.
                    CodeExpression assignment = DefaultCodeDomSerializer.CreateEnumReference(type, propertyObj);
                    CodeAssignStatement assignStateemnt = new CodeAssignStatement(primitiveAssignment, assignment);
                    resultCollection.Add(assignStateemnt);
                }
                else if (propertyObj == null)
                {
                    // Any other reference-typed property that is null gets an explicit null
                    // assignment. Null arrays, lists and dictionaries are the exceptions, handled
                    // above.
                    CodeAssignStatement assignStateemnt = new CodeAssignStatement(primitiveAssignment, new
                        CodePrimitiveExpression(null));
                    resultCollection.Add(assignStateemnt);
                }
                else
                {
                    // first, check if there is a custom serializer. If so, use it.
                    object[] attributes = type.GetCustomAttributes(typeof(DesignerSerializerAttribute), true);
                    object[] pattributes = type.GetCustomAttributes(typeof(PrimitiveSerializableAttribute), true);
                    CodeDomSerializer subSerializer = null;
                    // Only the first DesignerSerializerAttribute is used. Its serializer is
                    // resolved by type name and created through a parameterless constructor.
                    if (attributes != null && attributes.Length > 0)
                    {
                        string sts = (attributes[0] as DesignerSerializerAttribute).SerializerTypeName;
                        Type subSerType = TypeGetter.GetType(sts);
                        subSerializer = Activator.CreateInstance(subSerType) as CodeDomSerializer;
                    }
                    else if (pattributes != null && pattributes.Length > 0)
                    {
                        // Types marked with the primitive-serializable attribute are serialized
                        // recursively by a fresh instance of this class.
                        subSerializer = new WorkflowCodeDomSerializer();
                    }
                    // A non-null object of a type with neither attribute is skipped, and no
                    // statement is emitted for that property.
                    if (subSerializer != null)
                    {
                        ExpressionContext ec = new ExpressionContext(primitiveAssignment, primitiveAssignment.GetType(), propertyObj);
                        manager.Context.Push(ec);
                        resultCollection.AddRange((CodeStatementCollection)subSerializer.Serialize(manager, propertyObj));
                        manager.Context.Pop();
                    }
                }
            }
            // add a blank line
            resultCollection.Add(BlankLine);
            return resultCollection;
        }

        /// <summary>
        /// Creates the array and serializes each item into its own variable with the given item serializer,
        /// then assigns the variable to its slot in the array.
        /// </summary>
        protected static object InternalSerializeArrayEx(IDesignerSerializationManager manager, CodeExpression propRef, Type propType,
            Type itemSerializer, Array array)
        {
            CodeStatementCollection collection = new CodeStatementCollection();
            // Only the first dimension is used for both the size and the loop, so arrays are
            // treated as one-dimensional.
            CodePrimitiveExpression sizeRef = new CodePrimitiveExpression(array.GetLength(0));
            CodeArrayCreateExpression create = new CodeArrayCreateExpression(propType, sizeRef);
            CodeAssignStatement initAssign = new CodeAssignStatement(propRef, create);
            collection.Add(initAssign);
            // One serializer instance handles every element. The item serializer type must have a
            // parameterless constructor.
            CodeDomSerializer ser = Activator.CreateInstance(itemSerializer) as CodeDomSerializer;
            Type baseType = propType.GetElementType();
            // The variable-name service is required because each element is built in its own local
            // variable; without it the method throws.
            ITypeVariableProvider provider = (ITypeVariableProvider)manager.GetService(typeof(ITypeVariableProvider));
            if (provider == null)
                throw WER.NewInvalidOperationException(307, new object[] { baseType.Name });
            // For 2 elements the output is: the array creation of size 2, then for each index a
            // variable declaration, the element's own statements, and target[i] = variable.
            for (int i = 0; i < array.GetLength(0); i++)
            {
                // A new name is requested per element so that the declarations in the same method
                // do not collide.
                string typeVarName = provider.RequestName(baseType);
                CodeVariableDeclarationStatement varDeclareStatement = new CodeVariableDeclarationStatement(baseType, typeVarName);
                collection.Add(varDeclareStatement);
                CodeVariableReferenceExpression varRef = new CodeVariableReferenceExpression(typeVarName);
                // The element serializer expects a context whose Owner is the element, with the
                // variable as its target. It is popped before the slot assignment.
                ExpressionContext ex = new ExpressionContext(varRef, typeof(CodeVariableReferenceExpression), array.GetValue(i));
                manager.Context.Push(ex);
                collection.AddRange((CodeStatementCollection)ser.Serialize(manager, array.GetValue(i)));
                manager.Context.Pop();
                // The index is an int, so this takes the non-string path and yields a plain
                // numeric literal.
                CodePrimitiveExpression codeExpr = MakePrimitiveExpressionEx(i, manager);
                CodeArrayIndexerExpression index = new CodeArrayIndexerExpression(propRef, codeExpr);
                CodeAssignStatement arrayAssign = new CodeAssignStatement(index, varRef);
                collection.Add(arrayAssign);
            }
            return collection;
        }

        /// <summary>
        /// Assigns a new array initialized with the primitive expressions of all items.
        /// </summary>
        private static object InternalSerializePrimitiveArray(CodeExpression propRef, Type propType, Array array, IDesignerSerializationManager manager)
        {
            CodeStatementCollection collection = new CodeStatementCollection();

            List<CodeExpression> expressions = new List<CodeExpression>(array.Length);
            for (int i = 0; i < array.GetLength(0); i++)
            {
                CodeExpression exp = null;
                // The special-primitive check is made on the array type itself, while the element
                // type is what gets passed to the creator.
                if (IsSpecialPrimitiveType(propType))
                {
                    Type eType = propType.GetElementType();
                    exp = CreateSpecialPrimitiveType(eType, array.GetValue(i));
                }
                else
                {
                    // String elements get token rewriting, exactly as single string properties do.
                    exp = MakePrimitiveExpressionEx(array.GetValue(i), manager);
                }
                expressions.Add(exp);
            }

            // All items go into one array initializer, so the generated code has no per-element
            // statements.
            CodeArrayCreateExpression create = new CodeArrayCreateExpression(propType, expressions.ToArray());
            CodeAssignStatement initAssign = new CodeAssignStatement(propRef, create);
            collection.Add(initAssign);
            return collection;
        }

        /// <summary>
        /// Assigns a new list and adds the primitive expression of each item to it.
        /// </summary>
        private static object InternalSerializePrimitiveList(CodeExpression propRef, Type propType, System.Collections.IList list, IDesignerSerializationManager
            manager)
        {
            CodeStatementCollection collection = new CodeStatementCollection();
            // The list type is constructed through its parameterless constructor before any items
            // are added.
            CodeObjectCreateExpression create = new CodeObjectCreateExpression(propType);
            CodeAssignStatement initAssign = new CodeAssignStatement(propRef, create);
            collection.Add(initAssign);
            // Items are added by calling a method named Add on the target expression.
            CodeMethodReferenceExpression addMethod = new CodeMethodReferenceExpression(propRef, "Add");

            for (int i = 0; i < list.Count; i++)
            {
                CodeExpression codeExpr = null;
                if (IsSpecialPrimitiveType(propType))
                {
                    // For a special primitive list, the first generic argument is taken as the
                    // item type, so the list type is expected to be generic.
                    Type subType = propType.GetGenericArguments()[0];
                    codeExpr = CreateSpecialPrimitiveType(subType, list[i]);
                }
                else
                {
                    codeExpr = MakePrimitiveExpressionEx(list[i], manager);
                }

                // CodeStatementCollection wraps the invoke expression in an expression statement,
                // giving one target.Add(item) line per item.
                CodeMethodInvokeExpression expr = new CodeMethodInvokeExpression(addMethod, codeExpr);
                collection.Add(expr);
            }
            return collection;
        }
    }
}
