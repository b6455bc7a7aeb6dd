<%@ Page Language="C#" Inherits="Brirelix.Test" AutoEventWireup="false" %>
<html>
<head><title>Brirelix Test</title><link rel="stylesheet" href="styles.css" /></head>
<body>
<form id="frmTest" runat="server">
<table cellpadding="3">
<tr><td>User</td><td><asp:Label id="lblUser" runat="server" /></td></tr>
<tr><td>Running as</td><td><asp:Label id="lblRunning" runat="server" /></td></tr>
<tr><td>Authentication</td><td><asp:Label id="lblAuthentication" runat="server" /></td></tr>
<tr><td>Language</td><td><asp:Label id="lblLang" runat="server" /></td></tr>
<tr><td>Fax API</td><td><asp:Label id="lblAPI" runat="server" /></td></tr>
<tr><td>Logon</td><td><asp:Label id="lblLogon" runat="server" /></td></tr>
<tr><td>Inbox and Outbox</td><td><asp:Label id="lblQueryInbox" runat="server" /></td></tr>
<tr><td>Address book component</td><td><asp:Label id="lblMSX" runat="server" /></td></tr>
<tr><td>Exchange alias</td><td><asp:Label id="lblExchangeAlias" runat="server" /></td></tr>
<tr><td>Search type</td><td><asp:Label id="lblSearch" runat="server" /></td></tr>
<tr><td>Address book search</td><td><asp:Label id="lblAddrSeach" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
