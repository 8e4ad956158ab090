<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Account_LF_PasswordPolicy" %>
