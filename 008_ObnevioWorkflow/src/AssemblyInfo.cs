using System.Reflection;
using System.Runtime.CompilerServices;

#region BuildDefines
#if UNREGISTERED
[assembly: AssemblyProduct("Obnevio Unregistered SDK")]
#elif CHECKSYNC
[assembly:AssemblyProduct("Obnevio SDK")]
#elif SALES_DEMO_HELPER
[assembly: AssemblyProduct("Obnevio Sales Demo Helper")]
#elif PRODUCTION
[assembly:AssemblyProduct("Obnevio")]
#else
[assembly:AssemblyProduct("Obnevio Unregistered")]
#endif
#endregion

[assembly:AssemblyCompany("Torrivel Business Systems, Inc.")]
[assembly:AssemblyCopyright("©2020 Obnevio")]

[assembly:AssemblyVersion("8.3.0.0")]
[assembly:AssemblyFileVersion("8.3.0.0")]

[assembly:AssemblyCulture("")]
