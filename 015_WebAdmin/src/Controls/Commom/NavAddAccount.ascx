<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.Commom.NavAddAccount" %>
