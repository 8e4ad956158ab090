<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Dialogs.AddIndexTaskDialog" %>
