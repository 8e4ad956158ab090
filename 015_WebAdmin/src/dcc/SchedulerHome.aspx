<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.dcc.SchedulerHome" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="NodeInfo" Src="~/Controls/DistributeProcessNode/NodeInfo.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:NodeInfo ID="LFNodeInfo" runat="server" />
</asp:Content>
