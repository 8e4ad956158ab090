namespace Obnevio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Reads attributes from types, members, property descriptors, enum values and objects
    /// (an object is looked up through its type).
    /// </summary>
    public static class AttributeHelper
    {
        /// <summary>
        /// Looks up the first T on the target, including attributes inherited from base types, and
        /// gives null when there is none.
        /// </summary>
        public static T GetAttribute<T>(object target)
            where T : Attribute
        {
            return GetAttribute<T>(target, true, null);
        }

        /// <summary>
        /// When several T are found, the first in the order reflection returns them is used.
        /// defaultValue is returned only when none is found.
        /// </summary>
        public static T GetAttribute<T>(object target, bool inherit, T defaultValue)
            where T : Attribute
        {
            T[] attributes = GetAttributes<T>(target, inherit);
            return attributes.Length > 0 ? attributes[0] : defaultValue;
        }

        /// <summary>
        /// The first attribute of type T on the member, or null.
        /// </summary>
        public static T GetAttribute<T>(this MemberInfo member, bool inherit)
            where T : Attribute
        {
            // This resolves to the object overload, so a member gets the same handling as any
            // other target.
            return GetAttribute<T>(member, inherit, null);
        }

        /// <summary>
        /// The attribute on the named property of the type, or null.
        /// </summary>
        public static T GetAttribute<T>(Type type, string propertyName)
            where T : Attribute
        {
            // GetProperty gives null when no public property has this name, and then so does this
            // method. It throws when the name matches more than one property.
            PropertyInfo property = type.GetProperty(propertyName);
            return property != null ? GetAttribute<T>(property) : null;
        }

        public static T[] GetAttributes<T>(object target)
            where T : Attribute
        {
            return GetAttributes<T>(target, true);
        }

        public static T[] GetAttributes<T>(object target, bool inherit)
            where T : Attribute
        {
            // A null target gives an empty array, so callers can test Length without a null check.
            if (target == null)
            {
                return new T[0];
            }
            // Enum values are checked before the MemberInfo fallback. Otherwise the attributes of
            // the enum's type would be read instead of those on the value's field.
            if (target is Enum)
            {
                return GetEnumValueAttributes<T>((Enum)target);
            }
            // A descriptor carries its own attribute collection, so inherit has no effect on this
            // path.
            PropertyDescriptor descriptor = target as PropertyDescriptor;
            if (descriptor != null)
            {
                return descriptor.Attributes.OfType<T>().ToArray();
            }
            // Any other object is read through its runtime type. A Type is itself a MemberInfo, so
            // passing a Type reads that type's attributes.
            MemberInfo member = target as MemberInfo ?? target.GetType();
            return member.GetCustomAttributes(typeof(T), inherit).Cast<T>().ToArray();
        }

        /// <summary>
        /// The attributes on the field that declares the enum value.
        /// </summary>
        public static T[] GetEnumValueAttributes<T>(Enum value)
            where T : Attribute
        {
            // ToString gives the value's name. A combination of flags or an undefined value has no
            // field of that name and gives an empty array. When two names share a value, only the
            // one ToString picks is read.
            FieldInfo field = value != null ? value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static) : null;
            return field != null ? field.GetCustomAttributes(typeof(T), false).Cast<T>().ToArray() : new T[0];
        }

        public static T GetEnumValueAttribute<T>(Enum value)
            where T : Attribute
        {
            T[] attributes = GetEnumValueAttributes<T>(value);
            return attributes.Length > 0 ? attributes[0] : null;
        }

        /// <summary>
        /// The designers declared on the target whose base designer type is the given one.
        /// </summary>
        public static DesignerAttribute[] GetDesigners(object target, Type designerBaseType)
        {
            // Designers are matched by comparing the name resolved from DesignerBaseTypeName with
            // designerBaseType.FullName.
            return GetAttributes<DesignerAttribute>(target)
                .Where(d => TypeGetter.GetTypeName(d.DesignerBaseTypeName, false) == designerBaseType.FullName)
                .ToArray();
        }

        #region Display names and descriptions

        public static string GetDisplayName(object target)
        {
            // The fallback is the member or descriptor name, otherwise the runtime type's name.
            return GetDisplayName(target, DefaultName(target));
        }

        /// <summary>
        /// The DisplayName of the target, or defaultName when it has none.
        /// </summary>
        public static string GetDisplayName(object target, string defaultName)
        {
            // Enum values never fall back to defaultName; without an attribute they give their own
            // name.
            if (target is Enum)
            {
                return GetEnumDisplayName((Enum)target);
            }
            DisplayNameAttribute attribute = GetAttribute<DisplayNameAttribute>(target);
            // An empty DisplayName counts as none here.
            return attribute != null && !string.IsNullOrEmpty(attribute.DisplayName) ? attribute.DisplayName : defaultName;
        }

        public static string GetDisplayName(Type enumType, Enum value)
        {
            return GetEnumDisplayName(value);
        }

        public static string GetDisplayName<T>(object value)
        {
            return GetDisplayName(value);
        }

        /// <summary>
        /// The DisplayName of the enum value; a combination of flags gives the names of its flags
        /// joined by ", "; a value without one gives its name.
        /// </summary>
        public static string GetEnumDisplayName(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // On an enum field, the attribute's DisplayName is returned even when it is empty.
            DisplayNameAttribute attribute = GetEnumValueAttribute<DisplayNameAttribute>(value);
            if (attribute != null)
            {
                return attribute.DisplayName;
            }
            Type type = value.GetType();
            // Only undefined values of a [Flags] enum are split. A defined combination keeps its
            // own name. With Read = 1 and Write = 2, the value 3 gives "Read, Write".
            if (!Enum.IsDefined(type, value) && type.IsDefined(typeof(FlagsAttribute), false))
            {
                List<string> names = new List<string>();
                foreach (Enum flag in Enum.GetValues(type))
                {
                    // Zero-valued members are skipped because HasFlag(0) is always true. A defined
                    // member that is itself a combination is listed alongside its parts.
                    if (Convert.ToUInt64(flag) != 0 && value.HasFlag(flag))
                    {
                        names.Add(GetEnumDisplayName(flag));
                    }
                }
                // Bits that no member covers are dropped when some flag matched. When none
                // matched, ToString gives the number.
                if (names.Count > 0)
                {
                    return string.Join(", ", names);
                }
            }
            return value.ToString();
        }

        public static string GetDescription(object target)
        {
            return GetDescription(target, string.Empty);
        }

        public static string GetDescription(object target, string defaultDescription)
        {
            DescriptionAttribute attribute = GetAttribute<DescriptionAttribute>(target);
            // An empty Description is returned as it is and does not fall back to the default.
            return attribute != null ? attribute.Description : defaultDescription;
        }

        public static string GetDescription(Type enumType, Enum value)
        {
            return GetDescription(value);
        }

        public static string GetDescription<T>(object value)
        {
            return GetDescription(value);
        }

        private static string DefaultName(object target)
        {
            MemberInfo member = target as MemberInfo;
            if (member != null)
            {
                return member.Name;
            }
            PropertyDescriptor descriptor = target as PropertyDescriptor;
            if (descriptor != null)
            {
                return descriptor.Name;
            }
            // A null target gives an empty name.
            return target != null ? target.GetType().Name : string.Empty;
        }

        #endregion
    }
}
