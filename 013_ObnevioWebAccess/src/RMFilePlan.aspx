<%@ Page Language="C#" Inherits="Obnevio.WebAccess.RMFilePlan" %>
