namespace WebAdmin
{
    public partial class WindowsAccountsInfo
    {
        protected global::WebAdmin.Controls.Commom.Clone Clone1;
        protected global::WebAdmin.WindowsAccountGeneral General;
        protected global::WebAdmin.AccountsGroups Groups;
        protected global::WebAdmin.AccountsRights Rights;
        protected global::WebAdmin.AccountsTags Tags;
        protected global::WebAdmin.AccountsAuditing Auditing;
        protected global::WebAdmin.AccountsWatermarks Watermarks;
        protected global::WebAdmin.AccountsAttributes Attributes;
    }
}
