<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Common.Search.SearchHandle" %>
<html>
<head runat="server"></head>
<body>
<script type="text/javascript">
<%= searchHandle %>
<%= contextHitString %>
<%= repositorySearch %>
</script>
</body>
</html>
