/*
 * Reads and increments visitor counters held in a LINQ to SQL data context. One counter is per
 * company, chosen by the CompanyId app setting; the other is per community, found through the
 * member's user row. Each increment loads the row, adds one (a null counter becomes 1) and calls
 * SubmitChanges. The readers build a label and show 1 while the counter is still null. The
 * community methods swallow failures, while the site methods let exceptions reach the caller.
 * Every call creates its own data context.
 */
using System;
using System.Linq;
using System.Web;
using System.Configuration;
using MVCWeb.Models;
using System.Security.Principal;
using System.Web.Security;

namespace MVCWeb.Helpers
{
    public class VisitorCountHelper
    {
        public static string CommunityVisitorCount()
        {
            // The empty string is returned for anonymous requests and for any failure, so callers
            // get text rather than an exception.
            string visitorCount = "";

            if (!HttpContext.Current.Request.IsAuthenticated)
            {
                return visitorCount;
            }

            try
            {              
                HOACRMDataContext db = new HOACRMDataContext();
                MembershipUser membershipUser = Membership.GetUser();
                // If no membership user is found, this line throws, and the catch below turns that
                // into an empty result.
                Guid membershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                // First throws when no user row matches, and Single throws unless exactly one
                // community has this user as owner or manager; both cases end in the catch.
                var user = db.Users.Where(u => u.MembershipId == membershipId).First();
                var community = db.Communities.Single(c => c.UserId == user.UserId || c.ManagerId == user.UserId);

                if (community.VisitorCount != null)
                {
                    visitorCount = "Community Visitor: " + community.VisitorCount.Value;
                }
                else
                {
                    // A community whose count is still null is shown as 1.
                    visitorCount = "Community Visitor: " + 1;
                }
            }
            catch
            {
                visitorCount = "";
            }

            return visitorCount;
        }

        /// <summary>
        /// Adds one community visit for the named member, skipping the Administrators role; the
        /// empty catch means no failure reaches the caller.
        /// </summary>
        public static void IncreaseCommunityVisitorCount(string userName)
        {
            try
            {
                // The signing-in user is asked for by name: the request still carries the previous
                // principal.
                if (Roles.IsUserInRole(userName, "Administrators"))
                {
                    return;
                }

                HOACRMDataContext db = new HOACRMDataContext();
                MembershipUser membershipUser = Membership.GetUser(userName);
                Guid membershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                var user = db.Users.Where(u => u.MembershipId == membershipId).First();
                var community = db.Communities.Single(c => c.UserId == user.UserId || c.ManagerId == user.UserId);

                if (community.VisitorCount != null)
                {
                    // Example: 41 becomes 42, and a null count becomes 1 in the else branch.
                    community.VisitorCount = community.VisitorCount + 1;
                }
                else
                {
                    community.VisitorCount = 1;
                }

                // Nothing is written until this call.
                db.SubmitChanges();
            }
            catch
            {
            }
        }

        public static void IncreaseSiteVisitorCount()
        {
            HOACRMDataContext db = new HOACRMDataContext();
            // Convert.ToInt32 turns a missing setting into 0 and throws on non-numeric text;
            // Single then throws unless exactly one company matches.
            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            Company company = db.Companies.Single(c => c.CompanyId == companyId);

            if (company.VisitorCount != null)
            {
                // Example: 99 becomes 100; a null count becomes 1.
                company.VisitorCount = company.VisitorCount + 1;
            }
            else
            {
                company.VisitorCount = 1;
            }

            // There is no catch here, so a lookup or save failure propagates into Session_Start.
            db.SubmitChanges();
        }

        public static string SiteVisitorCount()
        {
            HOACRMDataContext db = new HOACRMDataContext();
            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            // Same company lookup as IncreaseSiteVisitorCount, with the same failure cases.
            Company company = db.Companies.Single(c => c.CompanyId == companyId);

            if (company.VisitorCount != null)
            {
                return "Site Visitor: " + company.VisitorCount.Value;
            }
            else
            {
                // A null count is shown as 1.
                return "Site Visitor: " + 1;
            }
        }
    }
}
