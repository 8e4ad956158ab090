namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public partial class OCRSettings
    {
        protected global::System.Web.UI.WebControls.DropDownList LanguageList;

        protected global::System.Web.UI.WebControls.DropDownList OcrOptimizationList;

        protected global::System.Web.UI.WebControls.CheckBox DecolumnizeCheck;

        protected global::System.Web.UI.WebControls.CheckBox ImageEnhancementCheck;

        protected global::System.Web.UI.WebControls.Panel ImageEnhancementPanel;

        protected global::System.Web.UI.WebControls.CheckBox DeskewImageCheck;

        protected global::System.Web.UI.WebControls.CheckBox DespeckleImageCheck;

        protected global::System.Web.UI.WebControls.DropDownList SpeckleSizeList;

        protected global::System.Web.UI.WebControls.CheckBox RotateImageCheck;

        protected global::System.Web.UI.WebControls.RadioButton ImageRotationAuto;

        protected global::System.Web.UI.WebControls.RadioButton ImageRotationAmount;

        protected global::System.Web.UI.WebControls.DropDownList ImageRotationAmountList;

        protected global::System.Web.UI.WebControls.CheckBox LineRemovalHorizontalCheck;

        protected global::System.Web.UI.WebControls.CheckBox LineRemovalVerticalCheck;
    }
}
