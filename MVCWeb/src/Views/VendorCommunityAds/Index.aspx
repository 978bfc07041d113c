<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<VendorCommunityAds>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Create New", "Create") %> | <%= Html.ActionLink("Setup for several communities", "Setup") %></p>
<table>
    <tr><th>Vendor</th><th>Ad</th><th>Community</th><th>Active</th><th>Started</th><th>Ended</th><th></th></tr>
<% foreach (var x in Model) { var keys = new { vendorId = x.VendorId, communityId = x.CommunityId, adsId = x.AdsId }; %>
    <tr><td><%= x.VendorId %></td><td><%= x.AdsId %></td><td><%= x.CommunityId %></td><td><%= x.Active %></td><td><%= x.Started %></td><td><%= x.Ended %></td>
        <td><%= Html.ActionLink("Edit", "Edit", keys) %> <form method="post" action="<%= Url.Action("Delete", keys) %>" style="display:inline"><input type="submit" value="Delete" /></form></td></tr>
<% } %>
</table>
</asp:Content>
