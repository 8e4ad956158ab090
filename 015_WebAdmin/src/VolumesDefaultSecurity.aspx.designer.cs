namespace WebAdmin
{
    public partial class VolumesDefaultSecurity
    {
        protected global::WebAdmin.VolumeSecurity Security;
    }
}
