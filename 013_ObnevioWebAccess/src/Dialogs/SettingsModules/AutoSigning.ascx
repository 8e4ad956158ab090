<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.SettingsModules.AutoSigning" %>
<asp:CheckBox id="UseDefaultSignature" runat="server" />
<asp:Button id="ConfigureSignaturesBttn" runat="server" />
<asp:CheckBox id="SignImportedCheck" runat="server" />
<asp:CheckBox id="EnforceNSASuiteB" runat="server" />
<asp:CheckBox id="AutoSigningCheck" runat="server" />
<asp:TextBox id="tbSigningCertificateThumbprint" runat="server" />
<asp:TextBox id="tbSigningComment" runat="server" />
<asp:TextBox id="tbSigningImage" runat="server" />
