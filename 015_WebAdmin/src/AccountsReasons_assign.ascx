<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.AccountsReasons_assign" %>
