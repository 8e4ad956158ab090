namespace WebAdmin
{
    public partial class VolumeAssignRights
    {
        protected global::WebAdmin.GridControl_jq TrusteeGrid;
        protected global::WebAdmin.GridControl_jq AssignedRightsGrid;
    }
}
