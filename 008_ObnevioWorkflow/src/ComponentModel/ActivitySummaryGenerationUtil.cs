using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Obnevio.Workflow.ComponentModel
{
    #region InvokeTargetSummaryAttribute
    /// <summary>
    /// Generates a summary for an activity by invoking a method on it.
    /// </summary>
    public class InvokeTargetSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// Searches for a method in an activity. The method must be public and should look as follows:
        /// <code>
        /// public string MyGenerateSummaryMethod()
        /// {
        ///     return String.Format("Any activity specific?");
        /// }
        /// <para />
        /// or
        /// <para />
        /// public string MyGenerateSummaryMethod(ActivitySummaryContext context)
        /// {
        ///     return String.Format("Activity specific {0}?", context.PropertyName);
        /// }
        /// </code>
        /// </summary>
        /// <param name="invokeTarget">The name of the method to search for</param>
        /// <param name="includeContextAsArgument">Boolean indicating whether {@link ActivitySummaryContext} should be included as an argument when searching for and invoking the method.</param>
        public InvokeTargetSummaryAttribute(string invokeTarget, bool includeContextAsArgument = true)
        {
            InvokeTarget = invokeTarget;
            IncludeContextAsArgument = includeContextAsArgument;
        }

        /// <summary>
        /// The name of the method to invoke when generating the summary.
        /// </summary>
        public string InvokeTarget { get; private set; }

        /// <summary>
        /// Boolean indicating whether {@link ActivitySummaryContext} should be included as an argument when searching for and invoking the method.
        /// </summary>
        public bool IncludeContextAsArgument { get; private set; }

        /// <summary>
        /// The method represented by the {@link InvokeTarget property} will be invoked, and it's returned value (which should be a string), 
        /// will be returned as the summary for this activity.
        /// <para />
        /// </summary>
        /// <param name="context">The current activity summary context</param>
        /// <returns>A summary for this attribute</returns>
        public override string GetSummary(ActivitySummaryContext context)
        {
            // Any failure inside this block, including a missing method (GetMethod returns null,
            // so Invoke throws), a wrong return type in the cast, or an exception thrown by the
            // target itself, is swallowed and yields an empty summary.
            try
            {
                Type activityType = context.Activity.GetType();
                Type[] types = Type.EmptyTypes;
                // With no context argument, args stays null, which Invoke accepts for a
                // parameterless method.
                object[] args = null;

                // The parameter list searched for must match the argument list passed to Invoke,
                // so both are set together here.
                if (IncludeContextAsArgument)
                {
                    types = new Type[] { typeof(ActivitySummaryContext) };
                    args = new object[] { context };
                }
                // Walk the heirarchy until we find this method
                MethodInfo method = activityType.GetMethod(InvokeTarget, BindingFlags.Public | BindingFlags.Instance, null,
                                                                          types,
                                                                          null);
                // The invoke flags are ignored by MethodInfo.Invoke for an ordinary method call;
                // the binder and culture are left as defaults.
                object result = method.Invoke(context.Activity, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, args, null);
                // A direct cast, not "as": a non-string return throws InvalidCastException and
                // falls into the catch, while a null return passes through as null.
                string summary = (string)result;

                return summary;
            }
            // Leave the summary blank in case we cant find the {@link InvokeTarget method}, or if there is some runtime exception.
            catch { }

            return String.Empty;
        }
    }
    #endregion
    #region ModifyExistingAttributeSummaryAttribute
    /// <summary>
    /// A meta summary attribute, which is used to combine multiple attributes into one, 
    /// and then summarise a property using another {@link SummaryGenerationAttribute}.
    /// </summary>
    public class ModifyExistingAttributeSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// A meta summary attribute, which is used to combine multiple attributes into one, 
        /// and then summarise a property using another {@link SummaryGenerationAttribute}.
        /// </summary>
        /// <param name="format">Examples: "{0}", "{0} Servers", "{0} Tags"</param>
        /// <param name="attributeType">The type of the attribute to be used to generate the summary</param>
        /// <param name="constructorArguments">Arguments to pass to the attributeType</param>
        public ModifyExistingAttributeSummaryAttribute(string format, Type attributeType, params object[] constructorArguments)
        {
            // An empty format is rejected as well as a null one, though both raise
            // ArgumentNullException.
            if (String.IsNullOrEmpty(format))
            {
                throw new ArgumentNullException("format");
            }
            if (attributeType == null)
            {
                throw new ArgumentNullException("attributeType");
            }
            // Only "{1}" is checked; a format such as "{2} Tags" passes here and would make
            // String.Format throw later, which GetSummary turns into an empty string.
            if (format.Contains("{1}"))
            {
                throw new ArgumentException(@"Parameter 'format' cannot contain more than one placeholder.", "format");
            }
            // IsSubclassOf is false for SummaryGenerationAttribute itself, so only derived types
            // are accepted; the constructor arguments are not checked until GetSummary creates the
            // instance.
            if (!attributeType.IsSubclassOf(typeof(SummaryGenerationAttribute)))
            {
                throw new ArgumentException(String.Format(@"Parameter 'attributeType' must derive from {0}.", typeof(SummaryGenerationAttribute).FullName), "attributeType");
            }

            Format = format;
            AttributeType = attributeType;
            ConstructorArguments = constructorArguments;
        }

        /// <summary>
        /// The format of this attribute, i.e. { 0 } Tags
        /// </summary>
        public virtual String Format { get; protected set; }

        /// <summary>
        /// The SummaryGenerationAttribute type, which this attribute combines into one attribute.
        /// </summary>
        public Type AttributeType { get; protected set; }

        /// <summary>
        /// Arguments for the AttributeType.
        /// </summary>
        public virtual Object[] ConstructorArguments { get; protected set; }

        /// <summary>
        /// Build an instance of {@link AttributeType} and use it to generate a summary.
        /// </summary>
        /// <param name="context">The current activity summary context</param>
        /// <returns>The formatted summary, or an empty string if none could be generated</returns>
        public override String GetSummary(ActivitySummaryContext context)
        {
            // Any failure to construct the inner attribute, such as no constructor matching
            // ConstructorArguments, or a failure while it summarises, gives an empty string, not
            // an exception.
            try
            {
                // Build an instance of the attribute type passed in the constructor
                SummaryGenerationAttribute summaryAttribute = (SummaryGenerationAttribute)Activator.CreateInstance(AttributeType, this.ConstructorArguments);
                string summary = summaryAttribute.GetSummary(context);

                // An empty inner summary gives an empty result rather than a bare label such as "
                // Servers".
                if (!String.IsNullOrEmpty(summary))
                {
                    // With a placeholder, e.g. "{0} Servers" and "3" gives "3 Servers"; without
                    // one the format is a label, e.g. "Servers" gives "Servers: 3".
                    if (Format.Contains("{0}"))
                    {
                        return String.Format(Format, summary);
                    }
                    else
                    {
                        return String.Format("{0}: {1}", Format, summary);
                    }
                }
            }
            catch (Exception)
            {
                // We couldnt generate a summary, so just return nothing.
                return String.Empty;
            }

            return String.Empty;
        }
    }
    #endregion
    #region SummaryGenerationUtil
    /// <summary>
    /// Utilities to help generate a summary for an activity
    /// </summary>
    public static class SummaryGenerationUtil
    {
        /// <summary>
        /// Caches type lookups, for faster performance on the first load.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, PropertyInfo>> properties = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        /// <summary>
        /// Returns a {@link PropertyInfo} instance for the given property name.
        /// </summary>
        /// <param name="type">The type which the property lives on</param>
        /// <param name="propertyName">The property name to get property info for</param>
        /// <returns>If the property cannot be found, or some exception occurs, return null.</returns>
        public static PropertyInfo GetPropertyInfo(Type type, string propertyName)
        {
            try
            {
                // The cache dictionaries are not locked, so concurrent callers on different
                // threads could corrupt them.
                if (!properties.ContainsKey(type))
                {
                    properties[type] = new Dictionary<string, PropertyInfo>();
                }

                if (!properties[type].ContainsKey(propertyName))
                {
                    // A null result from GetProperty is cached too, so a missing property is
                    // looked up only once per type and name.
                    properties[type][propertyName] = type.GetProperty(propertyName);
                }

                return properties[type][propertyName];
            }
            catch
            {
                // Exceptions such as a null type or name, or AmbiguousMatchException for
                // overloaded indexers, are reported as "not found" rather than thrown.
                return null;
            }
        }

        /// <summary>
        /// Generate a summary for a property on an activity.
        /// </summary>
        /// <param name="activity">The activity which the property lives on</param>
        /// <param name="propertyName">The name of the property</param>
        /// <returns>The summary generated by the {@link SummaryGenerationAttribute}, organized per the default options.</returns>
        public static string GetSummary(IActivityProxyEx activity, string propertyName)
        {
            // The lookup uses the runtime type of the proxy, so properties declared only on a
            // derived class are found.
            PropertyInfo info = GetPropertyInfo(activity.GetType(), propertyName);
            if (info == null)
            {
                throw new MissingMemberException(String.Format("Could not find the property '{0}' on {1}", 
                                                               propertyName,
                                                               AttributeHelper.GetDisplayName(activity.GetType(), activity.GetType().FullName)));
            }
            return GetSummary(activity, info);
        }

        /// <summary>
        /// Generate a summary for a sub property of a property on an activity, where the property may also be an
        /// enumerated collection whose items hold the sub property.
        /// </summary>
        /// <param name="activity">The particular instance of the {@link IActivityProxy}, which we are generating a summary for.</param>
        /// <param name="propertyName">The name of the propert</param>
        /// <param name="propertyValue">The value that holds the sub property.</param>
        /// <param name="subPropertyName">The name of the sub property to generate a summary for.</param>
        /// <returns></returns>
        public static string GetSummary(IActivityProxyEx activity, string propertyName, object propertyValue, string subPropertyName)
        {
            PropertyInfo info = GetPropertyInfo(activity.GetType(), propertyName);
            if (info == null)
            {
                throw new MissingMemberException(String.Format("Could not find the property '{0}' on {1}",
                                                               propertyName,
                                                               activity.DisplayName));
            }

            // The sub property is first sought on the declared property type itself; only if that
            // fails is the element type of a collection tried.
            PropertyInfo subInfo = GetPropertyInfo(info.PropertyType, subPropertyName);
            if (subInfo == null)
            {
                Type propType = info.PropertyType;
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(propType))
                {
                    // The first IEnumerable<T> interface found supplies the element type; for a
                    // type implementing several, which one comes first is not guaranteed.
                    foreach (Type interfaceType in propType.GetInterfaces())
                    {
                        if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                        {
                            Type enumType = interfaceType.GetGenericArguments()[0];
                            subInfo = GetPropertyInfo(enumType, subPropertyName);
                            break;
                        }
                    }
                }
            }
            if (subInfo == null)
            {
                throw new MissingMemberException(String.Format("Could not find the property '{0}' on {1}.{2}",
                                                               subPropertyName,
                                                               activity.DisplayName,
                                                               propertyName));
            }

            // A null value yields an empty summary for an instance property; for a static getter,
            // GetValue on the sub property can still run without an instance.
            if (propertyValue == null)
            {
                MethodInfo getter = info.GetGetMethod();
                if (!getter.IsStatic)
                {
                    return String.Empty;
                }
            }

            return GetSummary(activity, info, propertyValue, subInfo);
        }

        /// <summary>
        /// Generate a summary for a primitive property ({@link string}, {@link Number}, {link DateTime}), an enumerated collection of primitive properties, or a 
        /// property that is decorated with a {@link SummaryGenerationAttribute}.
        /// </summary>
        /// <param name="activity">The particular instance of the {@link IActivityProxy}, which we are generating a summary for.</param>
        /// <param name="property">The parameter to generate a summary for</param>
        /// <returns>A summary for this paramter</returns>
        public static string GetSummary(IActivityProxyEx activity, PropertyInfo property)
        {
            object value = activity.GetProperty(property.Name);

            // An attribute on the property takes precedence over one on the property's type.
            SummaryGenerationAttribute summaryAttr = AttributeHelper.GetAttribute<SummaryGenerationAttribute>(property);
            if (summaryAttr == null)
            {
            // If not, look for a summary attrbute on the Type
                summaryAttr = AttributeHelper.GetAttribute<SummaryGenerationAttribute>(property.PropertyType);
            }

            if (summaryAttr != null)
            {
                ActivitySummaryContext context = new ActivitySummaryContext(activity, property.Name, value, null);
                return summaryAttr.GetSummary(context);
            }
            else if (value == null)
            {
                return String.Empty;
            }
           
            // Without any summary attribute, the summary is the value's ToString, so for a
            // collection it is usually the type name, not its items.
            return value.ToString();            
        }

        /// <summary>
        /// Generate a summary for a primitive property ({@link string}, {@link Number}, {link DateTime}), an enumerated collection of primitive properties, or a 
        /// property that is decorated with a {@link SummaryGenerationAttribute}.
        /// </summary>
        /// <param name="activity">The particular instance of the {@link IActivityProxy}, which we are generating a summary for.</param>
        /// <param name="property">The parameter to generate a summary for</param>
        /// <param name="propertyValue">The value of the property (if it has an instance).</param>
        /// <param name="subProperty">The sub property to generate a summary for</param>
        /// <returns>A summary for this paramter</returns>
        public static string GetSummary(IActivityProxyEx activity, PropertyInfo property, object propertyValue, PropertyInfo subProperty)
        {
            // Get the value of the property
            object value = subProperty.GetValue(propertyValue, null);

            // We are dealing with something other than a collection of primitives, so check for generation attributes.
            SummaryGenerationAttribute summaryAttr = AttributeHelper.GetAttribute<SummaryGenerationAttribute>(subProperty);
            // As for top-level properties, an attribute on the sub property wins over one on its
            // type.
            if (summaryAttr == null)
            {
            // If not, look for a summary attrbute on the Type
                summaryAttr = AttributeHelper.GetAttribute<SummaryGenerationAttribute>(subProperty.PropertyType);
            }

            if (summaryAttr != null)
            {
                // Construct a context to place the activity into, and allow write-over.
                ActivitySummaryContext context = new ActivitySummaryContext(activity, subProperty.Name, value, null);
                return summaryAttr.GetSummary(context);
            }
            else if (value == null)
            {
                return String.Empty;
            }

            return value.ToString();
        }
    }
    #endregion
}
