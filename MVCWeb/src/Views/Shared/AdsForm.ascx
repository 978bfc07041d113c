<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<Ads>" %>
<%= Html.ValidationSummary() %>
<form method="post" action="">
    <p>Type: <%= Html.TextBox("Type", Model == null ? "" : Model.Type) %></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
