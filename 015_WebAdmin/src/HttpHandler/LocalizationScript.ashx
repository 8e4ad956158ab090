<%@ WebHandler Language="C#" Class="WebAdmin.HttpHandler.LocalizationScript" %>
