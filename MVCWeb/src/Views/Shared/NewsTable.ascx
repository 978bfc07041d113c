<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<IEnumerable<News>>" %>
<table>
<% foreach (var n in Model) { %>
    <tr><td><%= n.Title %></td><td><%= n.PublishedDate %></td><td><%= n.Active ? "Active" : "Inactive" %></td>
        <td><%= Html.ActionLink("View", "ViewDetail", new { id = n.NewsId }) %> <%= Html.ActionLink("Print", "Print", new { id = n.NewsId }) %> <%= Html.ActionLink("Edit", "Edit", new { id = n.NewsId }) %>
            <form method="post" action="<%= Url.Action("ChangeStatus", new { id = n.NewsId }) %>" style="display:inline"><input type="submit" value="Change Status" /></form> <form method="post" action="<%= Url.Action("Delete", new { id = n.NewsId }) %>" style="display:inline"><input type="submit" value="Delete" /></form></td></tr>
<% } %>
</table>
