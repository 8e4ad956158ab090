<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.qfa.QuickFieldsAgentHome" MasterPageFile="~/Site.Master" %>
