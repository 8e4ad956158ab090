<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.IndexConfigure" %>
<%@ Register TagPrefix="uc" TagName="AddIndexTaskDialog" Src="~/Dialogs/AddIndexTaskDialog.ascx" %>
<uc:AddIndexTaskDialog ID="AddIndexTaskDlg" runat="server" />
