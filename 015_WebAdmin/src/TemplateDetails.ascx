<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.TemplateDetails" %>
<%@ Register TagPrefix="uc" TagName="DynamicFields" Src="~/DynamicFields.ascx" %>
<%@ Register TagPrefix="uc" TagName="Security" Src="~/Security.ascx" %>
<%@ Register TagPrefix="uc" TagName="TemplateDeleteDialog" Src="~/Dialogs/TemplateDeleteDialog.ascx" %>
<%@ Register TagPrefix="uc" TagName="TemplateProperty" Src="~/TemplateProperty.ascx" %>
<uc:TemplateProperty ID="PropertyTab" runat="server" />
<uc:DynamicFields ID="DynamicFieldTab" runat="server" />
<uc:Security ID="SecurityTab" runat="server" />
<uc:TemplateDeleteDialog ID="TemplateDeleteDlg" runat="server" />
