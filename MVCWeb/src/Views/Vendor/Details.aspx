<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<Vendor>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Vendor: <%= Html.Encode(Model.VendorName) %></p>
<% if (!string.IsNullOrEmpty(Model.LogoUrl)) { %><p><img src="<%= Html.Encode(Model.LogoUrl) %>" alt="logo" /></p><% } %>
<p><%= Html.ActionLink("Edit", "Edit", new { id = Model.VendorId }) %> | <%= Html.ActionLink("Back to List", "Index") %></p>
</asp:Content>
