<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.RecordManagement" %>
<%@ Register TagPrefix="uc" TagName="Accession" Src="~/Dialogs/RecordManagementModules/Accession.ascx" %>
<%@ Register TagPrefix="uc" TagName="AltRetention" Src="~/Dialogs/RecordManagementModules/AltRetention.ascx" %>
<%@ Register TagPrefix="uc" TagName="Close" Src="~/Dialogs/RecordManagementModules/Close.ascx" %>
<%@ Register TagPrefix="uc" TagName="Cutoff" Src="~/Dialogs/RecordManagementModules/Cutoff.ascx" %>
<%@ Register TagPrefix="uc" TagName="Destroy" Src="~/Dialogs/RecordManagementModules/Destroy.ascx" %>
<%@ Register TagPrefix="uc" TagName="Retention" Src="~/Dialogs/RecordManagementModules/Retention.ascx" %>
<%@ Register TagPrefix="uc" TagName="SetEventDate" Src="~/Dialogs/RecordManagementModules/SetEventDate.ascx" %>
<%@ Register TagPrefix="uc" TagName="Transfer" Src="~/Dialogs/RecordManagementModules/Transfer.ascx" %>
<html>
<head runat="server"></head>
<body>
<form id="form1" runat="server">
<asp:TextBox id="tbName" runat="server" />
<div id="rfStatusContainer" runat="server"></div>
<div id="spanEntryStatus" runat="server"></div>
<asp:TextBox id="tbRFStatus" runat="server" />
<asp:TextBox id="tbLocation" runat="server" />
<div id="FrozenDiv" runat="server"></div>
<div id="selectionClose" runat="server"></div>
<div id="selectionSetEventDate" runat="server"></div>
<div id="selectionCutoff" runat="server"></div>
<div id="selectionRetention" runat="server"></div>
<div id="selectionAltRetention" runat="server"></div>
<div id="selectionRetentionTransfer" runat="server"></div>
<div id="selectionRetentionAccession" runat="server"></div>
<div id="selectionRetentionDestroy" runat="server"></div>
<uc:Close id="closeControl" runat="server" />
<uc:SetEventDate id="setEventDateControl" runat="server" />
<uc:Cutoff id="cutoffControl" runat="server" />
<uc:Retention id="retentionControl" runat="server" />
<uc:Transfer id="transferControl" runat="server" />
<uc:Accession id="accessionControl" runat="server" />
<uc:Destroy id="destroyControl" runat="server" />
<uc:AltRetention id="altRetentionControl" runat="server" />
</form>
</body>
</html>
