// Stands in for WF3's WorkflowMarkupSerializer and WorkflowMarkupSerializationManager
// (System.Workflow.ComponentModel.Serialization, empty on Mono): writes an object graph as workflow
// markup (one element per object, simple values as attributes, other values and collection items as
// property elements, children as nested elements) and reads it back, with the same overridable steps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace System.Workflow.ComponentModel.Serialization
{
    public class WorkflowMarkupSerializationManager : IDesignerSerializationManager
    {
        private readonly IDesignerSerializationManager manager;
        private readonly ContextStack context = new ContextStack();
        private readonly List<IDesignerSerializationProvider> providers = new List<IDesignerSerializationProvider>();
        private readonly Dictionary<string, string> prefixes = new Dictionary<string, string>();

        public WorkflowMarkupSerializationManager(IDesignerSerializationManager manager)
        {
            this.manager = manager;
        }

        public ContextStack Context { get { return context; } }

        public void AddSerializationProvider(IDesignerSerializationProvider provider)
        {
            if (provider == null) throw new ArgumentNullException("provider");
            if (!providers.Contains(provider)) providers.Add(provider);
        }

        /// <summary>
        /// The serializer named by the type's DesignerSerializer attribute, as the providers replace it.
        /// </summary>
        public object GetSerializer(Type objectType, Type serializerType)
        {
            if (serializerType == null) throw new ArgumentNullException("serializerType");
            object serializer = null;
            if (objectType != null)
            {
                foreach (DesignerSerializerAttribute attribute in objectType.GetCustomAttributes(typeof(DesignerSerializerAttribute), true))
                {
                    Type baseType = GetType(attribute.SerializerBaseTypeName);
                    if (baseType == serializerType)
                    {
                        serializer = Activator.CreateInstance(GetType(attribute.SerializerTypeName), true);
                        break;
                    }
                }
            }
            foreach (IDesignerSerializationProvider provider in providers.ToArray())
            {
                serializer = provider.GetSerializer(this, serializer, objectType, serializerType) ?? serializer;
            }
            if (serializer == null && manager != null)
            {
                serializer = manager.GetSerializer(objectType, serializerType);
            }
            return serializerType.IsInstanceOfType(serializer) ? serializer : null;
        }

        public virtual Type GetType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return null;
            Type type = Type.GetType(typeName);
            if (type == null)
            {
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
            }
            return type;
        }

        /// <summary>
        /// Resolves an element name written by <see cref="GetXmlQualifiedName"/>.
        /// </summary>
        public virtual Type GetType(XmlQualifiedName xmlQualifiedName)
        {
            if (xmlQualifiedName == null) throw new ArgumentNullException("xmlQualifiedName");
            string ns = xmlQualifiedName.Namespace;
            string assembly = null;
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                ns = ns.Substring("clr-namespace:".Length);
                int split = ns.IndexOf(";Assembly=", StringComparison.Ordinal);
                if (split >= 0)
                {
                    assembly = ns.Substring(split + ";Assembly=".Length);
                    ns = ns.Substring(0, split);
                }
            }
            string name = XmlConvert.DecodeName(xmlQualifiedName.Name);
            string fullName = string.IsNullOrEmpty(ns) ? name : ns + "." + name;
            return (assembly != null ? Type.GetType(fullName + ", " + assembly) : null) ?? GetType(fullName);
        }

        /// <summary>
        /// The element name of a type: its name (generic definition for generic types) in the
        /// namespace "clr-namespace:Namespace;Assembly=AssemblyName".
        /// </summary>
        public virtual XmlQualifiedName GetXmlQualifiedName(Type type, out string prefix)
        {
            if (type == null) throw new ArgumentNullException("type");
            Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            // Every type gets a clr-namespace name here, the System.Workflow activities included.
            // WF3 writes its own activities in the workflow XAML namespace, and
            // GetType(XmlQualifiedName) above resolves no such element.
            string ns = "clr-namespace:" + definition.Namespace + ";Assembly=" + definition.Assembly.FullName;
            if (!prefixes.TryGetValue(ns, out prefix))
            {
                prefixes[ns] = prefix = "ns" + prefixes.Count;
            }
            string name = definition.FullName;
            if (!string.IsNullOrEmpty(definition.Namespace)) name = name.Substring(definition.Namespace.Length + 1);
            return new XmlQualifiedName(XmlConvert.EncodeLocalName(name), ns);
        }

        void IDesignerSerializationManager.ReportError(object errorInformation)
        {
            if (manager != null) manager.ReportError(errorInformation);
        }

        void IDesignerSerializationManager.AddSerializationProvider(IDesignerSerializationProvider provider)
        {
            AddSerializationProvider(provider);
        }

        void IDesignerSerializationManager.RemoveSerializationProvider(IDesignerSerializationProvider provider)
        {
            providers.Remove(provider);
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ContextStack)) return context;
            return manager != null ? manager.GetService(serviceType) : null;
        }

        PropertyDescriptorCollection IDesignerSerializationManager.Properties
        {
            get { return manager != null ? manager.Properties : new PropertyDescriptorCollection(null); }
        }

        event ResolveNameEventHandler IDesignerSerializationManager.ResolveName { add { } remove { } }

        event EventHandler IDesignerSerializationManager.SerializationComplete { add { } remove { } }

        object IDesignerSerializationManager.CreateInstance(Type type, ICollection arguments, string name, bool addToContainer)
        {
            object[] args = arguments == null ? new object[0] : arguments.Cast<object>().ToArray();
            return Activator.CreateInstance(type, args);
        }

        object IDesignerSerializationManager.GetInstance(string name)
        {
            return manager != null ? manager.GetInstance(name) : null;
        }

        string IDesignerSerializationManager.GetName(object value)
        {
            return manager != null ? manager.GetName(value) : null;
        }

        void IDesignerSerializationManager.SetName(object instance, string name)
        {
            if (manager != null) manager.SetName(instance, name);
        }
    }

    public class WorkflowMarkupSerializer
    {
        internal const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";

        public void Serialize(XmlWriter writer, object obj)
        {
            if (writer == null) throw new ArgumentNullException("writer");
            if (obj == null) throw new ArgumentNullException("obj");
            WriteObject(new WorkflowMarkupSerializationManager(null), writer, obj, this);
        }

        public object Deserialize(XmlReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            reader.MoveToContent();
            return ReadObject(new WorkflowMarkupSerializationManager(null), reader, this);
        }

        #region overridable steps

        protected virtual void OnBeforeSerialize(WorkflowMarkupSerializationManager serializationManager, object obj) { }

        protected virtual void OnAfterSerialize(WorkflowMarkupSerializationManager serializationManager, object obj) { }

        protected virtual void OnBeforeDeserialize(WorkflowMarkupSerializationManager serializationManager, object obj) { }

        protected virtual void OnAfterDeserialize(WorkflowMarkupSerializationManager serializationManager, object obj) { }

        protected internal virtual bool CanSerializeToString(WorkflowMarkupSerializationManager serializationManager, object value)
        {
            if (value == null) throw new ArgumentNullException("value");
            return IsSimple(value.GetType());
        }

        protected internal virtual string SerializeToString(WorkflowMarkupSerializationManager serializationManager, object value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (value is string) return (string)value;
            if (value is Type) return ((Type)value).AssemblyQualifiedName;
            if (value is DateTime) return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        protected internal virtual object DeserializeFromString(WorkflowMarkupSerializationManager serializationManager, Type propertyType, string value)
        {
            if (propertyType == null) throw new ArgumentNullException("propertyType");
            Type type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (type == typeof(string) || type == typeof(object)) return value;
            if (typeof(Type).IsAssignableFrom(type)) return serializationManager.GetType(value);
            if (type == typeof(DateTime)) return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }

        /// <summary>
        /// False for null and for a value equal to the DefaultValue of the property being written.
        /// </summary>
        protected internal virtual bool ShouldSerializeValue(WorkflowMarkupSerializationManager serializationManager, object value)
        {
            if (value == null) return false;
            PropertyInfo property = serializationManager.Context.Current as PropertyInfo;
            DefaultValueAttribute defaultValue = property == null ? null
                : (DefaultValueAttribute)Attribute.GetCustomAttribute(property, typeof(DefaultValueAttribute), true);
            return defaultValue == null || !Equals(defaultValue.Value, value);
        }

        /// <summary>
        /// Public readable properties that are writable or hold a list; none for collections,
        /// whose content is their children.
        /// </summary>
        protected internal virtual PropertyInfo[] GetProperties(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            if (obj is ICollection) return new PropertyInfo[0];
            return obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetIndexParameters().Length == 0 && !IsHidden(p)
                    && (p.GetSetMethod() != null || typeof(IList).IsAssignableFrom(p.PropertyType)))
                .ToArray();
        }

        /// <summary>
        /// WriteObject and ReadObject never call GetEvents, so handlers are neither written nor
        /// read. WF3 writes a handler as an attribute that holds the method name.
        /// </summary>
        protected internal virtual EventInfo[] GetEvents(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            return obj.GetType().GetEvents(BindingFlags.Public | BindingFlags.Instance);
        }

        /// <summary>
        /// A composite activity's activities, or a list's items; null for other objects.
        /// </summary>
        protected internal virtual IList GetChildren(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            if (obj is CompositeActivity) return new ArrayList(((CompositeActivity)obj).Activities);
            if (obj is IList) return new ArrayList((IList)obj);
            return null;
        }

        protected internal virtual void ClearChildren(WorkflowMarkupSerializationManager serializationManager, object obj)
        {
            if (obj is CompositeActivity) ((CompositeActivity)obj).Activities.Clear();
            else if (obj is IList) ((IList)obj).Clear();
        }

        protected internal virtual void AddChild(WorkflowMarkupSerializationManager serializationManager, object parentObject, object childObj)
        {
            if (parentObject is CompositeActivity && childObj is Activity) ((CompositeActivity)parentObject).Activities.Add((Activity)childObj);
            else if (parentObject is IList) ((IList)parentObject).Add(childObj);
            else throw new InvalidOperationException(string.Format("'{0}' cannot take the child '{1}'.", parentObject.GetType().FullName, childObj));
        }

        protected virtual object CreateInstance(WorkflowMarkupSerializationManager serializationManager, Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            return Activator.CreateInstance(type);
        }

        #endregion

        private static WorkflowMarkupSerializer SerializerFor(WorkflowMarkupSerializationManager manager, Type type)
        {
            return manager.GetSerializer(type, typeof(WorkflowMarkupSerializer)) as WorkflowMarkupSerializer ?? new WorkflowMarkupSerializer();
        }

        private static bool IsHidden(PropertyInfo property)
        {
            var visibility = (DesignerSerializationVisibilityAttribute)Attribute.GetCustomAttribute(property, typeof(DesignerSerializationVisibilityAttribute), true);
            return visibility != null && visibility.Visibility == DesignerSerializationVisibility.Hidden;
        }

        private static bool IsSimple(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(Guid)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || typeof(Type).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(ICollection).IsAssignableFrom(type)) return false;
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            return converter.GetType() != typeof(TypeConverter) && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string));
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            PropertyInfo property = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
            if (property == null)
            {
                throw new InvalidOperationException(string.Format("'{0}' has no public property '{1}'.", type.FullName, name));
            }
            return property;
        }

        private static void WriteObject(WorkflowMarkupSerializationManager manager, XmlWriter writer, object obj, WorkflowMarkupSerializer serializer)
        {
            Type type = obj.GetType();
            string prefix;
            XmlQualifiedName name = manager.GetXmlQualifiedName(type, out prefix);
            writer.WriteStartElement(prefix, name.Name, name.Namespace);
            if (type.IsGenericType)
            {
                writer.WriteAttributeString("x", "TypeArguments", XamlNamespace,
                    string.Join(";", type.GetGenericArguments().Select(t => t.AssemblyQualifiedName)));
            }
            if (serializer.CanSerializeToString(manager, obj))
            {
                writer.WriteString(serializer.SerializeToString(manager, obj));
                writer.WriteEndElement();
                return;
            }

            serializer.OnBeforeSerialize(manager, obj);
            var elements = new List<KeyValuePair<PropertyInfo, object>>();
            foreach (PropertyInfo property in serializer.GetProperties(manager, obj) ?? new PropertyInfo[0])
            {
                // Only CLR properties are read, so attached dependency properties and bindings
                // have no markup form here. WF3 writes a binding as an {ActivityBind ...} markup
                // extension.
                object value = property.GetValue(obj, null);
                if (value == null) continue;
                manager.Context.Push(property);
                try
                {
                    WorkflowMarkupSerializer valueSerializer = SerializerFor(manager, value.GetType());
                    if (!valueSerializer.ShouldSerializeValue(manager, value)) continue;
                    Type declared = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    if (property.GetSetMethod() != null && declared == value.GetType() && valueSerializer.CanSerializeToString(manager, value))
                    {
                        writer.WriteAttributeString(property.Name, valueSerializer.SerializeToString(manager, value));
                    }
                    else
                    {
                        elements.Add(new KeyValuePair<PropertyInfo, object>(property, value));
                    }
                }
                finally
                {
                    manager.Context.Pop();
                }
            }
            foreach (var element in elements)
            {
                writer.WriteStartElement(prefix, name.Name + "." + element.Key.Name, name.Namespace);
                manager.Context.Push(element.Key);
                try
                {
                    WorkflowMarkupSerializer valueSerializer = SerializerFor(manager, element.Value.GetType());
                    if (element.Key.GetSetMethod() != null)
                    {
                        WriteObject(manager, writer, element.Value, valueSerializer);
                    }
                    else
                    {
                        WriteChildren(manager, writer, valueSerializer.GetChildren(manager, element.Value));
                    }
                }
                finally
                {
                    manager.Context.Pop();
                }
                writer.WriteEndElement();
            }
            WriteChildren(manager, writer, serializer.GetChildren(manager, obj));
            serializer.OnAfterSerialize(manager, obj);
            writer.WriteEndElement();
        }

        private static void WriteChildren(WorkflowMarkupSerializationManager manager, XmlWriter writer, IList children)
        {
            if (children == null) return;
            foreach (object child in children)
            {
                if (child != null) WriteObject(manager, writer, child, SerializerFor(manager, child.GetType()));
            }
        }

        private static object ReadObject(WorkflowMarkupSerializationManager manager, XmlReader reader, WorkflowMarkupSerializer serializer)
        {
            if (reader.NodeType != XmlNodeType.Element) throw new XmlException("An element was expected, not " + reader.NodeType + ".");
            Type type = manager.GetType(new XmlQualifiedName(reader.LocalName, reader.NamespaceURI));
            if (type == null) throw new InvalidOperationException(string.Format("The type of element '{0}' cannot be resolved.", reader.Name));
            string typeArguments = reader.GetAttribute("TypeArguments", XamlNamespace);
            if (typeArguments != null)
            {
                type = type.MakeGenericType(typeArguments.Split(';').Select(n => manager.GetType(n)
                    ?? throw new InvalidOperationException(string.Format("The type '{0}' cannot be resolved.", n))).ToArray());
            }
            serializer = serializer ?? SerializerFor(manager, type);
            if (IsSimple(type))
            {
                return serializer.DeserializeFromString(manager, type, reader.ReadElementContentAsString());
            }

            object obj = serializer.CreateInstance(manager, type);
            serializer.OnBeforeDeserialize(manager, obj);
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // This skips every x attribute, x:Name and x:Class included. WF3 markup gives
                    // activity names as x:Name, so those names come back empty here. This stub
                    // writes Name as a plain attribute.
                    if (reader.NamespaceURI == XmlnsNamespace || reader.NamespaceURI == XamlNamespace) continue;
                    PropertyInfo property = FindProperty(type, reader.LocalName);
                    manager.Context.Push(property);
                    try
                    {
                        object value = SerializerFor(manager, property.PropertyType).DeserializeFromString(manager, property.PropertyType, reader.Value);
                        property.SetValue(obj, value, null);
                    }
                    finally
                    {
                        manager.Context.Pop();
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            ReadContent(reader, () =>
            {
                int dot = reader.LocalName.LastIndexOf('.');
                if (dot >= 0)
                {
                    ReadProperty(manager, reader, obj, FindProperty(type, reader.LocalName.Substring(dot + 1)));
                }
                else
                {
                    serializer.AddChild(manager, obj, ReadObject(manager, reader, null));
                }
            });
            serializer.OnAfterDeserialize(manager, obj);
            return obj;
        }

        private static void ReadProperty(WorkflowMarkupSerializationManager manager, XmlReader reader, object obj, PropertyInfo property)
        {
            manager.Context.Push(property);
            try
            {
                if (property.GetSetMethod() != null)
                {
                    object value = null;
                    ReadContent(reader, () => value = ReadObject(manager, reader, null));
                    property.SetValue(obj, value, null);
                }
                else
                {
                    object target = property.GetValue(obj, null);
                    WorkflowMarkupSerializer targetSerializer = SerializerFor(manager, target.GetType());
                    targetSerializer.ClearChildren(manager, target);
                    ReadContent(reader, () => targetSerializer.AddChild(manager, target, ReadObject(manager, reader, null)));
                }
            }
            finally
            {
                manager.Context.Pop();
            }
        }

        /// <summary>
        /// Calls readElement on each child element of the current element (which it must consume),
        /// and moves past the end of the current element.
        /// </summary>
        private static void ReadContent(XmlReader reader, Action readElement)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.Read();
            while (!reader.EOF && reader.MoveToContent() != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element) readElement();
                else reader.Skip();
            }
            reader.ReadEndElement();
        }
    }
}
