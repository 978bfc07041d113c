<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<DocCategory>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<%= ViewData["CommunityImgUrl"] %><% Html.RenderPartial("DocCategoryDocs", Model); %>
</asp:Content>
