<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagementModules.Transfer" %>
<asp:Button id="bttnExportForTransfer" runat="server" />
<asp:Button id="bttnConfirmTransfer" runat="server" />
<asp:Label id="lblCurLocation" runat="server" />
<asp:TextBox id="tbCurLocation" runat="server" />
<asp:Label id="lblTransferInstruction" runat="server" />
<asp:TextBox id="tbTransferInstruction" runat="server" />
