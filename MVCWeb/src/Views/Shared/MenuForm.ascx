<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<%  var vd = Model as MVCWeb.Models.ViewData.MenuNewViewData;
    var m = vd != null ? vd.Menu : (Model as MVCWeb.Models.Menu ?? new MVCWeb.Models.Menu());
    var parents = vd != null && vd.Parents != null ? vd.Parents : new List<MVCWeb.Models.Menu>();
    var types = vd != null && vd.Types != null ? vd.Types : new List<MVCWeb.Models.Menu>();
    var communityId = vd != null && vd.Community != null ? vd.Community.CommunityId : m.CommunityId; %>
<%= Html.ValidationSummary() %>
<% if (vd != null && vd.Community != null) { %><p>Community: <%= Html.Encode(vd.Community.Name) %></p><% } %>
<form method="post" action="">
    <input type="hidden" name="CommunityId" value="<%= communityId %>" />
    <p>Name: <%= Html.TextBox("MenuName", m.MenuName) %></p>
    <p>Link: <%= Html.TextBox("Link", m.Link) %></p>
    <p>Sort order: <%= Html.TextBox("SortOrder", m.SortOrder ?? 0) %></p>
    <p>Description: <%= Html.TextBox("Desc", m.Desc) %></p>
    <p><%= Html.CheckBox("Active", m.Active) %> Active</p>
    <p><%= Html.CheckBox("IsRoot", (m.ParentMenuId ?? 0) == 0) %> Root menu, or parent:
        <%= Html.DropDownList("ParentMenuId", new SelectList(parents, "MenuId", "MenuName", m.ParentMenuId), "") %></p>
    <p>Type: <%= Html.DropDownList("Type", new SelectList(types, "Type", "Type", m.Type), "") %> or new type: <%= Html.TextBox("NewType") %></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
