<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MVCWeb.Models.ViewData.NewsNewViewData>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% ViewData["FormAction"] = Url.Action("Create"); ViewData["Type"] = "LeisureLifeNews"; Html.RenderPartial("NewsForm", Model, ViewData); %>
</asp:Content>
