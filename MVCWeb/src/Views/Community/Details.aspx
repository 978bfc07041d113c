<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<Community>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% if (Model != null) { %>
<p>Name: <%= Html.Encode(Model.Name) %></p>
<p>Company: <%= Model.CompanyId %> Owner: <%= Model.UserId %> Manager: <%= Model.ManagerId %></p>
<p>Status: <%= Model.Active ? "Active" : "Inactive" %> Visitors: <%= Model.VisitorCount %></p>
<% if (!string.IsNullOrEmpty(Model.ImgUrl)) { %><p><img src="<%= Html.Encode(Url.Content("~/" + Model.ImgUrl)) %>" alt="" /></p><% } %>
<p><%= Html.ActionLink("Edit", "Edit", new { id = Model.CommunityId }) %></p>
<% } %>
<p><%= Html.ActionLink("Back to List", "AdminList") %></p>
</asp:Content>
