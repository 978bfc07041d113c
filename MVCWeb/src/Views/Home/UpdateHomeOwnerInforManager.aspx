<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<HomeOwnerInformation>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<table>
    <tr><th>Full name</th><th>Community</th><th>Lot</th><th>Phone</th><th>Email</th><th></th></tr>
<% foreach (var h in Model) { %>
    <tr><td><%= Html.Encode(h.FullName) %></td><td><%= h.CommunityId %></td><td><%= Html.Encode(h.LotNumber) %></td><td><%= Html.Encode(h.Phone) %></td><td><%= Html.Encode(h.Email) %></td>
        <td><%= Html.ActionLink("Details", "UpdateHomeOwnerInforDetails", new { id = h.Id }) %></td></tr>
<% } %>
</table>
</asp:Content>
