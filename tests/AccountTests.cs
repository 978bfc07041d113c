/*
 * Drives the running site over HTTP through the shared Site fixture and one Browser object per
 * visitor, checking account and session behaviour. The tests cover sign-in and sign-out,
 * registration, password change, the site and community visitor counters, the community picker's
 * return redirect and gzip on the home page. xUnit runs the tests of one collection one after
 * another, so counters that the tests share are not raised by another test while a test reads
 * them. A new Browser counts as a new visitor, as SiteCountGrowsOncePerSession requires.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class AccountTests
    {
        private readonly Site _site;

        public AccountTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void AdministratorSignsInAndOutAndAWrongPasswordIsRefused()
        {
            var browser = new Browser(_site);
            // An anonymous request for /Menu must redirect to the log-on page. BaseUrl is cut from
            // Location so the check holds whatever host the site runs on.
            Assert.StartsWith("/Account/LogOn", browser.Get("/Menu").Location.Replace(_site.BaseUrl, ""));

            Assert.Contains("The username or password provided is incorrect.", browser.LogOn("admin", "wrong").Body);
            // Throughout these tests a log-on that is accepted answers 302 Found, and a refused
            // one shows the form again with 200 OK.
            Assert.Equal(HttpStatusCode.Found, browser.LogOn("admin", "admin123").Status);
            Assert.Equal(HttpStatusCode.OK, browser.Get("/Menu").Status);
            Assert.Contains("Welcome <b>admin</b>", browser.Get("/Home/About").Body);

            browser.Get("/Account/LogOff");
            // After log-off the same browser is redirected again.
            Assert.Equal(HttpStatusCode.Found, browser.Get("/Menu").Status);
        }

        [Fact]
        public void RegisteredUserChangesThePasswordAndSignsInWithTheNewOne()
        {
            string name = _site.Unique("reg");
            var browser = new Browser(_site);
            // "abc" is under the six-character minimum, so the form comes back with the message;
            // "first1" has six characters and succeeds.
            Assert.Contains("password of 6 or more", browser.Post("/Account/Register", "userName", name, "email", "r@x.example", "password", "abc", "confirmPassword", "abc").Body);
            Assert.Equal(HttpStatusCode.Found, browser.Post("/Account/Register", "userName", name, "email", "r@x.example", "password", "first1", "confirmPassword", "first1").Status);
            // A second visitor registering the same name sees the DuplicateUserName status in the
            // page, even with an empty e-mail.
            Assert.Contains("DuplicateUserName", new Browser(_site).Post("/Account/Register", "userName", name, "email", "", "password", "first1", "confirmPassword", "first1").Body);

            Assert.Contains("current password is incorrect", browser.Post("/Account/ChangePassword", "currentPassword", "wrong1", "newPassword", "second2", "confirmPassword", "second2").Body);
            Assert.EndsWith("/Account/ChangePasswordSuccess", browser.Post("/Account/ChangePassword", "currentPassword", "first1", "newPassword", "second2", "confirmPassword", "second2").Location);

            // After the change the old password is refused (200) and the new one accepted (302).
            Assert.Equal(HttpStatusCode.OK, new Browser(_site).LogOn(name, "first1").Status);
            Assert.Equal(HttpStatusCode.Found, new Browser(_site).LogOn(name, "second2").Status);
        }

        private static int SiteCount(string body)
        {
            // With no counter in the page, the group's value is "" and int.Parse throws
            // FormatException, which fails the test.
            return int.Parse(Regex.Match(body, "Site Visitor: (\\d+)").Groups[1].Value);
        }

        [Fact]
        public void SiteCountGrowsOncePerSession()
        {
            var browser = new Browser(_site);
            int first = SiteCount(browser.Get("/Home/About").Body);
            // The same browser on another page keeps the count; only a new Browser (a new session)
            // raises it by one.
            Assert.Equal(first, SiteCount(browser.Get("/Home/History").Body));
            Assert.Equal(first + 1, SiteCount(new Browser(_site).Get("/Home/About").Body));
        }

        [Fact]
        public void CommunityCountGrowsWithEachSignInOfItsOwner()
        {
            var admin = _site.Admin();
            string owner = _site.Unique("cnt");
            _site.CreateCommunity(admin, _site.Unique("Count"), owner, null);
            var browser = new Browser(_site);
            // The owner's two sign-ins of a newly created community give exactly 2.
            browser.LogOn(owner, "secret1");
            browser.LogOn(owner, "secret1");
            Assert.Contains("Community Visitor: 2", browser.Get("/Home/About").Body);
        }

        [Fact]
        public void PickerSetsTheCommunityAndReturnsToThePageThatSentThere()
        {
            var admin = _site.Admin();
            string name = _site.Unique("Pick");
            int id = _site.CreateCommunity(admin, name, null, null);

            // With no community chosen, /Event redirects to the picker and carries its own path as
            // returnUrl, URL-encoded.
            string picker = admin.Get("/Event").Location;
            Assert.Contains("/SelectCommunity?returnUrl=%2FEvent", picker);
            // The link is taken from HTML, where entities such as &amp; are encoded, so it is
            // decoded before it is requested.
            string link = Regex.Match(admin.Get(picker).Body, "href=\"([^\"]*/SelectCommunity/Index/" + id + "[^\"]*)\"").Groups[1].Value;
            Assert.EndsWith("/Event", admin.Get(WebUtility.HtmlDecode(link)).Location);
            Assert.Equal(HttpStatusCode.OK, admin.Get("/Event").Status);
        }

        [Fact]
        public void HomePageIsCompressedWhenAsked()
        {
            var page = new Browser(_site).Get("/", "gzip");
            Assert.Equal("gzip", page.Response.Content.Headers.ContentEncoding.Single());
            // The test gunzips Bytes itself, so Bytes must hold the body exactly as it was sent.
            string html = new StreamReader(new GZipStream(new MemoryStream(page.Bytes), CompressionMode.Decompress)).ReadToEnd();
            Assert.Contains("Welcome to MelveTor.", html);
        }
    }
}
