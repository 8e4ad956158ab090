<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeCreate" %>
<%@ Register TagPrefix="uc" TagName="VolumeCreateAttach" Src="~/VolumeCreateAttach.ascx" %>
<uc:VolumeCreateAttach ID="VolCreateDlg" runat="server" />
