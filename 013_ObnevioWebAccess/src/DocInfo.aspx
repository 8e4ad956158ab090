<%@ Page Language="C#" Inherits="Obnevio.WebAccess.DocInfo" %>
