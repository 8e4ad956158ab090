/*
 * Builds CodeDom pieces that refer to an activity as a field of the generated class.
 * CreateActivityPublishingContext wraps this.<SafeName> in a serialization ExpressionContext owned
 * by the activity. AssignTypeNameToTypeProperty emits one statement that assigns a runtime type
 * lookup to a property of that field and hands it to the publisher for that activity.
 * ConstructAssignTypeMethod chooses the lookup's class, method name and arguments from
 * GetTypeMethod.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;

using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Publishing
{
	/// <summary>
	/// Used for constructing CodeDom expressions
	/// </summary>
	public static class AdvancedPublishing
	{
        public static ExpressionContext CreateActivityPublishingContext(IActivityProxyEx activity)
        {
            CodeFieldReferenceExpression expression = new CodeFieldReferenceExpression(
                new CodeThisReferenceExpression(), activity.SafeName);

            return new ExpressionContext(expression,
                typeof(CodeFieldReferenceExpression), activity);
        }
        public static void AssignTypeNameToTypeProperty(
            IActivityProxyEx activity, IWorkflowProxyPublisher publisher,
            GetTypeMethod method, string propertyName, params object[] typeValue)
        {
            CodeExpression targetObject = new CodeFieldReferenceExpression(
                new CodeThisReferenceExpression(), activity.SafeName);

            CodeExpression left = new CodePropertyReferenceExpression(
                targetObject, propertyName);

            CodeMethodInvokeExpression methodExp = ConstructAssignTypeMethod(
                method, typeValue);

            // The single statement is wrapped in a collection because AddCustomStatements takes
            // one. For example, SafeName "act1", property "DataType" and TypeGetType with "Ns.Foo"
            // give this.act1.DataType = System.Type.GetType("Ns.Foo").
            CodeAssignStatement assign = new CodeAssignStatement(left, methodExp);
            CodeStatementCollection collection = new CodeStatementCollection();
            collection.Add(assign);
            publisher.AddCustomStatements(activity, collection);
        }

        private static CodeMethodInvokeExpression ConstructAssignTypeMethod(GetTypeMethod method, object[] typeValue)
        {
            CodeTypeReferenceExpression invokeType = null;
            // Only TypeGetterFindType calls FindType; every other member, including both
            // System.Type forms, calls GetType.
            string getTypeMethodName = (method == GetTypeMethod.TypeGetterFindType)
                ? "FindType" : "GetType";

            CodeMethodReferenceExpression getTypeMethod;

            switch (method)
            {
                case GetTypeMethod.TypeGetterGetType:
                case GetTypeMethod.TypeGetterFindType:
                    invokeType = new CodeTypeReferenceExpression(typeof(TypeGetter));
                    break;
                case GetTypeMethod.TypeGetType:
                case GetTypeMethod.TypeGetTypeIgnoreAll:
                    invokeType = new CodeTypeReferenceExpression(typeof(Type));
                    break;
                default:
                    throw WER.NewNotSupportedException();
            }
            getTypeMethod = new CodeMethodReferenceExpression(invokeType, getTypeMethodName);

            switch (method)
            {
                case GetTypeMethod.TypeGetterGetType:
                case GetTypeMethod.TypeGetterFindType:
                case GetTypeMethod.TypeGetType:

                    // The three single-argument forms need exactly one value. A value that is not
                    // a string becomes a null primitive through the as cast.
                    if (typeValue.Length != 1)
                        throw WER.NewArgumentNullException("typeName");

                    string typeName = typeValue[0] as string;
                    return new CodeMethodInvokeExpression(getTypeMethod,
                        new CodePrimitiveExpression(typeName));
                case GetTypeMethod.TypeGetTypeIgnoreAll:

                    if (typeValue.Length == 0)
                        throw WER.NewArgumentNullException("typeName");

                    bool throwOnError = false;
                    bool ignoreCase = true;

                    // Only a three-value array overrides the flags, and both extra values must be
                    // boxed bools or the casts throw. With one, two or more than three values the
                    // defaults apply, so ("Ns.Foo") gives Type.GetType("Ns.Foo", false, true).
                    if (typeValue.Length == 3)
                    {
                        throwOnError = (bool)typeValue[1];
                        ignoreCase = (bool)typeValue[2];
                    }

                    return new CodeMethodInvokeExpression(getTypeMethod,
                        new CodePrimitiveExpression(typeValue[0]),
                        new CodePrimitiveExpression(throwOnError),
                        new CodePrimitiveExpression(ignoreCase));
                default:
                    throw WER.NewNotSupportedException();
            }
        }

        /// <summary>
        /// Selects both the class invoked and the overload: the first two members target
        /// TypeGetter, the last two target System.Type, and only TypeGetTypeIgnoreAll passes the
        /// throwOnError and ignoreCase flags.
        /// </summary>
        public enum GetTypeMethod
        {
            TypeGetterGetType,
            TypeGetterFindType,
            TypeGetType,
            TypeGetTypeIgnoreAll,
        }
	}
}
