<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MVCWeb.Models.ViewData.NewsNewViewData>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<%= ViewData["CommunityImgUrl"] %>
<h2><%= Model.News.Title %></h2>
<h3><%= Model.News.SubTitle %></h3>
<% if (!string.IsNullOrEmpty(Model.News.ImageUrl)) { %><p><img src="<%= Html.Encode(Model.News.ImageUrl) %>" alt="" /></p><% } %>
<p><%= Model.News.Description %></p>
<p><%= Model.News.PublishedDate %></p>
<p><%= Html.ActionLink("Print", "Print", new { id = Model.News.NewsId }) %></p>
</asp:Content>
