<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Vendor>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Create New", "Create") %></p>
<table>
<% foreach (var v in Model) { %>
    <tr><td><%= Html.Encode(v.VendorName) %></td><td><% if (!string.IsNullOrEmpty(v.LogoUrl)) { %><img src="<%= Html.Encode(v.LogoUrl) %>" alt="" /><% } %></td>
        <td><%= Html.ActionLink("Details", "Details", new { id = v.VendorId }) %> <%= Html.ActionLink("Edit", "Edit", new { id = v.VendorId }) %>
            <form method="post" action="<%= Url.Action("Delete", new { id = v.VendorId }) %>" style="display:inline"><input type="submit" value="Delete" /></form></td></tr>
<% } %>
</table>
</asp:Content>
