<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<Doc>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Name: <a href="<%= Html.Encode(Model.URLLink) %>"><%= Html.Encode(Model.Name) %></a></p>
<p>Description: <%= Html.Encode(Model.Desc) %></p>
<p>Size: <%= FileHelper.GetFileSize(Model.Size) %> KB, modified <%= Model.ModifiedDate %>, <%= Model.Active ? "active" : "inactive" %></p>
</asp:Content>
