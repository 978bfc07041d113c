<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Doc>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Upload a document", "Create") %></p>
<table>
<% foreach (var d in Model.Where(x => x != null)) { %>
    <tr><td><a href="<%= Html.Encode(d.URLLink) %>"><%= Html.Encode(d.Name) %></a></td><td><%= FileHelper.GetFileSize(d.Size) %> KB</td><td><%= d.Active ? "Active" : "Inactive" %></td>
        <td><%= Html.ActionLink("Details", "Details", new { id = d.DocId }) %> <%= Html.ActionLink("Edit", "Edit", new { id = d.DocId }) %> <%= Html.ActionLink("Category", "List", new { categoryId = d.DocCategoryId }) %>
            <form method="post" action="<%= Url.Action("ChangeStatus", new { id = d.DocId }) %>" style="display:inline"><input type="submit" value="Change Status" /></form> <form method="post" action="<%= Url.Action("Delete", new { id = d.DocId }) %>" style="display:inline"><input type="submit" value="Delete" /></form></td></tr>
<% } %>
</table>
</asp:Content>
