<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Passwords need at least <%= ViewData["PasswordLength"] %> characters.</p>
<%= Html.ValidationSummary() %>
<form method="post" action="">
    <p>User name: <%= Html.TextBox("userName") %></p>
    <p>Email: <%= Html.TextBox("email") %></p>
    <p>Password: <%= Html.Password("password") %></p>
    <p>Confirm password: <%= Html.Password("confirmPassword") %></p>
    <input type="submit" value="Register" />
</form>
</asp:Content>
