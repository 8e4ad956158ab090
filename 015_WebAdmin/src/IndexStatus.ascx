<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.IndexStatus" %>
