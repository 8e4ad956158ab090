<%@ Page Language="C#" Async="true" Inherits="Obnevio.WebAccess.Light.ImageViewTile" %>
