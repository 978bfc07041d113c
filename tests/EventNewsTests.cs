/*
 * Exercises events, attendance mail, event picture galleries and news on the shared site. Each
 * test creates and selects its own community as administrator, posts forms, then checks pages,
 * database rows, served files or written mail files. Image tests upload generated PNGs and measure
 * the served image through the administrator's Browser. Failed uploads must return the form with
 * an error message.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using MVCWeb.Models;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class EventNewsTests
    {
        private readonly Site _site;

        public EventNewsTests(Site site)
        {
            _site = site;
        }

        private static string[] Event(string name, string type, string newType)
        {
            // An empty EventType together with a NewEventType asks for a new event type; all other
            // fields are fixed, so callers vary only the name and the types.
            return new[] { "Name", name, "EventDate", "2027-01-05", "EventType", type, "NewEventType", newType, "Active", "true", "MustNotify", "false", "IsRedirectToView", "true" };
        }

        private int EventId(string name)
        {
            // Single throws unless exactly one event has the name, which is why callers pass names
            // made with Unique.
            using (var db = _site.Db()) return db.Events.Single(e => e.Name == name).EventId;
        }

        [Fact]
        public void EventsAreCreatedWithNewTypesAndShownToTheCommunity()
        {
            var admin = _site.Admin();
            string owner = _site.Unique("ev"), name = _site.Unique("Picnic"), type = _site.Unique("Party");
            admin.SelectCommunity(_site.CreateCommunity(admin, _site.Unique("Events"), owner, null));
            Assert.EndsWith("/Event", admin.Post("/Event/Create", Event(name, "", type)).Location);
            // The new type must now be offered as an option on the create form.
            Assert.Contains("<option value=\"" + type + "\">", admin.Get("/Event/Create").Body);
            Assert.Contains(name, admin.Get("/Event").Body);

            var browser = new Browser(_site);
            // The owner account created along with the community logs on with secret1 and must see
            // the event in the community's event list.
            browser.LogOn(owner, "secret1");
            Assert.Contains(name, browser.Get("/Event/EventList").Body);
        }

        [Fact]
        public void AttendantsGetANoticeMail()
        {
            var admin = _site.Admin();
            admin.SelectCommunity(_site.CreateCommunity(admin, _site.Unique("Mail"), null, null));
            string name = _site.Unique("Meeting");
            admin.Post("/Event/Create", Event(name, "", "Meeting"));

            var ids = new string[2];
            string[] users = { _site.Unique("ann"), _site.Unique("bob") };
            for (int i = 0; i < 2; i++)
            {
                // Registration writes a membership row to App_Data/membership.tsv; the row whose
                // second column is the user name holds, in its fifth column, the key that becomes
                // the Guid linking a new User row to that membership.
                new Browser(_site).Post("/Account/Register", "userName", users[i], "email", users[i] + "@example.com", "password", "secret9", "confirmPassword", "secret9");
                string key = File.ReadAllLines(Path.Combine(_site.SiteDir, "App_Data/membership.tsv")).Select(l => l.Split('\t')).Single(f => f[1] == users[i])[4];
                using (var db = _site.Db())
                {
                    var user = new User { LogInID = users[i], MembershipId = new Guid(key) };
                    db.Users.InsertOnSubmit(user);
                    db.SubmitChanges();
                    // UserId is read after SubmitChanges, which fills in the key the database
                    // generated.
                    ids[i] = user.UserId.ToString();
                }
            }
            // Both ids are posted under the same AttenderUsers field, as a multi-select list sends
            // them, and a redirect (302) is expected.
            Assert.Equal(HttpStatusCode.Found, admin.Post("/Event/EventAttendant/" + EventId(name), "AttenderUsers", ids[0], "AttenderUsers", ids[1], "IsRedirectToView", "true").Status);

            string folder = Path.Combine(_site.SiteDir, "App_Data/Mail");
            foreach (string user in users)
            {
                // Each mail is a file under App_Data/Mail; while the folder does not exist yet the
                // lookup returns null.
                Func<string> mail = () => Directory.Exists(folder) ? Directory.GetFiles(folder).Select(File.ReadAllText).FirstOrDefault(m => m.Contains("To: " + user + "@example.com")) : null;
                // Polls up to 20 times at 250 ms, five seconds in all, so a mail written after the
                // response has returned is still found before the assert.
                for (int i = 0; i < 20 && mail() == null; i++) Thread.Sleep(250);
                Assert.Contains("Event Name : " + name, mail());
            }
            // Two attendants are stored, one per posted id.
            using (var db = _site.Db()) Assert.Equal(2, db.EventAttendants.Count(a => a.EventId == EventId(name)));

            // A list box with nobody selected posts no AttenderUsers field.
            Assert.Equal(HttpStatusCode.Found, admin.Post("/Event/EventAttendant/" + EventId(name), "IsRedirectToView", "true").Status);
            using (var db = _site.Db()) Assert.Equal(0, db.EventAttendants.Count(a => a.EventId == EventId(name)));
        }

        [Fact]
        public void GalleryPicturesAreResizedAndShown()
        {
            var admin = _site.Admin();
            admin.SelectCommunity(_site.CreateCommunity(admin, _site.Unique("Gallery"), null, null));
            string name = _site.Unique("Fair");
            admin.Post("/Event/Create", Event(name, "", "Fair"));
            int id = EventId(name);
            // A 1000 by 800 PNG is uploaded; the gallery must serve it at 500 by 400, half the
            // size with the same 5:4 ratio.
            admin.PostFiles("/Event/CreatePicture/" + id, new[] { "Caption", "Fun", "IsRedirectToView", "true" }, new[] { "Picture", "fair.png" }, Repo.Png(1000, 800));

            // An anonymous Browser reads the gallery, so the gallery page must render for a
            // visitor.
            string gallery = new Browser(_site).Get("/Event/Gallery/" + id).Body;
            Assert.Contains("Fun", gallery);
            string picture = Html.ImageSource(gallery, "/Gallery/gallery/");
            using (var image = admin.Image(picture))
            {
                Assert.Equal(500, image.Width);
                Assert.Equal(400, image.Height);
            }
            int galleryId;
            using (var db = _site.Db()) galleryId = db.EventPictureGalleries.Single(g => g.EventId == id).GalleryId;
            var text = new[] { "Picture", "fair.txt" };
            // A text file is rejected on create, and its name appears in the message.
            Assert.Contains("Unsupported image file type: fair.txt", admin.PostFiles("/Event/CreatePicture/" + id, new[] { "Caption", "Text", "IsRedirectToView", "true" }, text, Encoding.UTF8.GetBytes("x")).Body);
            // A failed edit must return the form with the posted caption Renamed still in the
            // Caption field.
            string failed = admin.PostFiles("/Event/EditPicture/" + galleryId, new[] { "Caption", "Renamed", "IsRedirectToView", "true" }, text, Encoding.UTF8.GetBytes("x")).Body;
            Assert.Contains("Unsupported image file type: fair.txt", failed);
            Assert.Contains("value=\"Renamed\"", failed);
            admin.Post("/Event/DeletePicture/" + galleryId);
            // Deleting the picture also removes its image file, so the former src answers 404.
            Assert.Equal(HttpStatusCode.NotFound, admin.Get(picture).Status);
        }

        [Fact]
        public void NewsIsPublishedPrintedAndSwitchedOff()
        {
            var admin = _site.Admin();
            int community = _site.CreateCommunity(admin, _site.Unique("News"), null, null);
            admin.SelectCommunity(community);
            // The title holds markup and a trailing space; the row is later looked up by the
            // HTML-encoded title, so the title is expected to be stored encoded.
            string title = _site.Unique("<Big> news "), company = _site.Unique("Company ");
            Assert.Contains("name=\"CommunityId\" value=\"" + community + "\"", admin.Get("/News/Create").Body);
            admin.PostFiles("/News/Create", new[] { "CommunityId", community.ToString(), "Type", "", "Title", title, "SubTitle", "", "Description", "text", "Active", "true", "IsRedirectToView", "true" },
                new[] { "Image", "news.png" }, Repo.Png(400, 300));
            string encoded = WebUtility.HtmlEncode(title);
            Assert.Contains(encoded, admin.Get("/News").Body);

            int id;
            using (var db = _site.Db()) id = db.News.Single(n => n.Title == encoded).NewsId;
            string detail = new Browser(_site).Get("/News/ViewDetail/" + id).Body;
            Assert.Contains("<h2>" + encoded + "</h2>", detail);
            // The 400 by 300 upload is served from /Uploads/Images/News/ at width 200.
            using (var image = admin.Image(Html.ImageSource(detail, "/Uploads/Images/News/"))) Assert.Equal(200, image.Width);

            // An upload that is no image is reported.
            var noImage = new[] { "Image", "broken.png" };
            string[] fields = { "CommunityId", community.ToString(), "Type", "", "Title", "Broken", "SubTitle", "", "Description", "", "Active", "true", "IsRedirectToView", "true" };
            // A PNG name on one byte of text makes thumbnail creation fail, on create and on edit
            // alike.
            Assert.Contains("Error in create thumbnail", admin.PostFiles("/News/Create", fields, noImage, Encoding.UTF8.GetBytes("x")).Body);
            Assert.Contains("Error in create thumbnail", admin.PostFiles("/News/Edit/" + id, fields, noImage, Encoding.UTF8.GetBytes("x")).Body);
            string print = new Browser(_site).Get("/News/Print/" + id).Body;
            Assert.Contains(encoded, print);
            // The print view must leave out the menu, and the edit form must offer no Active
            // field.
            Assert.DoesNotContain("id=\"menu\"", print);
            Assert.DoesNotContain("name=\"Active\"", admin.Get("/News/Edit/" + id).Body);

            admin.Post("/News/ChangeStatus/" + id);
            using (var db = _site.Db()) Assert.False(db.News.Single(n => n.NewsId == id).Active);

            // A LeisureLifeNews item created without any file must show on its own index and on
            // the public news page.
            admin.PostFiles("/News/Create", new[] { "CommunityId", community.ToString(), "Type", "LeisureLifeNews", "Title", company, "SubTitle", "", "Description", "", "Active", "true", "IsRedirectToView", "true" }, null, null);
            Assert.Contains(company, admin.Get("/News/LeisureLifeNewsIndex").Body);
            Assert.Contains(company, new Browser(_site).Get("/Home/News").Body);
        }
    }
}
