<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<form method="post" action="">
    <p><%= Html.ListBox("AttenderUsers") %></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
</asp:Content>
