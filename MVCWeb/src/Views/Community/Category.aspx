<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% Html.RenderPartial("CommunityPortal"); %>
<%= Html.ValidationSummary() %>
<p>Welcome to <%= Html.Encode(ViewData["CommunityName"]) %>.</p>
</asp:Content>
