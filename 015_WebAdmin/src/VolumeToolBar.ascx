<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeToolBar" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeAttach" Src="~/VolumeAttach.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeChecksum" Src="~/Controls/Volumes/VolumeChecksum.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeCreate" Src="~/VolumeCreate.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeDelete" Src="~/VolumeDelete.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeDetach" Src="~/VolumeDetach.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeEncrypt" Src="~/VolumeEncrypt.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeExport" Src="~/VolumeExport.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeLock" Src="~/VolumeLock.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeReindex" Src="~/VolumeReindex.ascx" %>
<%@ Register TagPrefix="uc" TagName="VolumeRemoveChecksum" Src="~/Controls/Volumes/VolumeRemoveChecksum.ascx" %>
<uc:HelpToolbar ID="Help_btn" runat="server" />
<uc:VolumeCreate ID="VolumeCreate" runat="server" />
<uc:VolumeAttach ID="VolumeAttach" runat="server" />
<uc:VolumeDelete ID="VolumeDelete" runat="server" />
<uc:VolumeDetach ID="VolumeDetach" runat="server" />
<uc:VolumeExport ID="VolumeExport" runat="server" />
<uc:VolumeEncrypt ID="VolumeEncrypt" runat="server" />
<uc:VolumeLock ID="VolumeLock" runat="server" />
<uc:VolumeChecksum ID="VolumeChecksum" runat="server" />
<uc:VolumeRemoveChecksum ID="VolumeRemoveChecksum" runat="server" />
<uc:VolumeReindex ID="VolumeReindex" runat="server" />
