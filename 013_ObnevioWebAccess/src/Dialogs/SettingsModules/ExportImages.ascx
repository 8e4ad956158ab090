<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.ExportImages" %>
<select id="ImageFormatSelect" runat="server"></select>
<asp:CheckBox id="IncludeRedactionsCheck" runat="server" />
<asp:CheckBox id="IncludeAnnotationsCheck" runat="server" />
<asp:CheckBox id="ExportAsMultipageTIFFCheck" runat="server" />
<asp:CheckBox id="PDFAnnotationsCheck" runat="server" />
<asp:CheckBox id="ExportImagePDFA" runat="server" />
<asp:CheckBox id="UsePDFLosslessModeCheck" runat="server" />
<select id="ImageQualitySelect" runat="server"></select>
<asp:CheckBox id="ConfirmMultiImageExportPages" runat="server" />
