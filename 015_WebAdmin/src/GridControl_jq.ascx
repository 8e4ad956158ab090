<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.GridControl_jq" %>
