namespace WebAdmin
{
    public partial class VolumeToolBar
    {
        protected global::WebAdmin.HelpToolbar Help_btn;
        protected global::WebAdmin.VolumeCreate VolumeCreate;
        protected global::WebAdmin.VolumeAttach VolumeAttach;
        protected global::WebAdmin.VolumeDelete VolumeDelete;
        protected global::WebAdmin.VolumeDetach VolumeDetach;
        protected global::WebAdmin.VolumeExport VolumeExport;
        protected global::WebAdmin.VolumeEncrypt VolumeEncrypt;
        protected global::WebAdmin.VolumeLock VolumeLock;
        protected global::WebAdmin.Controls.Volumes.VolumeChecksum VolumeChecksum;
        protected global::WebAdmin.Controls.Volumes.VolumeRemoveChecksum VolumeRemoveChecksum;
        protected global::WebAdmin.VolumeReindex VolumeReindex;
    }
}
