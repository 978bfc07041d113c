<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<%= Html.ValidationSummary() %>
<form method="post" action="<%= Url.Action("LogOn", "Account") %>">
    <input type="hidden" name="returnUrl" value="<%= Html.Encode(Request.QueryString["ReturnUrl"]) %>" />
    <p>User name: <%= Html.TextBox("userName") %></p>
    <p>Password: <%= Html.Password("password") %></p>
    <p><%= Html.CheckBox("rememberMe") %> Remember me</p>
    <input type="submit" value="Log On" />
</form>
<p><%= Html.ActionLink("Register", "Register") %></p>
</asp:Content>
