<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsTags" %>
<%@ Register TagPrefix="uc" TagName="AccountsTags_Assign" Src="~/AccountsTags_Assign.ascx" %>
<%@ Register TagPrefix="uc" TagName="AccountsTags_Effective" Src="~/AccountsTags_Effective.ascx" %>
<uc:AccountsTags_Assign ID="Assign_TG" runat="server" />
<uc:AccountsTags_Effective ID="Effective_TG" runat="server" />
