<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Community>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Choose the community to work on:</p>
<ul>
<% foreach (var c in Model) { %>
    <li><a href="<%= Url.Action("Index", "SelectCommunity", new { id = c.CommunityId, returnUrl = ViewData["ReturnUrl"] }) %>"><%= Html.Encode(c.Name) %></a></li>
<% } %>
</ul>
</asp:Content>
