<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ElectronicFile" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<%-- The export the page started: the browser polls ExportService/GetExportStatus with this token, then fetches Dialogs/Export/GetExportFile.aspx?token=. --%>
<script type="text/javascript">
var ExportToken = <%= ExportToken %>;
var NeedsAudit = <%= needsAudit %>;
var ShowDownloadDialog = <%= ShowDownloadDialog ? "true" : "false" %>;
</script>
<img src="<%= LoginImageLocation %>" alt="" />
<div style="text-align:<%= hDirection %>"><%= EntryName %></div>
<asp:HiddenField id="__RequestVerificationToken" runat="server" />
<asp:Panel id="AuditReason" runat="server" />
<asp:Label id="ReasonLbl" runat="server" />
<asp:DropDownList id="ReasonDD" runat="server" />
<asp:Label id="CommentLbl" runat="server" />
<asp:TextBox id="CommentTB" runat="server" />
<asp:Panel id="Status" runat="server" />
<asp:Label id="statusHeading" runat="server" />
<asp:Label id="statusMsg" runat="server" />
<asp:Image id="throbber" runat="server" />
<a id="ReturnLink" runat="server"></a>
<div id="DialogButtonPanel" runat="server"></div>
<input type="button" id="BttnOK" runat="server" />
<div id="LicensePrompt" runat="server"></div>
<div><%= GetRegisteredCompany() %> <%= GetExpirationDate() %></div>
<input type="hidden" id="HashInput" runat="server" />
</form>
</body>
</html>
