<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MVCWeb.Models.Content>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<form method="post" action="">
    <p><%= Html.TextArea("Body", HttpUtility.HtmlDecode(Model.Body), 15, 80, null) %></p>
    <input type="submit" value="Save" />
</form>
</asp:Content>
