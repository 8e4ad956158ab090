namespace WebAdmin
{
    public partial class VolumeAttach
    {
        protected global::WebAdmin.VolumeCreateAttach VolAttachCreateDlg;
    }
}
