/*
 * Serves the site's public pages and a few editing and homeowner forms. Most actions put a page
 * title in ViewData["CurrentView"], often built from the SiteName2 app setting, and render their
 * view. Some actions read from dc, scoped to the company number parsed from the CompanyId app
 * setting on each request. The staff page and its editor share one row: the newest STAFF content
 * for the company. Homeowner forms find the signed-in user's community with a fallback, while the
 * manager pages need Session["CommunityId"], and ClearCache empties the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MVCWeb.Models;
using MVCWeb.Helpers;
using System.Configuration;

namespace MVCWeb.Controllers
{
    [HandleError]
    public class HomeController : BaseController
    {
        [CompressFilter(Order = 1)]
        public ActionResult Index() 
        {
            ViewData["Title"] = "Home Page";
            // If SiteName2 is missing, the null concatenates as empty, giving "Welcome to .".
            ViewData["Message"] = "Welcome to "+ ConfigurationManager.AppSettings["SiteName2"] +".";

            // Exact, case-sensitive matches pick the welcome image; any other SiteName1 leaves
            // DisplayWelcome unset, so the view receives null for it.
            if (ConfigurationManager.AppSettings["SiteName1"] == "MelveTor Management")
                ViewData["DisplayWelcome"] = "<img src='../../Images/Welcome.jpg' />";
            else
                if (ConfigurationManager.AppSettings["SiteName1"] == "Bayview Property Group")
                    ViewData["DisplayWelcome"] = "<img src='../../Images/Bayview_Welcome.jpg' />";
            
            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult About()
        {
            ViewData["CurrentView"] = "About "+ ConfigurationManager.AppSettings["SiteName2"];

            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult History()
        {
            ViewData["CurrentView"] = "History of "+ ConfigurationManager.AppSettings["SiteName2"];

            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult Staffs()
        {
            ViewData["CurrentView"] = "Our Staffs &amp Company Directory";
            // Convert.ToInt32 turns a missing setting (null) into 0, so queries then match company
            // 0; a non-numeric value throws FormatException.
            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);

            try
            {
                // Shows the row EditStaffs keeps: this company's newest STAFF row. First throws
                // when there is none; the catch then renders the view with a null model, so the
                // view must handle that.
                return View(dc.Contents.Where(x => x.CompanyId == companyId && x.ContentType == "STAFF").OrderByDescending(x => x.ID).First());
            }
            catch (Exception)
            {
                return View();
            }
        }

        [Authorize(Roles = "Administrators")]
        public ActionResult EditStaffs()
        {
            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);

            ViewData["CurrentView"] = "Our Staffs &amp Company Directory";
            // Unlike Staffs there is no catch here: with no STAFF row for the company, First
            // throws instead of rendering an empty view.
            return View(dc.Contents.Where(x => x.CompanyId == companyId && x.ContentType == "STAFF").OrderByDescending(x => x.ID).First());
        }

        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post), ValidateInput(false)]
        public ActionResult EditStaffs(FormCollection collection)
        {
            ViewData["CurrentView"] = "Our Staffs &amp Company Directory";
            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            // The existing row is edited in place, not inserted, so it must already exist;
            // otherwise First throws before anything changes.
            Content content = dc.Contents.Where(x => x.CompanyId == companyId && x.ContentType == "STAFF").OrderByDescending(x => x.ID).First();

            content.Title = "Our Staffs & Company Directory";
            content.CommunityId = null;
            // CompanyId and ContentType are written back with the values the query matched, so
            // Staffs and EditStaffs keep finding this same row.
            content.CompanyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            // The posted body is stored HTML-encoded, for example "<b>" is saved as "&lt;b&gt;",
            // so the Staffs view gets encoded text.
            content.Body = Server.HtmlEncode(collection["Body"]);
            content.ContentType = "STAFF";
            content.Active = true;

            // Saves the tracked changes to the row, then redirects so the refreshed Staffs page
            // shows the new body.
            dc.SubmitChanges();

            return RedirectToAction("Staffs");
        }

        [CompressFilter(Order = 1)]
        public ActionResult Feedback()
        {
            ViewData["CurrentView"] = "Let Us Know How We Are Doing ...";

            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult Vendor()
        {
            ViewData["CurrentView"] = "Vendor Resources";

            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult Ads()
        {
            ViewData["CurrentView"] = "Our Associate Vendors";
            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult Client()
        {
            ViewData["CurrentView"] = "Log In Your Community";
            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult UsefulLink()
        {
            ViewData["CurrentView"] = "Useful Links";

            IEnumerable<Menu> menus;
            // Lower-casing makes the match case-insensitive, so "UsefulLink" or "USEFULLINK" both
            // qualify; the query is not scoped by company and runs only when the view enumerates
            // it.
            menus = dc.Menus.Where(m => m.Type.ToLower().Equals("usefullink"));
            return View(menus);
        }

        [CompressFilter(Order = 1)]
        public ActionResult News()
        {
            ViewData["CurrentView"] = ConfigurationManager.AppSettings["SiteName2"] + "'s News";

            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
                // Only company-wide items are listed (CommunityId 0 or null), active and belonging
                // to this company, newest PublishedDate first; ToList runs the query before the
                // view renders.
                return View(dc.News.Where(n => (n.CommunityId == 0 || n.CommunityId == null) && n.Active == true && n.CompanyId == companyId).OrderByDescending(n => n.PublishedDate).ToList());
        }

        [CompressFilter(Order = 1)]
        public ActionResult CustomerService()
        {
            ViewData["CurrentView"] = "Customer Services";
            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult Join()
        {
            ViewData["CurrentView"] = "Let " + ConfigurationManager.AppSettings["SiteName2"] + " Manage Your Community";
            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult JoinMelveTor()
        {
            ViewData["CurrentView"] = "Let " + ConfigurationManager.AppSettings["SiteName2"] + " Manage Your Community";
            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult ServiceOfferred()
        {
            ViewData["CurrentView"] = "Services Offerred";
            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult FAQs()
        {
            ViewData["CurrentView"] = "FAQ's";
            return View();
        }

        [CompressFilter(Order = 1)]
        public ActionResult LegislativeUpdates()
        {
            ViewData["CurrentView"] = "Legislative Updates";
            return View(dc.Docs.Where(d => d.DocCategoryId == 1).OrderBy(d => d.Name).ToList());
        }



        public ActionResult ClearCache()
        {
            // Clearing the session also drops CommunityId, so the manager actions below send the
            // user back through SelectCommunity afterwards.
            Session.Clear();
            ViewData["CurrentView"] = "Clear Server Cache";
            return View();
        }

        [Authorize]
        public ActionResult UpdateHomeOwnerInfor()
        {
            // Stays 0 when every lookup fails, because the outer catch swallows the exception from
            // the fallback.
            int communityId = 0;
            try
            {
                User user = new User();
                try
                {
                    // ProviderUserKey is turned into a Guid via its string form to match
                    // Users.MembershipId.
                    System.Web.Security.MembershipUser membershipUser = System.Web.Security.Membership.GetUser();
                    Guid? membershipId = new Guid(membershipUser.ProviderUserKey.ToString());
                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
                    // First tries a community the user owns or manages; if none exists, or any
                    // step above threw, control moves to the fallback.
                    Community community = dc.Communities.First(c => c.UserId == user.UserId || c.ManagerId == user.UserId);
                    communityId = community.CommunityId;
                }
                catch
                {
                    // The fallback uses community membership. If the user lookup itself failed,
                    // user is still the blank object from 201, so the match uses its default
                    // UserId.
                    UsersInCommunity userInCommunity = dc.UsersInCommunities.First(x => x.UserId == user.UserId);
                    Community community = dc.Communities.First(x => x.CommunityId == userInCommunity.CommunityId);
                    communityId = community.CommunityId;
                }
            }
            catch
            {
            }
            // For example, a manager of community 7 gets 7, a plain member of community 9 gets 9,
            // and a user in neither gets 0.
            ViewData["CommunityId"] = communityId;

            ViewData["CurrentView"] = "Update Home Owner Infor";
            return View();
        }

        [Authorize]
        [AcceptVerbs(HttpVerbs.Post), ValidateInput(false)]
        public ActionResult UpdateHomeOwnerInfor(FormCollection collection)
        {
            // Same community lookup as the GET action; the two copies must be changed together.
            int communityId = 0;
            try
            {
                User user = new User();
                try
                {
                    System.Web.Security.MembershipUser membershipUser = System.Web.Security.Membership.GetUser();
                    Guid? membershipId = new Guid(membershipUser.ProviderUserKey.ToString());
                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
                    Community community = dc.Communities.First(c => c.UserId == user.UserId || c.ManagerId == user.UserId);
                    communityId = community.CommunityId;
                }
                catch
                {
                    UsersInCommunity userInCommunity = dc.UsersInCommunities.First(x => x.UserId == user.UserId);
                    Community community = dc.Communities.First(x => x.CommunityId == userInCommunity.CommunityId);
                    communityId = community.CommunityId;
                }
            }
            catch
            {
            }
            ViewData["CommunityId"] = communityId;

            HomeOwnerInformation homeOwner = new HomeOwnerInformation();
            homeOwner.CompanyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            // May be 0 when no community was found; the record is still inserted with that value.
            homeOwner.CommunityId = communityId;
            homeOwner.FullName = collection["FullName"];
            homeOwner.Address = collection["Address"];
            homeOwner.LotNumber = collection["LotNumber"];
            homeOwner.Phone = collection["Phone"];
            homeOwner.Email = collection["Email"];
            // Only Comment is HTML-encoded; the other fields are stored exactly as posted.
            homeOwner.Comment = Server.HtmlEncode(collection["Comment"]);
            dc.HomeOwnerInformations.InsertOnSubmit(homeOwner);


            // Inserts the new row, then redirects to the completion page so a refresh does not
            // repost the form.
            dc.SubmitChanges();
            return RedirectToAction("UpdateHomeOwnerInforCompleted", "Home");
        }

        public ActionResult UpdateHomeOwnerInforCompleted()
        {
            ViewData["CurrentView"] = "Update Home Owner Infor Completed!";
            return View();
        }

        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult UpdateHomeOwnerInforManager()
        {
            // A community must be chosen first; returnUrl carries the raw URL so SelectCommunity
            // can send the user back here.
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = this.Request.RawUrl });
            }
            int communityId = Convert.ToInt32(Session["CommunityId"]);
            ViewData["CommunityId"] = communityId;

            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            // The list is scoped by company only; the session community is passed to the view but
            // does not filter the rows.
            return View(dc.HomeOwnerInformations.Where(x => x.CompanyId == companyId).ToList());
        }

        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult UpdateHomeOwnerInforDetails(int id)
        {
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = this.Request.RawUrl });
            }
            int communityId = Convert.ToInt32(Session["CommunityId"]);
            ViewData["CommunityId"] = communityId;

            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            // First throws when the id is unknown or belongs to another company.
            return View(dc.HomeOwnerInformations.First(x => x.Id == id && x.CompanyId == companyId));
        }
    }
}
