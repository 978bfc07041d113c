<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<EventPictureGallery>" %>
<%= Html.ValidationSummary() %>
<form method="post" action="" enctype="multipart/form-data">
    <p>Caption: <%= Html.TextBox("Caption", Model.Caption) %></p>
    <p>Picture: <input type="file" name="Picture" /></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
