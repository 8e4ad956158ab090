namespace WebAdmin
{
    public partial class VolumeEffectiveRights
    {
        protected global::WebAdmin.GridControl_jq EffectiveGridControl_EF;
    }
}
