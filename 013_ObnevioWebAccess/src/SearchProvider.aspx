<%@ Page Language="C#" Inherits="Obnevio.WebAccess.SearchProvider" %>
