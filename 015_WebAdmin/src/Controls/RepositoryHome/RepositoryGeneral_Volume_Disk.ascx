<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.RepositoryHome.RepositoryGeneral_Volume_Disk" %>
<%@ Register TagPrefix="uc" TagName="RepositoryGeneral_Volume_On_DiskDlg" Src="~/Controls/RepositoryHome/RepositoryGeneral_Volume_On_DiskDlg.ascx" %>
<uc:RepositoryGeneral_Volume_On_DiskDlg ID="DiskDlg" runat="server" />
