<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.RepositoryOptions" %>
<%@ Register TagPrefix="uc" TagName="ClassificationLevels" Src="~/ClassificationLevels.ascx" %>
<%@ Register TagPrefix="uc" TagName="RepositoryOption_Attributes" Src="~/Controls/RepositoryHome/RepositoryOption_Attributes.ascx" %>
<%@ Register TagPrefix="uc" TagName="RepositoryOption_General" Src="~/Controls/RepositoryHome/RepositoryOption_General.ascx" %>
<%@ Register TagPrefix="uc" TagName="RepositoryOption_OutlookImport" Src="~/Controls/RepositoryHome/RepositoryOption_OutlookImport.ascx" %>
<%@ Register TagPrefix="uc" TagName="Watermark" Src="~/Watermark.ascx" %>
<uc:RepositoryOption_General ID="GeneralTab" runat="server" />
<uc:RepositoryOption_OutlookImport ID="OutlookImportTab" runat="server" />
<uc:RepositoryOption_Attributes ID="AttributesTab" runat="server" />
<uc:Watermark ID="GroupWatermarkTab" runat="server" />
<uc:ClassificationLevels ID="ClassificationLevelsCtrl" runat="server" />
