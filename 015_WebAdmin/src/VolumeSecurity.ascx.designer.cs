namespace WebAdmin
{
    public partial class VolumeSecurity
    {
        protected global::WebAdmin.VolumeAssignRights AssignRights;
        protected global::WebAdmin.VolumeEffectiveRights EffectiveRights;
    }
}
