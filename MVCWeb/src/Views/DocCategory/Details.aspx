<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Category <%= Html.Encode(ViewContext.RouteData.Values["id"]) %></p>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
</asp:Content>
