<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Volume" MasterPageFile="~/Site.Master" %>
<%@ Register TagPrefix="uc" TagName="VolumeInfoActions" Src="~/VolumeInfoActions.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeInfoGeneral" Src="~/VolumeInfoGeneral.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeSecurity" Src="~/VolumeSecurity.ascx" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<uc:VolumeInfoActions ID="VolumeInfoActions" runat="server" />
<uc:VolumeInfoGeneral ID="General" runat="server" />
<uc:VolumeSecurity ID="Security" runat="server" />
</asp:Content>
