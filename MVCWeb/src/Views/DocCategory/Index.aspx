<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<DocCategory>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Create New", "Create") %></p>
<table>
<% foreach (var c in Model) { %>
    <tr><td><%= c.Category %></td><td><%= Html.Encode(c.Desc) %></td><td><%= c.Active ? "Active" : "Inactive" %></td>
        <td><%= Html.ActionLink("Edit", "Edit", new { id = c.DocCategoryId }) %> <%= Html.ActionLink("Details", "Details", new { id = c.DocCategoryId }) %>
            <form method="post" action="<%= Url.Action("ChangeStatus", new { id = c.DocCategoryId }) %>" style="display:inline"><input type="submit" value="Change Status" /></form></td></tr>
<% } %>
</table>
</asp:Content>
