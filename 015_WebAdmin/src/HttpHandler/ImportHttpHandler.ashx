<%@ WebHandler Language="C#" Class="WebAdmin.HttpHandler.ImportHttpHandler" %>
