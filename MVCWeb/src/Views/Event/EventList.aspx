<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Event>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<ul>
<% foreach (var e in Model) { %>
    <li><%= Html.ActionLink(e.Name ?? "", "Details", new { id = e.EventId }) %> <%= e.EventDate %> <%= Html.Encode(e.EventType) %> <%= Html.ActionLink("Pictures", "Gallery", new { id = e.EventId }) %></li>
<% } %>
</ul>
</asp:Content>
