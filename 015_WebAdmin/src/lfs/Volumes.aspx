<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Volumes" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="GridControl_jq" Src="~/GridControl_jq.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeToolBar" Src="~/VolumeToolBar.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:VolumeToolBar ID="ToolBar" runat="server" />
<uc:GridControl_jq ID="GridControl1" runat="server" ColTypeList="Name VolumeType FixPath FixedSize CurrentSize DocumentCount ImageCount" />
</asp:Content>
