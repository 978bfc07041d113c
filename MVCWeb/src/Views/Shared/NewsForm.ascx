<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<MVCWeb.Models.ViewData.NewsNewViewData>" %>
<%= Html.ValidationSummary() %>
<% if (Model != null) { var n = Model.News; %>
<form method="post" action="<%= ViewData["FormAction"] %>" enctype="multipart/form-data">
    <input type="hidden" name="CommunityId" value="<%= n.NewsId == 0 ? Session["CommunityId"] : n.CommunityId %>" />
    <input type="hidden" name="Type" value="<%= ViewData["Type"] %>" />
    <p>Title: <%= Html.TextBox("Title", HttpUtility.HtmlDecode(n.Title)) %></p>
    <p>Sub title: <%= Html.TextBox("SubTitle", HttpUtility.HtmlDecode(n.SubTitle)) %></p>
    <p>Description: <%= Html.TextArea("Description", HttpUtility.HtmlDecode(n.Description), 10, 80, null) %></p>
    <% if (n.NewsId == 0) { %><p><%= Html.CheckBox("Active", n.Active) %> Active</p><% } %>
    <p>Image: <input type="file" name="Image" /></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<% } %>
