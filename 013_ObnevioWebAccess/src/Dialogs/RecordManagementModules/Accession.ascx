<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagementModules.Accession" %>
<asp:Button id="bttnExportForAccession" runat="server" />
<asp:Label id="lblLocation" runat="server" />
<asp:Button id="bttnConfirmAccession" runat="server" />
<asp:TextBox id="tbLocation" runat="server" />
