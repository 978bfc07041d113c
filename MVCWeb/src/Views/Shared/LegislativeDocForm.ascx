<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<MVCWeb.Models.ViewData.DocumentNewViewData>" %>
<% var d = Model.Document; %>
<form method="post" action="" enctype="multipart/form-data">
    <p>Name: <%= Html.TextBox("Name", d.Name) %></p>
    <p>Description: <%= Html.TextBox("Desc", d.Desc) %></p>
    <p><%= Html.CheckBox("Active", d.Active) %> Active</p>
    <p>File: <input type="file" name="File" /></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<p><%= Html.ActionLink("Back to List", "IndexOfLegislative") %></p>
