<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% Html.RenderPartial("MenuForm", Model); %>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
</asp:Content>
