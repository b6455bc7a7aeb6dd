<%@ Page Language="C#" Inherits="Brirelix.Addrbook" AutoEventWireup="false" %>
<%@ Register TagPrefix="zf" TagName="TitleBannerPopup" Src="TitleBannerPopup.ascx" %>
<%@ Register TagPrefix="zf" TagName="AddressTable" Src="AddressTable.ascx" %>
<html>
<head><title id="title" runat="server"></title><link rel="stylesheet" href="styles.css" /></head>
<body>
<form id="frmAddrbook" runat="server">
<zf:TitleBannerPopup runat="server" />
<p><b><asp:Label id="lblFind" runat="server" /></b></p>
<p><asp:Label id="lblLook" runat="server" /> <input type="text" id="txtSearch" runat="server" /> <asp:LinkButton id="lbtnFind" runat="server" /></p>
<zf:AddressTable id="atSearch" runat="server" />
</form>
</body>
</html>
