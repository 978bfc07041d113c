<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Ads>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% Html.RenderPartial("CommunityPortal"); %>

<ul>
<% foreach (var a in Model) { %>
    <li><%= Html.Encode(a.Type) %>: <% foreach (var v in a.VendorCommunityAds) { %>vendor <%= v.VendorId %> <% } %></li>
<% } %>
</ul>
</asp:Content>
