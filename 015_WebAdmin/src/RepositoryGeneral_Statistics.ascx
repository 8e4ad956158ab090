<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.RepositoryGeneral_Statistics" %>
