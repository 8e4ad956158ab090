using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.DirectoryServices;

namespace Obnevio.Workflow.UI.DirectoryServices
{
    /// <summary>
    /// Lists the trustee directories of the workflow server and adds or removes them.
    /// </summary>
    public class TrusteeDirectoryManager : ServerItemManagerDialog<TrusteeDirectory>
    {
        public TrusteeDirectoryManager(WorkflowConnection connection)
            : base(connection)
        {
            this.Name = "TrusteeDirectoryManager";
            this.Text = DesignerStrings.GetString("TrusteeDirectories_Title");
            this.HelpTopic = "Trustee Directories";
        }

        protected override ServerItemRegistry<TrusteeDirectory> GetRegistry(ServerSettings settings)
        {
            return settings.Directories;
        }
    }
}
