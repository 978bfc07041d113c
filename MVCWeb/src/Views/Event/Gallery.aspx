<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<EventPictureGallery>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% foreach (var p in Model) { %>
    <p><img src="<%= Html.Encode(p.ImagePath) %>" alt="" /><br /><%= Html.Encode(p.Caption) %></p>
<% } %>
</asp:Content>
