/*
 * Drives the shared site through admin and user browsers to check ad and vendor editing, logo
 * resizing, vendor ads linked to communities, and role-based access. Helpers create records
 * through the site's forms and read their ids back through Site.Db. Every name therefore comes
 * from Site.Unique, because Single would throw if a name appeared twice in the shared database.
 * Results are checked in returned pages, redirect statuses and database counts.
 */
using System.Linq;
using System.Net;
using System.Text;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class VendorAdsTests
    {
        private readonly Site _site;

        public VendorAdsTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The create response is ignored, so if the ad was not saved, Single throws here instead.
        /// </summary>
        private int AdsId(Browser admin, string type)
        {
            admin.Post("/Ads/Create", "Type", type, "IsRedirectToView", "true");
            using (var db = _site.Db()) return db.Ads.Single(a => a.Type == type).AdsId;
        }

        /// <summary>
        /// The logo part is sent as logo.png only when bytes are given, and a failed create makes
        /// Single throw.
        /// </summary>
        private int VendorId(Browser admin, string name, byte[] logo = null)
        {
            admin.PostFiles("/Vendor/Create", new[] { "VendorName", name, "IsRedirectToView", "true" }, logo == null ? null : new[] { "Logo", "logo.png" }, logo);
            using (var db = _site.Db()) return db.Vendors.Single(v => v.VendorName == name).VendorId;
        }

        [Fact]
        public void AdsAreCreatedAndEdited()
        {
            var admin = _site.Admin();
            string type = _site.Unique("Banner");
            int id = AdsId(admin, type);
            Assert.Contains(type, admin.Get("/Ads").Body);
            admin.Post("/Ads/Edit/" + id, "Type", type + "x", "IsRedirectToView", "true");
            Assert.Contains(type + "x", admin.Get("/Ads").Body);

            // Without the redirect flag the ad is saved once and the form comes back.
            string plain = _site.Unique("Plain");
            Assert.Equal(HttpStatusCode.Found, admin.Post("/Ads/Create", "Type", plain).Status);
            // Expecting exactly one row checks that the post without the redirect flag wrote no
            // duplicate.
            using (var db = _site.Db()) Assert.Equal(1, db.Ads.Count(a => a.Type == plain));
        }

        [Fact]
        public void VendorLogoIsResizedTo160WideAndReplacedOnlyByAnImage()
        {
            var admin = _site.Admin();
            string name = _site.Unique("Acme");
            int id = VendorId(admin, name, Repo.Png(400, 300));
            string logo = Html.ImageSource(admin.Get("/Vendor/Details/" + id).Body, "/Uploads/Images/Vendors/");
            using (var image = admin.Image(logo))
            {
                // A 400 by 300 PNG is expected back at 160 by 120, which keeps its 4:3 shape.
                Assert.Equal(160, image.Width);
                Assert.Equal(120, image.Height);
            }

            string[] fields = { "VendorName", name, "IsRedirectToView", "true" };
            // Bytes that are not an image must be rejected with the thumbnail error, and the old
            // logo must still be served afterwards.
            Assert.Contains("Error in create thumbnail", admin.PostFiles("/Vendor/Edit/" + id, fields, new[] { "Logo", "new.png" }, Encoding.UTF8.GetBytes("no image")).Body);
            Assert.Equal(HttpStatusCode.OK, admin.Get(logo).Status);

            admin.PostFiles("/Vendor/Edit/" + id, fields, new[] { "Logo", "new.jpeg" }, Repo.Jpeg(400, 300));
            string jpeg = Html.ImageSource(admin.Get("/Vendor/Details/" + id).Body, "/Uploads/Images/Vendors/");
            // The JPEG replacement is expected to be 200 wide, and the earlier PNG file must then
            // be gone.
            using (var image = admin.Image(jpeg)) Assert.Equal(200, image.Width);
            Assert.Equal(HttpStatusCode.NotFound, admin.Get(logo).Status);
        }

        [Fact]
        public void VendorAdsAreLinkedToCommunities()
        {
            var admin = _site.Admin();
            string vendorName = _site.Unique("Shop"), side = _site.Unique("Side"), top = _site.Unique("Top"), elmOwner = _site.Unique("elm");
            int vendor = VendorId(admin, vendorName), ads = AdsId(admin, side);
            // Oak gets neither an owner nor a manager. Elm gets a new owner, who signs in below
            // with secret1.
            int oak = _site.CreateCommunity(admin, _site.Unique("AdOak"), null, null), elm = _site.CreateCommunity(admin, _site.Unique("AdElm"), elmOwner, null);
            // CommunityList names both ids, so one Setup post links the vendor's ad to two
            // communities, and the count below expects two rows.
            string[] setup = { "VendorId", vendor.ToString(), "AdsId", ads.ToString(), "CommunityList", oak + "," + elm, "Active", "true", "Started", "2026-01-01", "Ended", "", "IsRedirectToView", "true" };

            Assert.Equal(HttpStatusCode.Found, admin.Post("/VendorCommunityAds/Setup", setup).Status);
            using (var db = _site.Db()) Assert.Equal(2, db.VendorCommunityAds.Count(x => x.VendorId == vendor && x.AdsId == ads));
            // Posting the same setup again must be refused. The apostrophe appears HTML-encoded as
            // &#39; in the page.
            Assert.Contains("There are any setups is failed because it&#39;s exists", admin.Post("/VendorCommunityAds/Setup", setup).Body);

            int other = AdsId(admin, top);
            admin.SelectCommunity(oak);
            Assert.Contains("name=\"CommunityId\" value=\"" + oak + "\"", admin.Get("/VendorCommunityAds/Create").Body);
            string[] create = { "CommunityId", oak.ToString(), "VendorId", vendor.ToString(), "AdsId", other.ToString(), "Active", "true", "Started", "", "Ended", "", "IsRedirectToView", "true" };
            admin.Post("/VendorCommunityAds/Create", create);
            // Skip(2) drops the CommunityId pair. The test still expects the duplicate message, so
            // the community selected earlier must supply Oak.
            Assert.Contains("This setup is failed because it&#39;s exists", admin.Post("/VendorCommunityAds/Create", create.Skip(2).ToArray()).Body);
            var owner = new Browser(_site);
            owner.LogOn(elmOwner, "secret1");
            string preferred = owner.Get("/Community/CommunityVendor").Body;
            // Elm's owner sees the side ad listed as its type and vendor name. The top ad, linked
            // to Oak only, must not appear.
            Assert.Contains(side + ": " + vendorName, preferred);
            Assert.DoesNotContain(top, preferred);
            // The index page writes the link's keys as a query with &amp; separators, which the
            // Edit and Delete URLs turn back into &.
            string keys = "vendorId=" + vendor + "&amp;communityId=" + oak + "&amp;adsId=" + other;
            Assert.Contains(keys, admin.Get("/VendorCommunityAds").Body);
            // Editing the link into one that exists already fails and keeps it.
            string[] edit = { "vId", vendor.ToString(), "aId", other.ToString(), "CommunityId", oak.ToString(), "VendorId", vendor.ToString(), "AdsId", ads.ToString(),
                "Active", "true", "Started", "", "Ended", "", "IsRedirectToView", "true" };
            // vId and aId name the link being edited. Changing its ad to the one Setup already
            // linked to Oak would duplicate that row, so the edit is refused.
            Assert.Contains("This setup is failed because it&#39;s exists", admin.Post("/VendorCommunityAds/Edit?" + keys.Replace("&amp;", "&"), edit).Body);
            Assert.Contains(keys, admin.Get("/VendorCommunityAds").Body);
            // Delete is a POST with no form fields, and the link is identified only by the query
            // keys.
            admin.Post("/VendorCommunityAds/Delete?" + keys.Replace("&amp;", "&"));
            Assert.DoesNotContain(keys, admin.Get("/VendorCommunityAds").Body);
        }

        [Fact]
        public void MembershipAdministrationGrantsAndTakesAwayARole()
        {
            var admin = _site.Admin();
            string name = _site.Unique("pm");
            var user = new Browser(_site);
            user.Post("/Account/Register", "userName", name, "email", name + "@example.com", "password", "secret9", "confirmPassword", "secret9");
            // Without the PropertyManagers role, the leisure news index answers with a redirect
            // instead of the page.
            Assert.Equal(HttpStatusCode.Found, user.Get("/News/LeisureLifeNewsIndex").Status);
            Assert.Contains(name + "@example.com", admin.Get("/MembershipAdministration").Body);

            admin.Post("/MembershipAdministration/AddToRole", "userName", name, "role", "PropertyManagers");
            // Granting the role opens the page with OK, and removing it brings the redirect back,
            // with no new sign-in in between.
            Assert.Equal(HttpStatusCode.OK, user.Get("/News/LeisureLifeNewsIndex").Status);
            admin.Post("/MembershipAdministration/RemoveFromRole", "userName", name, "role", "PropertyManagers");
            Assert.Equal(HttpStatusCode.Found, user.Get("/News/LeisureLifeNewsIndex").Status);
        }
    }
}
