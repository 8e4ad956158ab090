<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.CopyLink" %>
<html>
<head id="Head1" runat="server"><title><%= GetString("COPY_LINK_TITLE") %></title></head>
<body>
<form id="form1" runat="server">
<div><%= GetString("COPY_LINK_DESCRIPTION") %></div>
<%-- the link of each entry the dialog is opened for (r: repository, i: entry IDs separated by commas) --%>
<textarea id="LinkText" readonly="readonly" rows="4" cols="80"><%
    string site = Request.Url.GetLeftPart(UriPartial.Authority) + Request.ApplicationPath.TrimEnd('/');
    foreach (string id in (Request["i"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
    {
        int entryId;
        if (int.TryParse(id, out entryId))
        {
            Response.Write(HttpUtility.HtmlEncode(string.Format("{0}/index.aspx?db={1}#id={2}", site, HttpUtility.UrlEncode(Request["r"] ?? ""), entryId)) + "\n");
        }
    }
%></textarea>
</form>
<%= InitializeScript %>
</body>
</html>
