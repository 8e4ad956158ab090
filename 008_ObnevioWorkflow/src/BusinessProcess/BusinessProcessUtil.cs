using System.Drawing;
using Obnevio.Connection.Lfso;
using Obnevio.Workflow.ComponentModel.Objects;

namespace Obnevio.Workflow.BusinessProcess
{
    /// <summary>
    /// Helpers for the business processes of a repository.
    /// </summary>
    public static class BusinessProcessUtil
    {
        private const int LargeSize = 32;
        private const int SmallSize = 16;

        /// <summary>
        /// The image of a business process icon, as a new bitmap the caller disposes. The icon
        /// set the clients offer is not part of this library, so every index gives the business
        /// process icon (32 pixels when large, else 16).
        /// </summary>
        public static Image GetImage(int iconIndex, bool large)
        {
            int size = large ? LargeSize : SmallSize;
            using (Icon icon = new Icon(CommonWorkflowIcons.BusinessProcessIcon, size, size))
            {
                return icon.ToBitmap();
            }
        }

        /// <summary>
        /// The client starting rule of the business process as it is on the server: its
        /// repository and its current documents.
        /// </summary>
        public static ClientStartingRuleDocument ToStartingRuleDocument(this LFBusinessProcess process)
        {
            LFRepository repository = process.Connection.Repository;
            ClientStartingRuleDocument document = new ClientStartingRuleDocument();
            document.ObnevioRepository = repository.DatabaseName;
            document.ObnevioServer = repository.ServerName;
            document.ObnevioRepositoryId = repository.GUID;
            document.SecurityPolicyDocument = process.SecurityPolicy;
            document.StartingInstructionsDocument = process.StartInstructions;
            document.DefinitionDocument = process.Definition;
            return document;
        }
    }
}
