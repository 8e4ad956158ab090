<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.MigrationAction" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/Light/header.ascx" %>
<html>
<head id="Head1" runat="server"></head>
<body>
<form id="form1" runat="server">
<uc:Header id="MainHeader" runat="server" />
<div id="ErrorMessage" runat="server"></div>
<div id="SectionMigrate" runat="server"></div>
<div id="MigrateTitle" runat="server"></div>
<div id="MigrateItems" runat="server"></div>
<asp:DropDownList id="VolumeList" runat="server" />
<asp:Button id="Migrate" runat="server" OnClick="Migrate_Click" />
<a id="ReturnLink" runat="server"></a>
</form>
</body>
</html>
