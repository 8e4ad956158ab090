using System.Reflection;

// Global.WebAccessVersion, the About pages and the support information read this file version.
[assembly: AssemblyFileVersion("9.1.0.0")]
