/*
 * Checks community administration end to end: creating a community with owner and manager logins
 * and an image, validation on create and edit, paging of the admin list, editing fields, passwords
 * and owner, status change, and contacts and documents. HTTP requests go through Browser, and
 * _site.Db() gives a LINQ to SQL data context that the tests use to read stored values or insert
 * rows directly. PostFiles takes alternating name and value pairs, then an optional file field and
 * its bytes. Names from _site.Unique keep the data of each test apart in the shared database.
 */
using System;
using System.Linq;
using System.Net;
using MVCWeb.Models;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class CommunityTests
    {
        private readonly Site _site;

        public CommunityTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void OwnerAndManagerOfANewCommunitySeeItsWelcomePageWithTheResizedImage()
        {
            var admin = _site.Admin();
            string name = _site.Unique("Oak"), owner = _site.Unique("own"), manager = _site.Unique("man");
            // An 800 by 600 JPEG is uploaded, and both users must see it at a width of 200.
            _site.CreateCommunity(admin, name, owner, manager, Repo.Jpeg(800, 600), "logo.jpeg");

            foreach (string user in new[] { owner, manager })
            {
                var browser = new Browser(_site);
                browser.LogOn(user, "secret1");
                string page = browser.Get("/Community/Category").Body;
                Assert.Contains("Welcome to " + name, page);
                using (var image = browser.Image(Html.ImageSource(page, "/Uploads/Images/Communities/")))
                {
                    Assert.Equal(200, image.Width);
                }
            }
            // The administrator is redirected to the admin list instead of a welcome page.
            Assert.EndsWith("/Community/AdminList", admin.Get("/Community/Category").Location);
        }

        [Fact]
        public void AnExistingLoginIdOrAShortPasswordIsRefused()
        {
            var admin = _site.Admin();
            string owner = _site.Unique("dup");
            int id = _site.CreateCommunity(admin, _site.Unique("First"), owner, null);
            // The null file arguments send the form without any file part; reusing an owner's
            // login for a second community must be refused.
            var page = admin.PostFiles("/Community/Create", new[] { "Name", "Second", "CompanyId", "1", "NewUserId", owner, "NewUserPassword", "secret1",
                "NewManagerId", "", "NewManagerPassword", "", "IsRedirectToView", "true" }, null, null);
            Assert.Contains("New User Login Id has been exists", page.Body);

            foreach (string action in new[] { "/Community/Create", "/Community/Edit/" + id })
            {
                // A three-character password fails validation on both create and edit, and the
                // form must come back keeping the typed Name.
                page = admin.PostFiles(action, new[] { "Name", "Third", "CompanyId", "1", "NewUserId", _site.Unique("short"), "NewUserPassword", "abc",
                    "NewManagerId", "", "NewManagerPassword", "", "IsRedirectToView", "true" }, null, null);
                Assert.Contains("validation-summary-errors", page.Body);
                Assert.Contains("value=\"Third\"", page.Body);
            }
        }

        [Fact]
        public void AdminListPagesAtTen()
        {
            var admin = _site.Admin();
            for (int i = 0; i < 11; i++) _site.CreateCommunity(admin, _site.Unique("Page"), null, null);
            int total;
            using (var db = _site.Db()) total = db.Communities.Count();
            // The page count is total divided by ten, rounded up. For example, 23 communities give
            // (23 + 9) / 10 = 3 pages, and the last page has 23 - 20 = 3 rows. The total is read
            // from the database because other tests add communities too.
            int pages = (total + 9) / 10;

            string first = admin.Get("/Community/AdminList").Body;
            // Splitting on the link text gives one more piece than there are links, so a result of
            // 10 means ten Details links.
            Assert.Equal(10, first.Split(new[] { "/Community/Details/" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("Page 1 of " + pages, first);
            string last = admin.Get("/Community/AdminList?page=" + pages).Body;
            Assert.Equal(total - (pages - 1) * 10, last.Split(new[] { "/Community/Details/" }, StringSplitOptions.None).Length - 1);
            Assert.DoesNotContain(">Next<", last);
        }

        [Fact]
        public void EditTakesTheFieldsAPasswordAndANewOwnerAndChangeStatusFlipsActive()
        {
            var admin = _site.Admin();
            string owner = _site.Unique("pw");
            int id = _site.CreateCommunity(admin, _site.Unique("Reset"), owner, null, Repo.Png(300, 300));
            int? ownerId;
            string image;
            // The owner's id is reposted as UserId in the edits below, and the stored image path
            // is requested after the edit.
            using (var db = _site.Db())
            {
                var community = db.Communities.Single(c => c.CommunityId == id);
                ownerId = community.UserId;
                image = community.ImgUrl;
            }

            // A browser posts the file field empty when no new image is chosen.
            Assert.Equal(HttpStatusCode.Found, admin.PostFiles("/Community/Edit/" + id, new[] { "Name", "Renamed", "CompanyId", "1", "UserId", ownerId.ToString(), "ManagerId", "",
                "NewUserId", "", "NewUserPassword", "changed1", "NewManagerId", "", "NewManagerPassword", "", "IsRedirectToView", "true" }, new[] { "Image", "" }, new byte[0]).Status);
            // The edit sent an empty file, and the old image must still be served.
            Assert.Equal(HttpStatusCode.OK, admin.Get("/" + image).Status);
            // With NewUserId empty, NewUserPassword resets the current owner's password: the old
            // one is refused and the new one accepted.
            Assert.Equal(HttpStatusCode.OK, new Browser(_site).LogOn(owner, "secret1").Status);
            Assert.Equal(HttpStatusCode.Found, new Browser(_site).LogOn(owner, "changed1").Status);

            string successor = _site.Unique("next");
            // A filled NewUserId makes a new owner login, which must then see the renamed
            // community.
            admin.PostFiles("/Community/Edit/" + id, new[] { "Name", "Renamed", "CompanyId", "1", "UserId", ownerId.ToString(), "ManagerId", "",
                "NewUserId", successor, "NewUserPassword", "secret1", "NewManagerId", "", "NewManagerPassword", "", "IsRedirectToView", "true" }, null, null);
            var next = new Browser(_site);
            next.LogOn(successor, "secret1");
            Assert.Contains("Welcome to Renamed", next.Get("/Community/Category").Body);

            // A single ChangeStatus call must leave Active false.
            admin.Post("/Community/ChangeStatus/" + id);
            using (var db = _site.Db())
            {
                var community = db.Communities.Single(c => c.CommunityId == id);
                Assert.Equal("Renamed", community.Name);
                Assert.False(community.Active);
            }
        }

        [Fact]
        public void ContactsAndDocumentsShowToTheOwner()
        {
            var admin = _site.Admin();
            string owner = _site.Unique("con"), contacts = _site.Unique("Call 555 ");
            int id = _site.CreateCommunity(admin, _site.Unique("Contacts"), owner, null);
            admin.SelectCommunity(id);
            // Before any contacts are saved, the edit page prompts for data.
            Assert.Contains("Please enter data", admin.Get("/Community/EditContacts").Body);
            admin.Post("/Community/EditContacts", "Body", contacts);

            int categoryId;
            using (var db = _site.Db())
            {
                var category = new DocCategory { Category = _site.Unique("Rules"), ParentDocCategoryId = 0, Active = true };
                // Linking the new category through the association makes SubmitChanges insert the
                // category along with the document. The first submit gives the document its
                // generated DocId, which the CommunityDoc row needs, hence two submits.
                var doc = new Doc { Name = _site.Unique("Bylaws"), URLLink = "/Uploads/bylaws.pdf", Size = 2048, DocCategory = category };
                db.Docs.InsertOnSubmit(doc);
                db.SubmitChanges();
                db.CommunityDocs.InsertOnSubmit(new CommunityDoc { CommunityId = id, DocId = doc.DocId });
                db.SubmitChanges();
                categoryId = category.DocCategoryId;
            }

            var browser = new Browser(_site);
            browser.LogOn(owner, "secret1");
            Assert.Contains(contacts, browser.Get("/Community/CommunityContacts").Body);
            Assert.EndsWith("/Community/List?categoryId=2", browser.Get("/Community/Ref/" + id).Location);
            Assert.Contains("href=\"/Community/AdminCategory/" + id + "\"", admin.Get("/Community/Home/" + id).Body);
            string list = browser.Get("/Community/List?categoryId=" + categoryId).Body;
            Assert.Contains("<a href=\"/Uploads/bylaws.pdf\">Bylaws", list);
            // Size 2048 is shown as 2048 / 1024 = 2 KB with two decimals.
            Assert.Contains("(2.00 KB)", list);
            // A category id 1000 beyond the new one must not list the document.
            Assert.DoesNotContain("Bylaws", browser.Get("/Community/List?categoryId=" + (categoryId + 1000)).Body);
        }
    }
}
