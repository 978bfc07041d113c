<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MVCWeb.Models.ViewData.DocumentNewViewData>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<form method="post" action="" enctype="multipart/form-data">
    <p>Name: <%= Html.TextBox("Name") %></p>
    <p>Description: <%= Html.TextBox("Desc") %></p>
    <p>Category: <%= Html.DropDownList("DocParentCategoryId", new SelectList(Model.Categories, "DocCategoryId", "Category")) %>
        sub category: <select name="DocCategoryId" id="DocCategoryId"><option value="" data-parent="">(none)</option>
    <% foreach (var item in (CascadingSelectList)ViewData["DocCategoryId"]) { %>
        <option value="<%= item.Value %>" data-parent="<%= item.ParentKey %>"><%= Html.Encode(item.Text) %></option>
    <% } %></select></p>
    <p><%= Html.CheckBox("Active", true) %> Active</p>
    <p>File: <input type="file" name="File" /></p>
    <button type="submit" name="IsSaveNew" value="false">Save</button>
    <button type="submit" name="IsSaveNew" value="true">Save and upload another</button>
</form>
<script>
    var parent = document.getElementById("DocParentCategoryId"), child = document.getElementById("DocCategoryId");
    function cascade() { for (var i = 1; i < child.options.length; i++) child.options[i].hidden = child.options[i].getAttribute("data-parent") != parent.value; child.value = ""; }
    parent.onchange = cascade; cascade();
</script>
</asp:Content>
