<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.NewDocDefaults" %>
<select id="DefaultTemplateSelect" runat="server"></select>
<select id="DefaultVolumeSelect" runat="server"></select>
<asp:CheckBox id="ShowMetadataCheck" runat="server" />
<asp:CheckBox id="RetainEdocExtensionCheck" runat="server" />
<asp:CheckBox id="ExtractTextFromElect" runat="server" />
<asp:CheckBox id="ConvertPdfToLFPagesCheck" runat="server" />
<asp:CheckBox id="KeepPdfFileCheck" runat="server" />
<asp:CheckBox id="IncludePdfAnnotsCheck" runat="server" />
<asp:CheckBox id="GenerateAsMonochromeCheck" runat="server" />
