<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.Controls.RepositoryHome.RepositoryOption_General" %>
<input type="hidden" id="ShowNoteInput" runat="server" />
