/*
 * Checks the home pages of the shared site: the public pages, the staff text an administrator
 * saves, useful links and news read from the database, clearing the chosen community, and the
 * home-owner information form from the owner's and the manager's side. Some tests seed rows
 * directly through the site database before browsing.
 */
using System;
using System.Linq;
using System.Net;
using MVCWeb.Models;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class HomeTests
    {
        private readonly Site _site;

        public HomeTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void PublicPagesShowTheirTitles()
        {
            // A new Browser is not logged on, so these pages must render for a visitor, and the
            // client page must link to the logon page.
            var visitor = new Browser(_site);
            Assert.Contains("<h2>About MelveTor</h2>", visitor.Get("/Home/About").Body);
            Assert.Contains("<h2>FAQ's</h2>", visitor.Get("/Home/FAQs").Body);
            Assert.Contains("/Account/LogOn", visitor.Get("/Home/Client").Body);
            string home = visitor.Get("/").Body;
            Assert.Contains("Welcome.jpg", home);
            Assert.Contains("<title>Home Page - MelveTor Management</title>", home);
            Assert.Equal(HttpStatusCode.OK, visitor.Get("/Images/Welcome.jpg").Status);
        }

        [Fact]
        public void StaffBodySavedByEditStaffsShowsOnStaffs()
        {
            using (var db = _site.Db())
            {
                // Two STAFF rows are seeded, one for company 1 and one for company 2, so the test
                // shows that Staffs and EditStaffs both read back the text saved next, not either
                // seeded row.
                db.Contents.InsertOnSubmit(new Content { Title = "Staff", Body = "newer row", CompanyId = 1, ContentType = "STAFF", Active = true });
                db.Contents.InsertOnSubmit(new Content { Title = "Staff", Body = "other company", CompanyId = 2, ContentType = "STAFF", Active = true });
                db.SubmitChanges();
            }
            var admin = _site.Admin();
            // The saved body contains markup, and both pages must show it HTML-encoded; a redirect
            // (302) marks a successful save.
            Assert.Equal(HttpStatusCode.Found, admin.Post("/Home/EditStaffs", "Body", "Jane Doe <manager>").Status);
            Assert.Contains("Jane Doe &lt;manager&gt;", new Browser(_site).Get("/Home/Staffs").Body);
            Assert.Contains("Jane Doe &lt;manager&gt;</textarea>", admin.Get("/Home/EditStaffs").Body);
        }

        [Fact]
        public void UsefulLinksAndCompanyNewsShowFromTheDatabase()
        {
            string link = _site.Unique("Link"), active = _site.Unique("Active"), inactive = _site.Unique("Hidden");
            using (var db = _site.Db())
            {
                db.Menus.InsertOnSubmit(new Menu { MenuName = link, Link = "http://example.org/" + link, Type = "UsefulLink", Active = true });
                // Both news items belong to company 1, but only the active one may appear on the
                // public news page.
                db.News.InsertOnSubmit(new News { Title = active, CompanyId = 1, Active = true, PublishedDate = DateTime.Now });
                db.News.InsertOnSubmit(new News { Title = inactive, CompanyId = 1, Active = false, PublishedDate = DateTime.Now });
                db.SubmitChanges();
            }
            var visitor = new Browser(_site);
            Assert.Contains("<a href=\"http://example.org/" + link + "\">" + link + "</a>", visitor.Get("/Home/UsefulLink").Body);
            string news = visitor.Get("/Home/News").Body;
            Assert.Contains(active, news);
            Assert.DoesNotContain(inactive, news);
        }

        [Fact]
        public void ClearCacheForgetsTheChosenCommunity()
        {
            var admin = _site.Admin();
            admin.SelectCommunity(_site.CreateCommunity(admin, _site.Unique("Clear"), null, null));
            Assert.Equal(HttpStatusCode.OK, admin.Get("/Home/UpdateHomeOwnerInforManager").Status);
            // Before ClearCache the manager page opens; after it, the page redirects to
            // SelectCommunity with itself as returnUrl, so the chosen community has been
            // forgotten.
            admin.Get("/Home/ClearCache");
            Assert.Contains("/SelectCommunity?returnUrl=%2FHome%2FUpdateHomeOwnerInforManager", admin.Get("/Home/UpdateHomeOwnerInforManager").Location);
        }

        [Fact]
        public void HomeOwnerRecordReachesTheManagersListAndDetails()
        {
            var admin = _site.Admin();
            string owner = _site.Unique("ho"), name = _site.Unique("Full Name ");
            int communityId = _site.CreateCommunity(admin, _site.Unique("Home"), owner, null);
            var browser = new Browser(_site);
            browser.LogOn(owner, "secret1");
            // The form is posted by the logged-on owner, and success redirects to the completed
            // page.
            var posted = browser.Post("/Home/UpdateHomeOwnerInfor", "FullName", name, "Address", "1 Oak St", "LotNumber", "7", "Phone", "555", "Email", "h@x.example", "Comment", "<hi>");
            Assert.EndsWith("/Home/UpdateHomeOwnerInforCompleted", posted.Location);

            admin.SelectCommunity(communityId);
            string list = admin.Get("/Home/UpdateHomeOwnerInforManager").Body;
            Assert.Contains(name, list);
            int id;
            using (var db = _site.Db()) id = db.HomeOwnerInformations.Single(h => h.FullName == name).Id;
            // The details must name the owner's community id and show the comment HTML-encoded.
            string details = admin.Get("/Home/UpdateHomeOwnerInforDetails/" + id).Body;
            Assert.Contains("Community: " + communityId, details);
            Assert.Contains("Comment: &lt;hi&gt;", details);
        }
    }
}
