<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<IEnumerable<DocCategory>>" %>
<%= Html.ValidationSummary() %>
<% foreach (var c in Model) { %>
    <h3><%= Html.Encode(c.Category) %></h3>
    <ul>
    <% foreach (var d in c.Docs) { %>
        <li><a href="<%= Html.Encode(d.URLLink) %>"><%= Html.Encode(d.Name) %></a> (<%= FileHelper.GetFileSize(d.Size) %> KB) <%= Html.Encode(d.Desc) %></li>
    <% } %>
    </ul>
<% } %>
