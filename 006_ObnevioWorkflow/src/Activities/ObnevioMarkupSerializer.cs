using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Serializer for workflow markup; one instance per generic list of Obnevio types handles the
    /// list by its items, while the default instance defers to the WF serializer.
    /// </summary>
    public class ObnevioMarkupSerializer : WorkflowMarkupSerializer
    {
        public ObnevioMarkupSerializer()
        {
            this.FixingCollections = false;
        }

        /// <summary>
        /// Used only by Provider, which passes true so that every override below switches to
        /// list-item handling.
        /// </summary>
        private ObnevioMarkupSerializer(bool fixingCollections)
        {
            this.FixingCollections = fixingCollections;
        }

        /// <summary>
        /// We are hitting a bug in the 4.0 serializer that attempts to serialize the state of the target property rather than the property itself when the property is a read-only collection.
        /// In order to workaround this, we provide a custom serializer for such lists.
        /// </summary>
        public class Provider : IDesignerSerializationProvider
        {
            private static Provider defaultInstance = new Provider();

            public static Provider Default
            {
                get { return Provider.defaultInstance; }
            }

            /// <summary>
            /// Returns a list serializer only for a generic IList whose type arguments, or those of
            /// the property being serialized, lie in a namespace starting with "Obnevio"; null
            /// lets the manager pick its usual serializer.
            /// </summary>
            public object GetSerializer(
                IDesignerSerializationManager manager, 
                object currentSerializer, 
                Type objectType,
                Type serializerType)
            {
                // It appears that the WF serializer is not bothering to give special treatment to IList<T> when the T is other than Activity, string or primitive.
                // This bug causes the serializer attempt to serialize Obnevio business data leading to crashes and problems at runtime.
                if ((typeof(IList).IsAssignableFrom(objectType) &&
                    objectType.IsGenericType))
                {
                    Type[] types = objectType.GetGenericArguments();

                    // The declared property type is preferred over the runtime object type, so the
                    // check follows what the definition declares.
                    PropertyInfo pi = manager.Context.Current as PropertyInfo;
                    if (pi != null)
                    {
                        types = pi.PropertyType.GetGenericArguments();
                    }

                    // A type with no namespace makes Namespace null, and StartsWith would then
                    // throw.
                    foreach (Type type in types)
                    {
                        // If the type namespace starts with Obnevio, then we want to serialize the list items by members rather
                        // than by the value of the properties of the list.
                        if (type.Namespace != null && type.Namespace.StartsWith("Obnevio"))
                        {
                            // A new instance per request, because FixingCollections is fixed at
                            // construction.
                            ObnevioMarkupSerializer serializer = new ObnevioMarkupSerializer(true);

                            return serializer;
                        }
                    }
                }

                return null;
            }
        }

        private bool FixingCollections { get; set; }
        
        /// <summary>
        /// Pass-through override kept as a single point to change string handling.
        /// </summary>
        protected override bool CanSerializeToString(WorkflowMarkupSerializationManager serializationManager, object value)
        {
            bool result = base.CanSerializeToString(serializationManager, value);

            return result;
        }

        /// <summary>
        /// This method clears the children of a given object.  The object can be an IList.
        /// </summary>
        /// <param name="serializationManager">The serialization manager.</param>
        /// <param name="obj">The object.</param>
        protected override void ClearChildren(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            // When the special Obnevio processing is on (FixingCollections), we clear the list.
            if (FixingCollections)
            {
                // Only IList targets are cleared; any other object is left as it is, with no
                // fallback to the base clear.
                IList list = obj as IList;
                if (list != null)
                {
                    list.Clear();
                    return;
                }

                return;
            }

            // For normal processing, the WF serializer code gets invoked.
            base.ClearChildren(serializationManager, obj);
        }

        protected override void AddChild(WorkflowMarkupSerializationManager serializationManager, object parentObject, object childObj)
        {
            // When the special Obnevio processing is on (FixingCollections), we Add() to the list.
            if (FixingCollections)
            {
                // Lists take the child directly; other collections must expose a public instance
                // Add that accepts the child, or InvokeMember throws MissingMethodException.
                IList parentList = parentObject as IList;
                if (parentList != null)
                {
                    parentList.Add(childObj);
                    return;
                }
                else
                {
                    parentObject.GetType().InvokeMember("Add",
                        System.Reflection.BindingFlags.InvokeMethod |
                        System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.Instance,
                        null,
                        parentObject,
                        new object[] { childObj }, CultureInfo.InvariantCulture);

                    return;
                }
            }
            else
            {
                // For normal processing, the WF serializer code gets invoked.
                base.AddChild(serializationManager, parentObject, childObj);
            }

        }

        /// <summary>
        /// This method gets the children of a given object.  The object can be an IList.
        /// </summary>
        /// <param name="serializationManager">The serialization manager.</param>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        protected override IList GetChildren(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            // When the special Obnevio processing is on (FixingCollections), we enumerate the collection we are given.
            if (FixingCollections)
            {
                // Copies the items so the caller gets an independent list; a non-enumerable object
                // yields an empty list, so nothing is written as children.
                IEnumerable source = obj as IEnumerable;

                ArrayList list = new ArrayList();

                if (source != null)
                {
                    // We have a collection, so we serialize the collection items.
                    foreach (object activity in source)
                    {
                        list.Add(activity);
                    }
                }

                return list;
            }

            // For normal processing, the WF serializer code gets invoked.
            IList children = base.GetChildren(serializationManager, obj);

            return children;
        }

        /// <summary>
        /// Fires after deserialization. 
        /// </summary>
        /// <param name="serializationManager">The serialization manager.</param>
        /// <param name="obj">The object.</param>
        protected override void OnAfterDeserialize(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            base.OnAfterDeserialize(serializationManager, obj);
        }

        /// <summary>
        /// Fires before serialization.
        /// </summary>
        /// <param name="serializationManager">The serialization manager.</param>
        /// <param name="obj">The object.</param>
        protected override void OnBeforeSerialize(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            base.OnBeforeSerialize(serializationManager, obj);
        }

        /// <summary>
        /// This method checks if a given value should be serialized.
        /// </summary>
        /// <param name="serializationManager">The serialization manager.</param>
        /// <param name="value"></param>
        protected override bool ShouldSerializeValue(WorkflowMarkupSerializationManager serializationManager, object value)
        {
            // When the special Obnevio processing is on (FixingCollections), we check whether the collection is empty.
            if (this.FixingCollections)
            {
                // An empty or null collection is skipped, so an empty list and a missing list both
                // read back as absent.
                if (value != null)
                {
                    IEnumerable enumerable = value as IEnumerable;
                    if (enumerable != null)
                    {
                        // Returns on the first item, so only whether the collection has any item
                        // is checked, never the count.
                        foreach (object item in enumerable)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            // For normal processing, the WF serializer code gets invoked.
            bool result = base.ShouldSerializeValue(serializationManager, value);

            return result;
        }

        protected override string SerializeToString(WorkflowMarkupSerializationManager serializationManager, object value)
        {
            string result = base.SerializeToString(serializationManager, value);
            return result;
        }


        protected override void OnBeforeDeserialize(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            // Registers the provider before the base deserializes, so nested generic Obnevio
            // lists inside this object get the list serializer.
            serializationManager.AddSerializationProvider(Provider.Default);

            base.OnBeforeDeserialize(serializationManager, obj);
        }

        protected override void OnAfterSerialize(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            base.OnAfterSerialize(serializationManager, obj);
        }

        protected override PropertyInfo[] GetProperties(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            // When the special Obnevio processing is on (FixingCollections), we pretend that there are no properties on the list.
            if (this.FixingCollections)
            {
                // No properties are written for a list, so only its items appear in the markup.
                return new PropertyInfo[] { };
            }

            PropertyInfo[] properties = base.GetProperties(serializationManager, obj);

            return properties;
        }

        protected override EventInfo[] GetEvents(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            EventInfo[] events = base.GetEvents(serializationManager, obj);
            return events;
        }

        protected override object CreateInstance(WorkflowMarkupSerializationManager serializationManager, Type type)
        {
            // When the special Obnevio processing is on (FixingCollections), we fix up the type when creating an IList instance.
            if (this.FixingCollections)
            {
                // The markup may name only an open generic type; the property's closed type is
                // used instead so the created list has the right element type.
                PropertyInfo currentMember = serializationManager.Context.Current as PropertyInfo;

                if (currentMember != null &&
                    typeof(IList).IsAssignableFrom(type) &&
                    type.IsGenericTypeDefinition)
                {
                    type = currentMember.PropertyType;
                }
            }

            object instance = base.CreateInstance(serializationManager, type);

            return instance;
        }

        protected override object DeserializeFromString(WorkflowMarkupSerializationManager serializationManager, Type propertyType, string value)
        {
            object o = base.DeserializeFromString(serializationManager, propertyType, value);
            return o;
        }
    }
}
