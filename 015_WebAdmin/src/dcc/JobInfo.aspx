<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAdmin.dcc.JobInfo" MasterPageFile="~/Site.Master" %>
