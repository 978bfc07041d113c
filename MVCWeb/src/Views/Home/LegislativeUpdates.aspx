<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<Doc>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<ul>
<% foreach (var d in Model) { %>
    <li><a href="<%= Html.Encode(d.URLLink) %>"><%= Html.Encode(d.Name) %></a> (<%= FileHelper.GetFileSize(d.Size) %> KB) <%= Html.Encode(d.Desc) %></li>
<% } %>
</ul>
</asp:Content>
