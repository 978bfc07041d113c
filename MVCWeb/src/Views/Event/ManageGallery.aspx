<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<EventPictureGallery>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Add a picture", "CreatePicture", new { id = ViewData["EventId"] }) %> | <%= Html.ActionLink("Gallery", "Gallery", new { id = ViewData["EventId"] }) %></p>
<% foreach (var p in Model) { %>
    <p><img src="<%= Html.Encode(p.ThumbnailPath) %>" alt="" width="100" /> <%= Html.Encode(p.Caption) %>
        <%= Html.ActionLink("Edit", "EditPicture", new { id = p.GalleryId }) %> <form method="post" action="<%= Url.Action("DeletePicture", new { id = p.GalleryId }) %>" style="display:inline"><input type="submit" value="Delete" /></form></p>
<% } %>
</asp:Content>
