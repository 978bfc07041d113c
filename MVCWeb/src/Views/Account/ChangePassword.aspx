<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>New passwords need at least <%= ViewData["PasswordLength"] %> characters.</p>
<%= Html.ValidationSummary() %>
<form method="post" action="">
    <p>Current password: <%= Html.Password("currentPassword") %></p>
    <p>New password: <%= Html.Password("newPassword") %></p>
    <p>Confirm new password: <%= Html.Password("confirmPassword") %></p>
    <input type="submit" value="Change Password" />
</form>
</asp:Content>
