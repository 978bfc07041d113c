<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<Vendor>" %>
<%= Html.ValidationSummary() %>
<form method="post" action="" enctype="multipart/form-data">
    <p>Vendor name: <%= Html.TextBox("VendorName", Model == null ? "" : Model.VendorName) %></p>
    <p>Logo: <input type="file" name="Logo" /></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
