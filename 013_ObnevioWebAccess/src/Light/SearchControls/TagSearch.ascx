<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.SearchControls.TagSearch" %>
<select id="TagList" runat="server" multiple="true"></select>
<asp:RadioButton id="OneButton" runat="server" />
<asp:RadioButton id="AllButton" runat="server" />
