namespace WebAdmin
{
    public partial class VolumeExport
    {
        protected global::WebAdmin.VolumeExportEncrypt VolumeExportEncrypt;
    }
}
