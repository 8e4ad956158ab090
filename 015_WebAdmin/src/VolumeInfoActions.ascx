<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeInfoActions" %>
<%@ Register TagPrefix="uc" TagName="VolumeCompress" Src="~/VolumeCompress.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeDelete" Src="~/VolumeDelete.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeDetach" Src="~/VolumeDetach.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeEncrypt" Src="~/VolumeEncrypt.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeExport" Src="~/VolumeExport.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeLock" Src="~/VolumeLock.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeReindex" Src="~/VolumeReindex.ascx" %>
<uc:VolumeExport ID="VolumeExport" runat="server" />
<uc:VolumeReindex ID="VolumeReindex" runat="server" />
<uc:VolumeDetach ID="VolumeDetach" runat="server" />
<uc:VolumeDelete ID="VolumeDelete" runat="server" />
<uc:VolumeEncrypt ID="VolumeEncrypt" runat="server" />
<uc:VolumeLock ID="VolumeLock" runat="server" />
<uc:VolumeCompress ID="VolumeCompress" runat="server" />
