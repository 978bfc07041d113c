<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Home owners and board members: <%= Html.ActionLink("log in to your community", "LogOn", "Account") %>.</p>
</asp:Content>
