<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeAttach" %>
<%@ Register TagPrefix="uc" TagName="VolumeCreateAttach" Src="~/VolumeCreateAttach.ascx" %>
<uc:VolumeCreateAttach ID="VolAttachCreateDlg" runat="server" />
