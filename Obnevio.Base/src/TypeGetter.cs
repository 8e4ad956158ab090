namespace Obnevio
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Finds types by name. Names stored in workflows and attributes are assembly-qualified with
    /// the version and public key of the build that wrote them; when the exact assembly cannot be
    /// loaded the type is looked up by its assembly's simple name, then among loaded assemblies.
    /// </summary>
    public static class TypeGetter
    {
        /// <summary>
        /// Returns the type, or null when it cannot be found.
        /// </summary>
        public static Type GetType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            Type type = Type.GetType(typeName, false);
            if (type != null)
            {
                return type;
            }

            string assemblyName = GetAssemblyName(typeName);
            if (!string.IsNullOrEmpty(assemblyName))
            {
                try
                {
                    Assembly assembly = Assembly.Load(assemblyName);
                    type = assembly.GetType(GetTypeName(typeName, false), false);
                    if (type != null)
                    {
                        return type;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.DiagnosticException(ex);
                }
            }
            return FindType(GetTypeName(typeName, false));
        }

        /// <summary>
        /// Looks for the type (full name, or assembly-qualified name) in every assembly loaded
        /// in the application domain.
        /// </summary>
        public static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            if (typeName.IndexOf(',') >= 0)
            {
                return GetType(typeName);
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// The type part of an assembly-qualified name: its full name, or with shortName only
        /// the name after the last dot.
        /// </summary>
        public static string GetTypeName(string assemblyQualifiedName, bool shortName)
        {
            string name = SplitName(assemblyQualifiedName)[0];
            if (shortName)
            {
                int dot = name.LastIndexOf('.');
                if (dot >= 0)
                {
                    name = name.Substring(dot + 1);
                }
            }
            return name;
        }

        /// <summary>
        /// The simple name of the assembly in an assembly-qualified type name, or an empty string.
        /// </summary>
        public static string GetAssemblyName(string assemblyQualifiedName)
        {
            return SplitName(assemblyQualifiedName)[1];
        }

        /// <summary>
        /// The Version part of an assembly-qualified type name, or an empty string.
        /// </summary>
        public static string GetAssemblyVersion(string assemblyQualifiedName)
        {
            foreach (string part in (assemblyQualifiedName ?? string.Empty).Split(','))
            {
                string text = part.Trim();
                if (text.StartsWith("Version=", StringComparison.OrdinalIgnoreCase))
                {
                    return text.Substring("Version=".Length);
                }
            }
            return string.Empty;
        }

        private static string[] SplitName(string assemblyQualifiedName)
        {
            // Generic arguments are bracketed and may hold commas of their own: the type name
            // ends at the first comma outside brackets.
            string text = assemblyQualifiedName ?? string.Empty;
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '[')
                {
                    depth++;
                }
                else if (text[i] == ']')
                {
                    depth--;
                }
                else if (text[i] == ',' && depth == 0)
                {
                    string assembly = text.Substring(i + 1);
                    int comma = assembly.IndexOf(',');
                    return new string[] { text.Substring(0, i).Trim(), (comma >= 0 ? assembly.Substring(0, comma) : assembly).Trim() };
                }
            }
            return new string[] { text.Trim(), string.Empty };
        }
    }
}
