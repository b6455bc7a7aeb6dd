<%@ Control Language="C#" Inherits="Brirelix.FolderItems" AutoEventWireup="false" %>
<asp:Literal id="ltlScript" runat="server" />
<asp:Table id="tbl" runat="server" CellPadding="3" />
<p>
<asp:ImageButton id="ibtnFirst" runat="server" ImageUrl="images/first.gif" />
<asp:ImageButton id="ibtnPrev" runat="server" ImageUrl="images/prev.gif" />
<asp:Label id="lblItems" runat="server" />
<asp:ImageButton id="ibtnNext" runat="server" ImageUrl="images/next.gif" />
<asp:ImageButton id="ibtnLast" runat="server" ImageUrl="images/last.gif" />
&nbsp; <asp:LinkButton id="lbtnRefresh" runat="server" />
</p>
