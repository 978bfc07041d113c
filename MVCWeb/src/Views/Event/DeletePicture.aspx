<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>The picture has been deleted.</p>
<p><%= Html.ActionLink("Back to Events", "Index") %></p>
</asp:Content>
