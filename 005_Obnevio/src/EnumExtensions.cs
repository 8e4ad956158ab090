namespace Obnevio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Helpers on enum types for the enum controls.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The value the enum type's DefaultValueAttribute names, else its zero value.
        /// </summary>
        public static Enum GetEnumDefaultValue(this Type enumType)
        {
            object[] attributes = enumType.GetCustomAttributes(typeof(DefaultValueAttribute), true);
            if (attributes.Length > 0 && ((DefaultValueAttribute)attributes[0]).Value != null)
            {
                return (Enum)Enum.ToObject(enumType, ((DefaultValueAttribute)attributes[0]).Value);
            }
            return (Enum)Enum.ToObject(enumType, 0);
        }

        /// <summary>
        /// The single-bit constants of the enum that the value holds: A | B gives A and B.
        /// </summary>
        public static Enum[] GetFlags(this Enum value)
        {
            ulong bits = Convert.ToUInt64(value);
            List<Enum> flags = new List<Enum>();
            foreach (Enum flag in Enum.GetValues(value.GetType()))
            {
                ulong flagBits = Convert.ToUInt64(flag);
                if (flagBits != 0 && (flagBits & (flagBits - 1)) == 0 && (bits & flagBits) == flagBits && !flags.Contains(flag))
                {
                    flags.Add(flag);
                }
            }
            return flags.ToArray();
        }
    }
}
