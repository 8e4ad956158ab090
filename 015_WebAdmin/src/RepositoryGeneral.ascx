<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.RepositoryGeneral" %>
<%@ Register TagPrefix="uc" TagName="RepositoryGeneral_Lock" Src="~/RepositoryGeneral_Lock.ascx" %>
<%@ Register TagPrefix="uc" TagName="RepositoryGeneral_Statistics" Src="~/RepositoryGeneral_Statistics.ascx" %>
<%@ Register TagPrefix="uc" TagName="RepositoryGeneral_Volume" Src="~/RepositoryGeneral_Volume.ascx" %>
<uc:RepositoryGeneral_Lock ID="Lock" runat="server" />
<uc:RepositoryGeneral_Statistics ID="Statistics" runat="server" />
<uc:RepositoryGeneral_Volume ID="Volume" runat="server" />
