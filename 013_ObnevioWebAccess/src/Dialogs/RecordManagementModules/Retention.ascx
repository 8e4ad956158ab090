<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagementModules.Retention" %>
<asp:Literal id="RetentionMsg" runat="server" />
<asp:Literal id="RetentionMsg2" runat="server" />
<asp:Label id="lblCutoffEligibility" runat="server" />
<asp:TextBox id="tbCutoffEligibility" runat="server" />
<asp:Label id="lblFinalDisposition" runat="server" />
<asp:TextBox id="tbFinalDisposition" runat="server" />
<asp:Literal id="transferLocData" runat="server" />
