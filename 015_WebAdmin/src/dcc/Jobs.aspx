<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.dcc.Jobs" MasterPageFile="~/Site.Master" %>
