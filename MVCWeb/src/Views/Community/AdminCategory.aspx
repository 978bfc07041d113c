<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<DocCategory>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% Html.RenderPartial("CommunityPortal"); %>

<ul>
<% foreach (var c in Model) { %>
    <li><a href="<%= Url.Action("List", new { id = ViewData["CommunityId"], categoryId = c.DocCategoryId }) %>"><%= Html.Encode(c.Category) %></a></li>
<% } %>
</ul>
</asp:Content>
