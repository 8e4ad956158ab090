<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.DistributeProcessNode.DistributeProcessUsers" %>
