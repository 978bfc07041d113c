<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<System.Web.Mvc.HandleErrorInfo>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>Sorry, an error occurred while processing your request.</h2>
    <% if (Model != null) { %><p><%= Html.Encode(Model.ControllerName + "/" + Model.ActionName + ": " + Model.Exception.Message) %></p><% } %>
</asp:Content>
