<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Light.Thumbnail" %>
