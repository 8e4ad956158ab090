<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Api.Api" %>
