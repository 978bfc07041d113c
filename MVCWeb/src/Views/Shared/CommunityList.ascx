<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<IPagedList<Community>>" %>
<p><%= Html.ActionLink("Create New", "Create", "Community") %></p>
<table>
    <tr><th>Name</th><th>Active</th><th></th></tr>
<% foreach (var c in Model) { %>
    <tr><td><%= Html.Encode(c.Name) %></td><td><%= c.Active ? "Active" : "Inactive" %></td>
        <td><%= Html.ActionLink("Details", "Details", new { id = c.CommunityId }) %> <%= Html.ActionLink("Edit", "Edit", new { id = c.CommunityId }) %>
            <%= Html.ActionLink("Documents", "AdminCategory", new { id = c.CommunityId }) %>
            <form method="post" action="<%= Url.Action("ChangeStatus", new { id = c.CommunityId }) %>" style="display:inline"><input type="submit" value="Change Status" /></form></td></tr>
<% } %>
</table>
<p>Page <%= Model.PageNumber %> of <%= Model.PageCount %>
<% if (Model.HasPreviousPage) { %><%= Html.ActionLink("Previous", null, new { page = Model.PageNumber - 1 }) %><% } %>
<% if (Model.HasNextPage) { %><%= Html.ActionLink("Next", null, new { page = Model.PageNumber + 1 }) %><% } %></p>
