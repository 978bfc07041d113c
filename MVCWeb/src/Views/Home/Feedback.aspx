<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<p>Tell us how we are doing: write to <a href="mailto:<%= Html.Encode(System.Configuration.ConfigurationManager.AppSettings["FeedbackMail"]) %>"><%= Html.Encode(System.Configuration.ConfigurationManager.AppSettings["FeedbackMail"]) %></a>.</p>
</asp:Content>
