<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.SearchControls.EntryTypeSearch" %>
<select id="TypeSelect" runat="server"></select>
