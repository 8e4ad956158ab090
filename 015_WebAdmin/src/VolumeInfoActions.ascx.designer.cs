namespace WebAdmin
{
    public partial class VolumeInfoActions
    {
        protected global::WebAdmin.VolumeExport VolumeExport;
        protected global::WebAdmin.VolumeReindex VolumeReindex;
        protected global::WebAdmin.VolumeDetach VolumeDetach;
        protected global::WebAdmin.VolumeDelete VolumeDelete;
        protected global::WebAdmin.VolumeEncrypt VolumeEncrypt;
        protected global::WebAdmin.VolumeLock VolumeLock;
        protected global::WebAdmin.VolumeCompress VolumeCompress;
    }
}
