<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<Event>" %>
<% if (Model != null) { %>
<form method="post" action="">
    <p>Name: <%= Html.TextBox("Name", Model.Name) %></p>
    <p>Date: <%= Html.TextBox("EventDate", Model.EventDate) %></p>
    <p>Type: <%= Html.DropDownList("EventType", (SelectList)ViewData["EventTypes"], "") %> or new type: <%= Html.TextBox("NewEventType") %></p>
    <p><%= Html.CheckBox("Active", Model.Active) %> Active <%= Html.CheckBox("MustNotify", Model.MustNotify) %> Must notify</p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<% } %>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
