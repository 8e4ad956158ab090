<%@ WebHandler Language="C#" Class="WebAdmin.HttpHandler.ExportVolumeContentVerification" %>
