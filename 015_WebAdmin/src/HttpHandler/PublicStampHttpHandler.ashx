<%@ WebHandler Language="C#" Class="WebAdmin.HttpHandler.PublicStampHttpHandler" %>
