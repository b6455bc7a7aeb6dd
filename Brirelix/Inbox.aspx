<%@ Page Language="C#" Inherits="Brirelix.Inbox" AutoEventWireup="false" %>
<%@ Register TagPrefix="zf" TagName="TitleBanner" Src="TitleBanner.ascx" %>
<%@ Register TagPrefix="zf" TagName="EndBanner" Src="EndBanner.ascx" %>
<%@ Register TagPrefix="zf" TagName="FolderItems" Src="FolderItems.ascx" %>
<html>
<head><title id="title" runat="server"></title><link rel="stylesheet" href="styles.css" /></head>
<body>
<form id="frmInbox" runat="server">
<zf:TitleBanner runat="server" />
<p class="tabs"><a href="Inbox.aspx"><asp:Label id="lblIn" runat="server" /></a> <a href="Outbox.aspx"><asp:Label id="lblOut" runat="server" /></a> <a href="SendFax.aspx"><asp:Label id="lblSend" runat="server" /></a></p>
<p><asp:LinkButton id="lbtnForward" runat="server" /> &nbsp; <asp:LinkButton id="lbtnDelete" runat="server" /></p>
<zf:FolderItems id="fiInbox" runat="server" />
<zf:EndBanner runat="server" />
</form>
</body>
</html>
