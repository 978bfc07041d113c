<%@ Application Codebehind="Global.asax.cs" Inherits="MVCWeb.MvcApplication" Language="C#" %>
