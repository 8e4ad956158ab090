namespace WebAdmin
{
    public partial class VolumeInfoGeneral
    {
        protected global::WebAdmin.DatePicker DateValueInput;
    }
}
