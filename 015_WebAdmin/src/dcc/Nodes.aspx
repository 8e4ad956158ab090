<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.dcc.Nodes" MasterPageFile="~/Site.Master" %>
