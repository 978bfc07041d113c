<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<form method="post" action="">
<% foreach (var f in new[] { "FullName", "Address", "LotNumber", "Phone", "Email" }) { %>
    <p><%= f %>: <%= Html.TextBox(f) %></p>
<% } %>
    <p>Comment: <%= Html.TextArea("Comment") %></p>
    <input type="submit" value="Send" />
</form>
</asp:Content>
