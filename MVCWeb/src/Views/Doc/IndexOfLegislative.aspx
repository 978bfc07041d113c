<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<DocCategory>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p><%= Html.ActionLink("Upload a legislative document", "CreateLegislativeDoc") %></p>
<% foreach (var c in Model) { foreach (var d in c.Docs) { %>
    <p><a href="<%= Html.Encode(d.URLLink) %>"><%= Html.Encode(d.Name) %></a> (<%= FileHelper.GetFileSize(d.Size) %> KB) <%= Html.ActionLink("Edit", "EditLegislativeDoc", new { id = d.DocId }) %></p>
<% } } %>
</asp:Content>
