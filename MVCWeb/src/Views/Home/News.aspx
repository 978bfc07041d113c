<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<News>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<ul>
<% foreach (var n in Model) { %>
    <li><a href="<%= Url.Action("ViewDetail", "News", new { id = n.NewsId }) %>"><%= n.Title %></a> <%= n.PublishedDate %></li>
<% } %>
</ul>
</asp:Content>
