<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Event>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Create New", "Create") %></p>
<table>
<% foreach (var e in Model) { %>
    <tr><td><%= Html.Encode(e.Name) %></td><td><%= e.EventDate %></td><td><%= Html.Encode(e.EventType) %></td><td><%= e.Active ? "Active" : "" %></td>
        <td><%= Html.ActionLink("Details", "Details", new { id = e.EventId }) %> <%= Html.ActionLink("Edit", "Edit", new { id = e.EventId }) %>
            <%= Html.ActionLink("Attendants", "EventAttendant", new { id = e.EventId }) %> <%= Html.ActionLink("Gallery", "ManageGallery", new { id = e.EventId }) %>
            <form method="post" action="<%= Url.Action("Delete", new { id = e.EventId }) %>" style="display:inline"><input type="submit" value="Delete" /></form></td></tr>
<% } %>
</table>
</asp:Content>
