<%@ Page Language="C#" Inherits="Obnevio.WebAccess.AttachmentFile" %>
