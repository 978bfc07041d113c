<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Ads>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Create New", "Create") %></p>
<table>
    <tr><th>Id</th><th>Type</th><th></th></tr>
<% foreach (var a in Model) { %>
    <tr><td><%= a.AdsId %></td><td><%= Html.Encode(a.Type) %></td>
        <td><%= Html.ActionLink("Edit", "Edit", new { id = a.AdsId }) %> <%= Html.ActionLink("Details", "Details", new { id = a.AdsId }) %>
            <form method="post" action="<%= Url.Action("Delete", new { id = a.AdsId }) %>" style="display:inline"><input type="submit" value="Delete" /></form></td></tr>
<% } %>
</table>
</asp:Content>
