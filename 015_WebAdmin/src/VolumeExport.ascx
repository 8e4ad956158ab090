<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeExport" %>
<%@ Register TagPrefix="uc" TagName="VolumeExportEncrypt" Src="~/VolumeExportEncrypt.ascx" %>
<uc:VolumeExportEncrypt ID="VolumeExportEncrypt" runat="server" />
