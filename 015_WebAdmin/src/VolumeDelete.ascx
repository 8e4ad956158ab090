<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeDelete" %>
<%@ Register TagPrefix="uc" TagName="VolumeDeleteReason" Src="~/Controls/Volumes/VolumeDeleteReason.ascx" %>
<uc:VolumeDeleteReason ID="VolumeDeleteReason" runat="server" />
