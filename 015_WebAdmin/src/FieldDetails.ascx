<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAdmin.FieldDetails" %>
<%@ Register TagPrefix="uc" TagName="FieldProperty" Src="~/FieldProperty.ascx" %>
<%@ Register TagPrefix="uc" TagName="Security" Src="~/Security.ascx" %>
<uc:FieldProperty ID="PropertyTab" runat="server" />
<uc:Security ID="SecurityTab" runat="server" />
