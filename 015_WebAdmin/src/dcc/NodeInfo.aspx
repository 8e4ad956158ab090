<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.dcc.NodeInfo" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="DistributeProcessEncryption" Src="~/Controls/DistributeProcessNode/DistributeProcessEncryption.ascx" %>
<%@ Register TagPrefix="uc" TagName="DistributeProcessUsers" Src="~/Controls/DistributeProcessNode/DistributeProcessUsers.ascx" %>
<%@ Register TagPrefix="uc" TagName="NodeInfo" Src="~/Controls/DistributeProcessNode/NodeInfo.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:NodeInfo ID="LFNodeInfo" runat="server" />
<uc:DistributeProcessEncryption ID="DistributeProcessEncryption1" runat="server" />
<uc:DistributeProcessUsers ID="DistributeProcessUsers" runat="server" />
</asp:Content>
