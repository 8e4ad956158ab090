<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.SearchControls.TemplateSearch" %>
<select id="TemplateSelect" runat="server"></select>
