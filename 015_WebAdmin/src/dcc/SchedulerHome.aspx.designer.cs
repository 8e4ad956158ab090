namespace WebAdmin.dcc
{
    /// <summary>
    /// Controls of the scheduler home page
    /// </summary>
    public partial class SchedulerHome
    {
        /// <summary>
        /// Node info control
        /// </summary>
        protected global::WebAdmin.Controls.DistributeProcessNode.NodeInfo LFNodeInfo;
    }
}
