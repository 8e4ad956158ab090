<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ImportPDF" %>
<asp:CheckBox id="ConvertPdfToLFPagesCheck" runat="server" />
<asp:CheckBox id="IncludePdfAnnotationsCheck" runat="server" />
<asp:CheckBox id="ConvertPdfAnnotationsCheck" runat="server" />
