// Stands in for Microsoft.Deployment.WindowsInstaller.CustomActionAttribute (Windows Installer DTF):
// marks a public static method the installer may call as a custom action.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }
}
