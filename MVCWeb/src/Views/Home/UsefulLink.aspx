<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<MVCWeb.Models.Menu>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<ul>
<% foreach (var m in Model) { %>
    <li><a href="<%= Html.Encode(m.Link) %>"><%= Html.Encode(m.MenuName) %></a> <%= Html.Encode(m.Desc) %></li>
<% } %>
</ul>
</asp:Content>
