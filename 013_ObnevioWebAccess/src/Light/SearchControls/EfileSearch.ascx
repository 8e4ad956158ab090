<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.SearchControls.EfileSearch" %>
<input type="text" id="EfileTypeInput" runat="server" />
