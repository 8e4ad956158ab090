namespace Obnevio.WebAccess.Dialogs
{
    public partial class RecordProperties
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlImage EntryIconImage;
        protected global::System.Web.UI.HtmlControls.HtmlInputText NameTextBox;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DatePickerControlContainer;
        protected global::Obnevio.WebAccess.Dialogs.DatePickerModules.ValidatedDatePicker DatePickerControl;
        protected global::System.Web.UI.WebControls.CheckBox PermanentCheckBox;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CutoffInstructionDiv;
        protected global::System.Web.UI.WebControls.DropDownList CutoffInstructionDropDown;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CutoffType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CutoffCycle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CutoffInterval;
        protected global::System.Web.UI.HtmlControls.HtmlInputText DocumentRelationship;
        protected global::System.Web.UI.HtmlControls.HtmlInputText LinkedDocAction;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Location;
        protected global::System.Web.UI.WebControls.DropDownList RetentionScheduleDropDown;
        protected global::System.Web.UI.HtmlControls.HtmlInputText FinalDispositionType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText RetainFor;
        protected global::System.Web.UI.HtmlControls.HtmlInputText FinalDispositionLocation;
        protected global::System.Web.UI.HtmlControls.HtmlInputText KeepMetadata;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AltRetentionEvent;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AltRetentionSchedule;
        protected global::System.Web.UI.WebControls.CheckBox VitalCheckBox;
        protected global::System.Web.UI.WebControls.RadioButton ReviewCycleRadio;
        protected global::System.Web.UI.WebControls.DropDownList ReviewCycleDropDown;
        protected global::System.Web.UI.WebControls.RadioButton ReviewIntervalRadio;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ReviewIntervalValue;
        protected global::System.Web.UI.WebControls.DropDownList ReviewIntervalUnit;
        protected global::System.Web.UI.WebControls.TextBox DispositionAuthorityTextBox;
    }
}
