<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<MVCWeb.Models.ViewData.VendorCommunityAdsNewViewData>" %>
<%= Html.ValidationSummary() %>
<% if (Model != null) { var x = Model.VendorCommunityAds; %>
<form method="post" action="">
    <input type="hidden" name="vId" value="<%= x.VendorId %>" />
    <input type="hidden" name="aId" value="<%= x.AdsId %>" />
    <input type="hidden" name="CommunityId" value="<%= Session["CommunityId"] %>" />
    <p>Vendor: <%= Html.DropDownList("VendorId", new SelectList(Model.VendorList, "VendorId", "VendorName", x.VendorId)) %></p>
    <p>Ad: <%= Html.DropDownList("AdsId", new SelectList(Model.AdsList, "AdsId", "Type", x.AdsId)) %></p>
    <% if ((bool?)ViewData["Setup"] == true) { %><p>Communities (ids, comma separated): <%= Html.TextBox("CommunityList") %></p><% } %>
    <p><%= Html.CheckBox("Active", x.Active) %> Active</p>
    <p>Started: <%= Html.TextBox("Started", x.Started) %> Ended: <%= Html.TextBox("Ended", x.Ended) %></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<% } %>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
