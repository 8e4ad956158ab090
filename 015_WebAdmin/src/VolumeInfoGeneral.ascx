<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.VolumeInfoGeneral" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/DatePicker.ascx" %>
<uc:DatePicker ID="DateValueInput" runat="server" />
