<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ObnevioGroupsMembers" %>
<%@ Register TagPrefix="uc" TagName="DomainListEditer" Src="~/DomainListEditer.ascx" %>
<%@ Register TagPrefix="uc" TagName="GroupsBox" Src="~/GroupsBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpToolbar" Src="~/HelpToolbar.ascx" %>
<uc:HelpToolbar ID="Help_ObnevioGroupsGeneral" runat="server" />
<uc:GroupsBox ID="GroupsBox" runat="server" />
<uc:DomainListEditer ID="Domain" runat="server" />
