<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Settings" %>
<%@ Register TagPrefix="uc" TagName="AutoSigning" Src="~/Dialogs/SettingsModules/AutoSigning.ascx" %>
<%@ Register TagPrefix="uc" TagName="Autoname" Src="~/Dialogs/SettingsModules/Autoname.ascx" %>
<%@ Register TagPrefix="uc" TagName="Briefcases" Src="~/Dialogs/SettingsModules/Briefcases.ascx" %>
<%@ Register TagPrefix="uc" TagName="BrowserColumns" Src="~/Dialogs/SettingsModules/BrowserColumns.ascx" %>
<%@ Register TagPrefix="uc" TagName="BrowserToolbar" Src="~/Dialogs/SettingsModules/BrowserToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="ChangePassword" Src="~/Dialogs/SettingsModules/ChangePassword.ascx" %>
<%@ Register TagPrefix="uc" TagName="ClipboardSettings" Src="~/Dialogs/SettingsModules/ClipboardSettings.ascx" %>
<%@ Register TagPrefix="uc" TagName="DocumentViewOptions" Src="~/Dialogs/SettingsModules/DocumentViewOptions.ascx" %>
<%@ Register TagPrefix="uc" TagName="DocumentViewerGeneral" Src="~/Dialogs/SettingsModules/DocumentViewerGeneral.ascx" %>
<%@ Register TagPrefix="uc" TagName="Email" Src="~/Dialogs/SettingsModules/Email.ascx" %>
<%@ Register TagPrefix="uc" TagName="EntryDisplay" Src="~/Dialogs/SettingsModules/EntryDisplay.ascx" %>
<%@ Register TagPrefix="uc" TagName="ExportFileNaming" Src="~/Dialogs/SettingsModules/ExportFileNaming.ascx" %>
<%@ Register TagPrefix="uc" TagName="ExportImages" Src="~/Dialogs/SettingsModules/ExportImages.ascx" %>
<%@ Register TagPrefix="uc" TagName="ExportText" Src="~/Dialogs/SettingsModules/ExportText.ascx" %>
<%@ Register TagPrefix="uc" TagName="ExtractText" Src="~/Dialogs/SettingsModules/ExtractText.ascx" %>
<%@ Register TagPrefix="uc" TagName="GeneratePages" Src="~/Dialogs/SettingsModules/GeneratePages.ascx" %>
<%@ Register TagPrefix="uc" TagName="ImageViewToolbar" Src="~/Dialogs/SettingsModules/ImageViewToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="ImportBriefcase" Src="~/Dialogs/SettingsModules/ImportBriefcase.ascx" %>
<%@ Register TagPrefix="uc" TagName="ImportFileConversion" Src="~/Dialogs/SettingsModules/ImportFileConversion.ascx" %>
<%@ Register TagPrefix="uc" TagName="ImportOutlookFiles" Src="~/Dialogs/SettingsModules/ImportOutlookFiles.ascx" %>
<%@ Register TagPrefix="uc" TagName="Layout" Src="~/Dialogs/SettingsModules/Layout.ascx" %>
<%@ Register TagPrefix="uc" TagName="MetadataToolbar" Src="~/Dialogs/SettingsModules/MetaDataToolbar.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewDocDefaults" Src="~/Dialogs/SettingsModules/NewDocDefaults.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewDocNameConflict" Src="~/Dialogs/SettingsModules/NewDocNameConflict.ascx" %>
<%@ Register TagPrefix="uc" TagName="OCRSettings" Src="~/Dialogs/SettingsModules/OCRSettings.ascx" %>
<%@ Register TagPrefix="uc" TagName="Prompts" Src="~/Dialogs/SettingsModules/Prompts.ascx" %>
<%@ Register TagPrefix="uc" TagName="RecycleBinColumns" Src="~/Dialogs/SettingsModules/RecycleBinColumns.ascx" %>
<%@ Register TagPrefix="uc" TagName="RegionalSettings" Src="~/Dialogs/SettingsModules/RegionalSettings.ascx" %>
<%@ Register TagPrefix="uc" TagName="Resetting" Src="~/Dialogs/SettingsModules/Resetting.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchColumns" Src="~/Dialogs/SettingsModules/SearchColumns.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchOptions" Src="~/Dialogs/SettingsModules/SearchOptions.ascx" %>
<%@ Register TagPrefix="uc" TagName="SearchResultsDisplay" Src="~/Dialogs/SettingsModules/SearchResultsDisplay.ascx" %>
<%@ Register TagPrefix="uc" TagName="SetDocuSignAccount" Src="~/Dialogs/SettingsModules/SetDocuSignAccount.ascx" %>
<%@ Register TagPrefix="uc" TagName="WatermarksSettings" Src="~/Dialogs/SettingsModules/WatermarksSettings.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<div id="SearchSettings" runat="server"></div>
<uc:EntryDisplay id="EntryDisplaySection" runat="server" />
<uc:BrowserColumns id="BrowserColumnsSection" runat="server" />
<uc:RecycleBinColumns id="RecycleBinColumnsSection" runat="server" />
<uc:BrowserToolbar id="BrowserToolbarSection" runat="server" />
<uc:SearchOptions id="SearchOptionsSection" runat="server" />
<uc:SearchResultsDisplay id="SearchResultsDisplaySection" runat="server" />
<uc:SearchColumns id="SearchColumnsSection" runat="server" />
<uc:DocumentViewerGeneral id="DocumentViewerGeneralSection" runat="server" />
<uc:DocumentViewOptions id="DocumentViewOptionsSection" runat="server" />
<uc:ImageViewToolbar id="ImageViewToolbarSection" runat="server" />
<uc:MetadataToolbar id="MetadataToolbarSection" runat="server" />
<uc:Layout id="LayoutSection" runat="server" />
<uc:ExportImages id="ExportImagesSection" runat="server" />
<uc:ExportText id="ExportTextSection" runat="server" />
<uc:ExportFileNaming id="ExportFileNamingSection" runat="server" />
<uc:Email id="EmailSection" runat="server" />
<uc:Briefcases id="BriefcasesSection" runat="server" />
<uc:Autoname id="AutonameSection" runat="server" />
<uc:NewDocDefaults id="NewDocDefaultsSection" runat="server" />
<uc:ImportOutlookFiles id="OutlookSection" runat="server" />
<uc:ImportFileConversion id="ImportFileConversionSection" runat="server" />
<uc:ChangePassword id="ChangePasswordSection" runat="server" />
<uc:SetDocuSignAccount id="SetDocuSignAccountSection" runat="server" />
<uc:RegionalSettings id="RegionalSettingsSection" runat="server" />
<uc:Prompts id="PromptsSettingsSection" runat="server" />
<uc:ClipboardSettings id="ClipboardSettingsSection" runat="server" />
<uc:ImportBriefcase id="ImportBriefcaseSection" runat="server" />
<uc:NewDocNameConflict id="NewDocNameConflictSection" runat="server" />
<uc:AutoSigning id="AutoSigningSection" runat="server" />
<uc:ExtractText id="ExtractTextSection" runat="server" />
<uc:OCRSettings id="OCRSettingsSection" runat="server" />
<uc:GeneratePages id="GeneratePagesSection" runat="server" />
<uc:Resetting id="ResettingSection" runat="server" />
<uc:WatermarksSettings id="WatermarksSettingsSection" runat="server" />
<input type="hidden" id="EntryDisplaySection_visited" runat="server" />
<input type="hidden" id="BrowserColumnsSection_visited" runat="server" />
<input type="hidden" id="RecycleBinColumnsSection_visited" runat="server" />
<input type="hidden" id="BrowserToolbarSection_visited" runat="server" />
<input type="hidden" id="SearchOptionsSection_visited" runat="server" />
<input type="hidden" id="SearchResultsDisplaySection_visited" runat="server" />
<input type="hidden" id="SearchColumnsSection_visited" runat="server" />
<input type="hidden" id="DocumentViewerGeneralSection_visited" runat="server" />
<input type="hidden" id="DocumentViewOptionsSection_visited" runat="server" />
<input type="hidden" id="ImageViewToolbarSection_visited" runat="server" />
<input type="hidden" id="MetadataToolbarSection_visited" runat="server" />
<input type="hidden" id="LayoutSection_visited" runat="server" />
<input type="hidden" id="ExportImagesSection_visited" runat="server" />
<input type="hidden" id="ExportTextSection_visited" runat="server" />
<input type="hidden" id="ExportFileNamingSection_visited" runat="server" />
<input type="hidden" id="EmailSection_visited" runat="server" />
<input type="hidden" id="BriefcasesSection_visited" runat="server" />
<input type="hidden" id="AutonameSection_visited" runat="server" />
<input type="hidden" id="NewDocDefaultsSection_visited" runat="server" />
<input type="hidden" id="OutlookSection_visited" runat="server" />
<input type="hidden" id="ImportFileConversionSection_visited" runat="server" />
<input type="hidden" id="ChangePasswordSection_visited" runat="server" />
<input type="hidden" id="SetDocuSignAccountSection_visited" runat="server" />
<input type="hidden" id="RegionalSettingsSection_visited" runat="server" />
<input type="hidden" id="PromptsSettingsSection_visited" runat="server" />
<input type="hidden" id="ClipboardSettingsSection_visited" runat="server" />
<input type="hidden" id="ImportBriefcaseSection_visited" runat="server" />
<input type="hidden" id="NewDocNameConflictSection_visited" runat="server" />
<input type="hidden" id="AutoSigningSection_visited" runat="server" />
<input type="hidden" id="ResettingSection_visited" runat="server" />
<input type="hidden" id="WatermarksSettingsSection_visited" runat="server" />
<input type="hidden" id="ExtractTextSection_visited" runat="server" />
<input type="hidden" id="OCRSettingsSection_visited" runat="server" />
<input type="hidden" id="GeneratePagesSection_visited" runat="server" />
</form>
</body>
</html>
