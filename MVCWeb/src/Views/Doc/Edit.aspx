<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<Doc>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<%= Html.ValidationSummary() %>
<form method="post" action="" enctype="multipart/form-data">
    <input type="hidden" name="CommunityId" value="<%= ViewData["CommunityId"] %>" />
    <p>Name: <%= Html.TextBox("Name", Model.Name) %></p>
    <p>Description: <%= Html.TextBox("Desc", Model.Desc) %></p>
    <p>Category: <%= Html.DropDownList("ParentCategoryId") %>
        sub category: <select name="DocCategoryId" id="DocCategoryId">
    <% foreach (var item in (CascadingSelectList)ViewData["DocCategoryId"]) { %>
        <option value="<%= item.Value %>" data-parent="<%= item.ParentKey %>"<%= item.Value == Model.DocCategoryId.ToString() ? " selected" : "" %>><%= Html.Encode(item.Text) %></option>
    <% } %></select></p>
    <p><%= Html.CheckBox("Active", Model.Active) %> Active</p>
    <p>New file: <input type="file" name="File" /></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<p><%= Html.ActionLink("Back to List", "IndexCommunityDoc") %></p>
</asp:Content>
