<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.RepositoryHome.RepositoryGeneral_Catalog" %>
