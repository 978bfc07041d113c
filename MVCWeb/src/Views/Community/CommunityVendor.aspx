<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Ads>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% Html.RenderPartial("CommunityPortal"); %>

<ul>
<% foreach (var a in Model) { if (a.VendorCommunityAds.Count == 0) continue; %>
    <li><%= Html.Encode(a.Type) %>: <%= Html.Encode(string.Join(", ", a.VendorCommunityAds.Select(v => v.Vendor.VendorName).ToArray())) %></li>
<% } %>
</ul>
</asp:Content>
