<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeDetach" %>
<%@ Register TagPrefix="uc" TagName="VolumeDeleteReason" Src="~/Controls/Volumes/VolumeDeleteReason.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeExportEncrypt" Src="~/VolumeExportEncrypt.ascx" %>
<uc:VolumeExportEncrypt ID="VolumeExportEncrypt" runat="server" />
<uc:VolumeDeleteReason ID="VolumeDeleteReason" runat="server" />
