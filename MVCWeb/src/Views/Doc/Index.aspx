<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<%= ViewData["CommunityImgUrl"] %>
<p><%= Html.ActionLink("Documents of the community", "IndexCommunityDoc") %> | <%= Html.ActionLink("Upload a document", "Create") %> | <%= Html.ActionLink("Legislative documents", "IndexOfLegislative") %></p>
</asp:Content>
