<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<IEnumerable<MVCWeb.Models.Menu>>" %>
<p><%= Html.ActionLink("Create New", (string)ViewData["CreateAction"]) %></p>
<table>
<% foreach (var m in Model) { %>
    <tr><td><%= m.MenuName %></td><td><%= Html.Encode(m.Link) %></td><td><%= Html.Encode(m.Type) %></td><td><%= m.Active ? "Active" : "" %></td>
        <td><%= Html.ActionLink("Edit", (string)ViewData["EditAction"], new { id = m.MenuId }) %>
            <form method="post" action="<%= Url.Action("Delete", new { id = m.MenuId }) %>" style="display:inline"><input type="submit" value="Delete" /></form></td></tr>
<% } %>
</table>
