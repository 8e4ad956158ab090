<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.ActionsBar" %>
<asp:Button id="RememberButton" runat="server" OnClick="RememberButton_Click" />
<select id="ActionsList" runat="server"></select>
<asp:Button id="ActionButton" runat="server" OnClick="ActionButton_Click" />
