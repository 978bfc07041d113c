<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>We manage home owner communities: their finances, maintenance, vendors and meetings, with a portal for each community.</p>
</asp:Content>
