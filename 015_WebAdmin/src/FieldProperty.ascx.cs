/*
 * Code-behind for a field's property tab, composed of editors for item list, default value, date,
 * time, format and constraint, plus a grid of assigned templates.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class FieldProperty : System.Web.UI.UserControl
    {
        protected FieldItemList FieldItemListCtrl;
        protected DefaultValue DefaultValueCtrl;
        protected DatePicker DatePickerCtrl;
        protected TimePicker TimePickerCtrl;
        protected FieldFormat FieldFormatCtrl;
        protected FieldConstraint FieldConstraintCtrl;
        protected GridControl_jq AssignedTemplateGrid;
        public string SelectedTab { get; set; }
        /// <summary>
        /// No code in this class assigns FieldID.
        /// </summary>
        public string FieldID { get; set; }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Overwrites SelectedTab with the request's "tab" value on each load, null when the
            // request has none.
            SelectedTab = Request["tab"];
        }
    }
}
