<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<MVCWeb.Models.ViewData.DocCategoryNewViewData>" %>
<% var c = Model.DocCategory; %>
<form method="post" action="">
    <p>Category: <%= Html.TextBox("Category", c.Category) %></p>
    <p>Description: <%= Html.TextBox("Desc", c.Desc) %></p>
    <p>Sort order: <%= Html.TextBox("SortOrder", c.SortOrder ?? 0) %></p>
    <p><%= Html.CheckBox("IsCommunityDoc", c.IsCommunityDoc ?? false) %> Community document category</p>
    <p><%= Html.CheckBox("IsRoot", (c.ParentDocCategoryId ?? 0) == 0) %> Root category, or parent:
        <%= Html.DropDownList("ParentDocCategoryId", new SelectList(Model.Categories, "DocCategoryId", "Category", c.ParentDocCategoryId), "") %></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
