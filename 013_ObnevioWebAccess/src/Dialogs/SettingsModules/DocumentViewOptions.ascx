<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.DocumentViewOptions" %>
<asp:RadioButton id="NativeOpenEdocButton" runat="server" />
<asp:CheckBox id="OpenEdocUseWebDAVCheck" runat="server" />
<asp:CheckBox id="OpenEdocReadOnlyCheck" runat="server" />
<asp:RadioButton id="ExportOpenEdocButton" runat="server" />
<asp:RadioButton id="LFViewerOpenEdocButton" runat="server" />
<asp:RadioButton id="NativeOpenPDFButton" runat="server" />
<asp:RadioButton id="OpenPDFUsingWebDAVButton" runat="server" />
<asp:RadioButton id="LFViewerOpenPDFButton" runat="server" />
<asp:RadioButton id="MetadataOpenPagelessButton" runat="server" />
<asp:RadioButton id="LFViewerOpenPagelessButton" runat="server" />
<select id="ZoomSelect" runat="server"></select>
<asp:CheckBox id="OpenDocImmediatelyCbx" runat="server" />
