<%@ Control Language="C#" Inherits="Obnevio.WebAccess.Light.Header" %>
<%@ Import Namespace="Obnevio.WebAccess.Resources" %>
<div style="text-align:<%= hDirection %>">
<a href="Main.aspx"><%= Server.HtmlEncode(StringTable.GetString("OBNEVIO_WEB_ACCESS")) %></a>
<span style="float:<%= opposite_hDirection %>"><%= Server.HtmlEncode(GetRegisteredCompany()) %></span>
</div>
