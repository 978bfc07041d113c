/*
 * Covers menu administration on the shared site: a site root menu and child, new menu types,
 * validation failures, editing and deleting, and community and board menus, which are kept apart
 * by list and by the selected community. One helper builds every menu form, and ids are read back
 * from the database by menu name.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class MenuTests
    {
        private readonly Site _site;

        public MenuTests(Site site)
        {
            _site = site;
        }

        private static string[] Menu(string name, string parentId, string type, string newType, string communityId = "")
        {
            // An empty parentId marks the menu as a root and sends ParentMenuId empty; an empty
            // Type together with a NewType asks for a new type.
            return new[] { "CommunityId", communityId, "MenuName", name, "Link", "/" + name, "SortOrder", "1", "Desc", "", "Active", "true",
                "IsRoot", parentId == "" ? "true" : "false", "ParentMenuId", parentId, "Type", type, "NewType", newType, "IsRedirectToView", "true" };
        }

        private int IdOf(string name)
        {
            using (var db = _site.Db()) return db.Menus.Single(m => m.MenuName == name).MenuId;
        }

        [Fact]
        public void SiteMenusAreCreatedListedEditedAndDeleted()
        {
            var admin = _site.Admin();
            string root = _site.Unique("Root"), child = _site.Unique("Child"), type = _site.Unique("type");
            Assert.EndsWith("/Menu", admin.Post("/Menu/Create", Menu(root, "", "", type)).Location);
            admin.Post("/Menu/Create", Menu(child, IdOf(root).ToString(), type, ""));

            string index = admin.Get("/Menu").Body;
            Assert.Contains("<td><b>" + root + "</b></td>", index);
            Assert.Contains("<td>-- " + child + "</td>", index);
            // The root is listed in bold before its child, and the child is indented with --.
            Assert.True(index.IndexOf(root) < index.IndexOf(child));
            Assert.Contains("<option value=\"" + type + "\">", admin.Get("/Menu/Create").Body);
            // A post with only a name must fail validation yet still offer the type created above,
            // so the type list is rebuilt for the failed form.
            string failed = admin.Post("/Menu/Create", "MenuName", _site.Unique("NoRoot")).Body;
            Assert.Contains("validation-summary-errors", failed);
            Assert.Contains("<option value=\"" + type + "\">", failed);

            admin.Post("/Menu/Edit/" + IdOf(child), Menu(child + "x", IdOf(root).ToString(), type, ""));
            Assert.Contains("-- " + child + "x", admin.Get("/Menu").Body);

            Assert.Equal(HttpStatusCode.Found, admin.Post("/Menu/Delete/" + IdOf(child + "x")).Status);
            // The renamed child begins with child, so this also shows the renamed menu is gone.
            Assert.DoesNotContain(child, admin.Get("/Menu").Body);
        }

        [Fact]
        public void CommunityAndBoardMenusBelongToTheChosenCommunity()
        {
            var admin = _site.Admin();
            int oak = _site.CreateCommunity(admin, _site.Unique("MenuOak"), null, null);
            int elm = _site.CreateCommunity(admin, _site.Unique("MenuElm"), null, null);
            string main = _site.Unique("Main"), board = _site.Unique("Board");

            admin.SelectCommunity(oak);
            Assert.Contains("name=\"CommunityId\" value=\"" + oak + "\"", admin.Get("/CommunityMenu/Create").Body);
            admin.Post("/CommunityMenu/Create", Menu(main, "", "", "", oak.ToString()));
            admin.Post("/CommunityMenu/CreateBoardMenu", Menu(board, "", "", "", oak.ToString()));
            string mainList = admin.Get("/CommunityMenu").Body, boardList = admin.Get("/CommunityMenu/IndexBoardMenu").Body;
            Assert.Contains("<b>" + main + "</b>", mainList);
            Assert.DoesNotContain(board, mainList);
            Assert.Contains("<b>" + board + "</b>", boardList);
            Assert.DoesNotContain(main, boardList);

            int boardId = IdOf(board);
            using (var db = _site.Db())
            {
                // The type is set to ArchBoardMenu directly in the database while the edit below
                // posts an empty Type, and the stored type must survive that edit.
                db.Menus.Single(m => m.MenuId == boardId).Type = "ArchBoardMenu";
                db.SubmitChanges();
            }
            admin.Post("/CommunityMenu/EditBoardMenu/" + boardId, Menu(board, "", "", "", oak.ToString()));
            using (var db = _site.Db()) Assert.Equal("ArchBoardMenu", db.Menus.Single(m => m.MenuId == boardId).Type);

            admin.SelectCommunity(elm);
            // With Elm selected, neither list may show Oak's menus.
            Assert.DoesNotContain(main, admin.Get("/CommunityMenu").Body);
            Assert.DoesNotContain(board, admin.Get("/CommunityMenu/IndexBoardMenu").Body);
        }
    }
}
