<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<IEnumerable<News>>" %>
<ul>
<% foreach (var n in Model) { %>
    <li><a href="<%= Url.Action("ViewDetail", "News", new { id = n.NewsId }) %>"><%= n.Title %></a> <%= n.PublishedDate %></li>
<% } %>
</ul>
