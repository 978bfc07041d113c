<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<Event>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Name: <%= Html.Encode(Model.Name) %></p>
<p>Date: <%= Model.EventDate %> Type: <%= Html.Encode(Model.EventType) %></p>
<p><%= Html.ActionLink("Pictures", "Gallery", new { id = Model.EventId }) %></p>
</asp:Content>
