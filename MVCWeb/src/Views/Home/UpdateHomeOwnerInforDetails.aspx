<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<HomeOwnerInformation>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Full name: <%= Html.Encode(Model.FullName) %></p>
<p>Community: <%= Model.CommunityId %></p>
<p>Address: <%= Html.Encode(Model.Address) %></p>
<p>Lot number: <%= Html.Encode(Model.LotNumber) %></p>
<p>Phone: <%= Html.Encode(Model.Phone) %></p>
<p>Email: <%= Html.Encode(Model.Email) %></p>
<p>Comment: <%= Model.Comment %></p>
<p><%= Html.ActionLink("Back to list", "UpdateHomeOwnerInforManager") %></p>
</asp:Content>
