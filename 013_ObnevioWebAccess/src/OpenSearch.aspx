<%@ Page Language="C#" Inherits="Obnevio.WebAccess.OpenSearch" %>
