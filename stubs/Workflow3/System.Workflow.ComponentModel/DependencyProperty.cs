// Stands in for WF3's DependencyProperty, PropertyMetadata and DependencyPropertyOptions
// (System.Workflow.ComponentModel.dll, empty on Mono): the registry of dependency and attached properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace System.Workflow.ComponentModel
{
    [Flags]
    public enum DependencyPropertyOptions : byte
    {
        Default = 1,
        ReadOnly = 2,
        Optional = 4,
        Metadata = 8,
        NonSerialized = 16,
        DelegateProperty = 32
    }

    public class PropertyMetadata
    {
        private readonly Attribute[] attributes;

        public PropertyMetadata() : this(DependencyPropertyOptions.Default) { }

        public PropertyMetadata(DependencyPropertyOptions options, params Attribute[] attributes)
        {
            Options = options;
            this.attributes = attributes ?? new Attribute[0];
        }

        public PropertyMetadata(params Attribute[] attributes) : this(DependencyPropertyOptions.Default, attributes) { }

        public object DefaultValue { get; set; }

        public DependencyPropertyOptions Options { get; set; }

        public Attribute[] GetAttributes()
        {
            return (Attribute[])attributes.Clone();
        }
    }

    /// <summary>
    /// A property registered by name on an owner type; values live in each <see cref="DependencyObject"/>.
    /// </summary>
    [Serializable]
    public sealed class DependencyProperty
    {
        private static readonly Dictionary<Type, List<DependencyProperty>> registry = new Dictionary<Type, List<DependencyProperty>>();

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            DefaultMetadata = metadata;
        }

        public string Name { get; private set; }

        public Type PropertyType { get; private set; }

        public Type OwnerType { get; private set; }

        public PropertyMetadata DefaultMetadata { get; private set; }

        /// <summary>True for properties that hold event handlers.</summary>
        public bool IsEvent { get { return typeof(Delegate).IsAssignableFrom(PropertyType); } }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return Add(name, propertyType, ownerType, null);
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Add(name, propertyType, ownerType, defaultMetadata);
        }

        /// <summary>
        /// Registers a property that any <see cref="DependencyObject"/> can hold, not only the owner type.
        /// </summary>
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType)
        {
            return Add(name, propertyType, ownerType, null);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Add(name, propertyType, ownerType, defaultMetadata);
        }

        /// <summary>
        /// Looks the name up on the owner type and its base types; null when none registers it.
        /// </summary>
        public static DependencyProperty FromName(string propertyName, Type ownerType)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (ownerType == null) throw new ArgumentNullException("ownerType");
            return FromType(ownerType).FirstOrDefault(p => p.Name == propertyName);
        }

        /// <summary>
        /// The properties registered on the owner type and its base types, the owner's first.
        /// </summary>
        public static IList<DependencyProperty> FromType(Type ownerType)
        {
            if (ownerType == null) throw new ArgumentNullException("ownerType");
            var result = new List<DependencyProperty>();
            for (Type type = ownerType; type != null; type = type.BaseType)
            {
                // the static fields that register the properties run with the class constructor
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                lock (registry)
                {
                    List<DependencyProperty> list;
                    if (registry.TryGetValue(type, out list)) result.AddRange(list);
                }
            }
            return result.AsReadOnly();
        }

        public override string ToString()
        {
            return Name;
        }

        private static DependencyProperty Add(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            if (propertyType == null) throw new ArgumentNullException("propertyType");
            if (ownerType == null) throw new ArgumentNullException("ownerType");

            metadata = metadata ?? new PropertyMetadata();
            if (metadata.DefaultValue == null && propertyType.IsValueType)
            {
                metadata.DefaultValue = Activator.CreateInstance(propertyType);
            }

            var property = new DependencyProperty(name, propertyType, ownerType, metadata);
            lock (registry)
            {
                List<DependencyProperty> list;
                if (!registry.TryGetValue(ownerType, out list))
                {
                    registry[ownerType] = list = new List<DependencyProperty>();
                }
                if (list.Any(p => p.Name == name))
                {
                    throw new InvalidOperationException(string.Format("The dependency property '{0}' is already registered on type '{1}'.", name, ownerType.FullName));
                }
                list.Add(property);
            }
            return property;
        }
    }
}
