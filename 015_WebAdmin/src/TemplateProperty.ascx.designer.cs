namespace WebAdmin
{
    public partial class TemplateProperty
    {
        protected global::WebAdmin.FieldProperty FieldPropertyCtrl;
        protected global::WebAdmin.DefaultValue DefaultValueCtrl;
        protected global::WebAdmin.DatePicker DatePickerCtrl;
        protected global::WebAdmin.TimePicker TimePickerCtrl;
        protected global::WebAdmin.FieldConstraint FieldConstraintCtrl;
        protected global::WebAdmin.FieldFormat FieldFormatCtrl;
        protected global::WebAdmin.FieldItemList FieldItemListCtrl;
        protected global::WebAdmin.ColorPicker ColorPickerCtrl;
        protected global::WebAdmin.GridControl_jq FieldGrid;
    }
}
