<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.FieldProperty" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/DatePicker.ascx" %>
<%@ Register TagPrefix="uc" TagName="DefaultValue" Src="~/DefaultValue.ascx" %>
<%@ Register TagPrefix="uc" TagName="FieldConstraint" Src="~/FieldConstraint.ascx" %>
<%@ Register TagPrefix="uc" TagName="FieldFormat" Src="~/FieldFormat.ascx" %>
<%@ Register TagPrefix="uc" TagName="FieldItemList" Src="~/FieldItemList.ascx" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="TimePicker" Src="~/TimePicker.ascx" %>
<uc:FieldItemList ID="FieldItemListCtrl" runat="server" />
<uc:DefaultValue ID="DefaultValueCtrl" runat="server" />
<uc:DatePicker ID="DatePickerCtrl" runat="server" />
<uc:TimePicker ID="TimePickerCtrl" runat="server" />
<uc:FieldFormat ID="FieldFormatCtrl" runat="server" />
<uc:FieldConstraint ID="FieldConstraintCtrl" runat="server" />
<uc:GridControl_jq ID="AssignedTemplateGrid" runat="server" ColTypeList="Name Description" />
