namespace WebAdmin
{
    public partial class Volumes
    {
        protected global::WebAdmin.VolumeToolBar ToolBar;
        protected global::WebAdmin.GridControl_jq GridControl1;
    }
}
