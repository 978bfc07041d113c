<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MvcMembership.ViewData.IndexViewData>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<table>
    <tr><th>User</th><th>Email</th><th>Locked</th><th>Roles</th><th>Add role</th></tr>
<% foreach (var u in Model.Users) { %>
    <tr><td><%= Html.Encode(u.User.UserName) %></td><td><%= Html.Encode(u.User.Email) %></td><td><%= u.User.IsLockedOut ? "Locked" : "" %></td>
        <td><% foreach (var r in u.Roles) { %>
            <form method="post" action="<%= Url.Action("RemoveFromRole") %>" style="display:inline"><%= Html.Encode(r) %>
                <input type="hidden" name="userName" value="<%= Html.Encode(u.User.UserName) %>" /><input type="hidden" name="role" value="<%= Html.Encode(r) %>" /><input type="submit" value="Remove" /></form>
        <% } %></td>
        <td><form method="post" action="<%= Url.Action("AddToRole") %>"><input type="hidden" name="userName" value="<%= Html.Encode(u.User.UserName) %>" />
            <%= Html.DropDownList("role", new SelectList(Model.AllRoles)) %><input type="submit" value="Add" /></form></td></tr>
<% } %>
</table>
</asp:Content>
