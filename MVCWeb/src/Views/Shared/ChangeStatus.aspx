<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>The status has been changed.</p>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
</asp:Content>
