<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<div><%= ViewData["CommunityImgUrl"] %></div>
<div id="portal">
    <%= Html.ActionLink("Welcome", "Category", "Community") %> | <%= Html.ActionLink("Documents", "AdminCategory", "Community", new { id = ViewData["CommunityId"] }, null) %> |
    <%= Html.ActionLink("Preferred Vendors", "CommunityVendor", "Community") %> | <%= Html.ActionLink("News", "CommunityNews", "Community") %> |
    <%= Html.ActionLink("Contacts", "CommunityContacts", "Community") %> | <%= Html.ActionLink("Events", "EventList", "Event") %> |
    <%= Html.ActionLink("Comming Event", "CommingEvent", "Community") %> | <%= Html.ActionLink("Architecture Design", "ArchitectureDesign", "Community") %>
    <% if (ViewData["CommunityId"] != null) { %> |
    <%= Html.ActionLink("Home", "Home", "Community", new { id = ViewData["CommunityId"] }, null) %> | <%= Html.ActionLink("Utility Ref", "UtilityRef", "Community", new { id = ViewData["CommunityId"] }, null) %> |
    <%= Html.ActionLink("Resource Info", "ResourceInfo", "Community", new { id = ViewData["CommunityId"] }, null) %>
    <% } %>
</div>
