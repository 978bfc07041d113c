<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MVCWeb.Models.ViewData.VendorCommunityAdsNewViewData>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% ViewData["Setup"] = true; Html.RenderPartial("VendorCommunityAdsForm", Model, ViewData); %>
</asp:Content>
