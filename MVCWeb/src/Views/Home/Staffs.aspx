<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MVCWeb.Models.Content>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<div><%= Model == null ? "" : Model.Body %></div>
<% if (Page.User.IsInRole("Administrators")) { %><p><%= Html.ActionLink("Edit", "EditStaffs") %></p><% } %>
</asp:Content>
