namespace WebAdmin.dcc
{
    /// <summary>
    /// Controls of the node info page
    /// </summary>
    public partial class NodeInfo
    {
        /// <summary>
        /// Node info control
        /// </summary>
        protected global::WebAdmin.Controls.DistributeProcessNode.NodeInfo LFNodeInfo;

        /// <summary>
        /// Encryption control
        /// </summary>
        protected global::WebAdmin.Controls.DistributeProcessNode.DistributeProcessEncryption DistributeProcessEncryption1;

        /// <summary>
        /// Users control
        /// </summary>
        protected global::WebAdmin.Controls.DistributeProcessNode.DistributeProcessUsers DistributeProcessUsers;
    }
}
