namespace WebAdmin
{
    public partial class Volume
    {
        protected global::WebAdmin.VolumeInfoActions VolumeInfoActions;
        protected global::WebAdmin.VolumeInfoGeneral General;
        protected global::WebAdmin.VolumeSecurity Security;
    }
}
