<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.SearchControls.NameSearch" %>
<input type="text" id="NameInput" runat="server" />
<asp:RadioButton id="ExactlyButton" runat="server" />
<asp:RadioButton id="ContainsButton" runat="server" />
