<%@ Page Language="C#" Inherits="Obnevio.WebAccess.BitmapAnnotation" %>
