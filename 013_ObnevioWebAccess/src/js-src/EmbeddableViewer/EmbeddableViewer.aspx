<%@ Page Language="C#" Inherits="Obnevio.WebAccess.js_src.EmbeddableViewer.EmbeddableViewer" %>
