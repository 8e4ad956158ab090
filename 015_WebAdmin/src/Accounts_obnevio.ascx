<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Accounts_obnevio" %>
<%@ Register TagPrefix="uc" TagName="Account_LF_AccountLockout" Src="~/Account_LF_AccountLockout.ascx" %>
<%@ Register TagPrefix="uc" TagName="Account_LF_Groups" Src="~/Account_LF_Groups.ascx" %>
<%@ Register TagPrefix="uc" TagName="Account_LF_PasswordPolicy" Src="~/Account_LF_PasswordPolicy.ascx" %>
<%@ Register TagPrefix="uc" TagName="Account_LF_Users" Src="~/Account_LF_Users.ascx" %>
<uc:Account_LF_Users ID="Users" runat="server" />
<uc:Account_LF_Groups ID="Groups" runat="server" />
<uc:Account_LF_PasswordPolicy ID="PasswordPolicy" runat="server" />
<uc:Account_LF_AccountLockout ID="AccountLockout" runat="server" />
