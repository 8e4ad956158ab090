<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.Commom.Clone" %>
