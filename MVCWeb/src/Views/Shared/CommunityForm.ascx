<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<MVCWeb.Models.ViewData.CommunityNewViewData>" %>
<%= Html.ValidationSummary() %>
<% if (Model != null) { var c = Model.Community ?? new Community(); %>
<form method="post" action="" enctype="multipart/form-data">
    <p>Name: <%= Html.TextBox("Name", c.Name) %></p>
    <p>Company: <%= Html.DropDownList("CompanyId", new SelectList(Model.Companies, "CompanyId", "Name", c.CompanyId)) %></p>
    <p>Owner: <%= Html.DropDownList("UserId", new SelectList(Model.Users, "UserId", "LogInID", c.UserId), "") %>
        or new owner login id <%= Html.TextBox("NewUserId", "") %> password <%= Html.Password("NewUserPassword", "") %></p>
    <p>Manager: <%= Html.DropDownList("ManagerId", new SelectList(Model.Managers, "UserId", "LogInID", c.ManagerId), "") %>
        or new manager login id <%= Html.TextBox("NewManagerId", "") %> password <%= Html.Password("NewManagerPassword", "") %></p>
    <p>Image: <input type="file" name="Image" /></p>
    <button type="submit" name="IsRedirectToView" value="true">Save</button>
    <button type="submit" name="IsRedirectToView" value="false">Save and stay</button>
</form>
<% } %>
<p><%= Html.ActionLink("Back to List", "Index") %></p>
