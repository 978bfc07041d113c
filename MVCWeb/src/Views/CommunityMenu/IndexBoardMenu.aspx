<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<IEnumerable<MVCWeb.Models.Menu>>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% Html.RenderPartial("MenuList", Model, new ViewDataDictionary { { "CreateAction", "CreateBoardMenu" }, { "EditAction", "EditBoardMenu" } }); %>
</asp:Content>
