<%@ Page Language="C#" Inherits="Obnevio.WebAccess.Dialogs.Export.GetExportFile" %>
