<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.Trustees.NamedUserList" %>
