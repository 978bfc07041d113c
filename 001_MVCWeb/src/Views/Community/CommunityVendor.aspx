<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Ads>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% Html.RenderPartial("CommunityPortal"); %>

<ul>
<% foreach (var a in Model) { var links = a.VendorCommunityAds.Where(v => v.CommunityId == (int)ViewData["CommunityId"]).ToList(); if (links.Count == 0) continue; %>
    <li><%= Html.Encode(a.Type) %>: <%= Html.Encode(string.Join(", ", links.Select(v => v.Vendor.VendorName).ToArray())) %></li>
<% } %>
</ul>
</asp:Content>
