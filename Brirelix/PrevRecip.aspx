<%@ Page Language="C#" Inherits="Brirelix.PrevRecip" AutoEventWireup="false" %>
<%@ Register TagPrefix="zf" TagName="TitleBannerPopup" Src="TitleBannerPopup.ascx" %>
<%@ Register TagPrefix="zf" TagName="AddressTable" Src="AddressTable.ascx" %>
<html>
<head><title id="title" runat="server"></title><link rel="stylesheet" href="styles.css" /></head>
<body>
<form id="frmPrevRecip" runat="server">
<zf:TitleBannerPopup runat="server" />
<zf:AddressTable id="atPrevRecip" runat="server" />
</form>
</body>
</html>
