<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Security" %>
<%@ Register TagPrefix="uc" TagName="AssignRights" Src="~/AssignRights.ascx" %>
<%@ Register TagPrefix="uc" TagName="EffectiveRights" Src="~/EffectiveRights.ascx" %>
<uc:AssignRights ID="AssignRightsTab" runat="server" />
<uc:EffectiveRights ID="EffectiveRightsTab" runat="server" />
