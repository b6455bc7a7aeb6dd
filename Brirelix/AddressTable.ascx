<%@ Control Language="C#" Inherits="Brirelix.AddressTable" AutoEventWireup="false" %>
<asp:Literal id="ltlScriptSelectAll" runat="server" />
<asp:Literal id="ltlScriptOnAdd" runat="server" />
<table id="tbl" runat="server" cellpadding="3">
<tr class="header">
<td><input type="checkbox" id="cbM" runat="server" onclick="OnSelectAll()" /></td>
<td><asp:Literal id="ltlTo" runat="server" /></td>
<td><asp:Literal id="ltlOrg" runat="server" /></td>
<td><asp:Literal id="ltlNum" runat="server" /></td>
</tr>
</table>
<p>
<asp:ImageButton id="ibtnFirst" runat="server" ImageUrl="images/first.gif" />
<asp:ImageButton id="ibtnPrev" runat="server" ImageUrl="images/prev.gif" />
<asp:Label id="lblItems" runat="server" />
<asp:ImageButton id="ibtnNext" runat="server" ImageUrl="images/next.gif" />
<asp:ImageButton id="ibtnLast" runat="server" ImageUrl="images/last.gif" />
</p>
<table><tr>
<td id="tdAdd" runat="server"><a id="lnkAdd" runat="server" href="javascript:OnAdd()"></a> &nbsp;</td>
<td><a id="lnkClose" runat="server" href="javascript:window.close()"></a></td>
</tr></table>
