/*
 * A backend window that receives script watch runs, optionally with a show choice, and can be
 * refreshed.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface IScriptWatchWindow : Obnevio.UI.IBackendItem
    {
        void AddRun(WatchItemRun run);

        void AddRun(WatchItemRun run, bool? show);

        void RefreshWindow();
    }
}
