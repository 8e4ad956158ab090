<%@ Page Language="C#" Inherits="Obnevio.WebAccess.ExportDisplay" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:Label id="lblMsg" runat="server" />
<asp:Label id="statusMsg" runat="server" />
<div id="throbber" runat="server"></div>
</form>
<script type="text/javascript">
var exportToken = <%= exportToken %>;
var exportType = "<%= exportType %>";
var notExport = <%= NOT_EXPORT_BOOL %>;
var forceNewWindow = <%= ForceNewWindow ? "true" : "false" %>;
var isBriefcaseExport = <%= IsBriefcaseExport ? "true" : "false" %>;
var briefcaseExportOptToken = <%= BriefcaseExportOptToken %>;
var signAfterExport = <%= OptTokenSignFlag ? "true" : "false" %>;
var STATUS_NOT_STARTED = "<%= HttpUtility.JavaScriptStringEncode(STATUS_NOT_STARTED) %>";
var STATUS_EXPORTING = "<%= HttpUtility.JavaScriptStringEncode(STATUS_EXPORTING) %>";
var STATUS_EXPORTED = "<%= HttpUtility.JavaScriptStringEncode(STATUS_EXPORTED) %>";
var STATUS_DOWNLOADING = "<%= HttpUtility.JavaScriptStringEncode(STATUS_DOWNLOADING) %>";
var STATUS_FINISHED = "<%= HttpUtility.JavaScriptStringEncode(STATUS_FINISHED) %>";
var STATUS_FAILED = "<%= HttpUtility.JavaScriptStringEncode(STATUS_FAILED) %>";
var STATUS_AUDIT_REASON = "<%= HttpUtility.JavaScriptStringEncode(STATUS_AUDIT_REASON) %>";
var STATUS_WAITING_WATERMARK_SELECTION = "<%= HttpUtility.JavaScriptStringEncode(STATUS_WAITING_WATERMARK_SELECTION) %>";
var UNKNOWN_STATUS_MSG = "<%= HttpUtility.JavaScriptStringEncode(UNKNOWN_STATUS_MSG) %>";
var AUDIT_FAILED_MSG = "<%= HttpUtility.JavaScriptStringEncode(AUDIT_FAILED_MSG) %>";
</script>
<%= InitializeScript %>
</body>
</html>
