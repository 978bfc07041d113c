<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<News>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Create New", "CreateLeisureLifeNews") %></p>
<% Html.RenderPartial("NewsTable", Model); %>
</asp:Content>
