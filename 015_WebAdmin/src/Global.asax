<%@ Application Inherits="WebAdmin.Global" Language="C#" %>
