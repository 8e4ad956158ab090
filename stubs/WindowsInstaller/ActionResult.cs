// Stands in for Microsoft.Deployment.WindowsInstaller.ActionResult (Windows Installer DTF): the
// result a custom action hands back to the installer.
namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        UserExit,
        Failure,
        SkipRemainingActions,
        NotExecuted
    }
}
