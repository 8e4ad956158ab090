<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Thumbnail" %>
