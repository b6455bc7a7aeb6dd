<%@ Page Language="C#" Inherits="Brirelix.PopupError" AutoEventWireup="false" %>
<html>
<head><title id="title" runat="server">Error</title><link rel="stylesheet" href="styles.css" /></head>
<body>
<form id="frmPopupError" runat="server">
<asp:Label id="lblExHeader" runat="server"><h2>An error occurred</h2></asp:Label>
<asp:Label id="lblExTitle" runat="server" />
<p><asp:Label id="lblErrBlurb" runat="server" /></p>
<p><a id="lnkClose" runat="server" href="javascript:window.close()">Close</a></p>
</form>
</body>
</html>
