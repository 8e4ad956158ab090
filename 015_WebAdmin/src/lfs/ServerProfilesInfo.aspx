<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.ServerProfilesInfo" MasterPageFile="~/Site.Master" %>
