namespace WebAdmin
{
    public partial class TagDetails
    {
        protected global::WebAdmin.GridControl_jq AssignedTrusteeGrid;
        protected global::WebAdmin.Watermark WatermarkTab;
    }
}
