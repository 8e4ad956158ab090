namespace Obnevio.Collections
{
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// Assemblies, such as those a script project references.
    /// </summary>
    public class AssemblyCollection : List<Assembly>
    {
    }
}
