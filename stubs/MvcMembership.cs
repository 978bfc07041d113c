// Stand-in for the MvcMembership library that MembershipAdministrationController derives from:
// the user list with each user's e-mail, lock state and roles, and granting or taking away a role.
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.Security;
using MvcMembership.ViewData;

namespace MvcMembership.ViewData
{
    public class MembershipUserViewData
    {
        public MembershipUser User { get; set; }
        public string[] Roles { get; set; }
    }

    public class IndexViewData
    {
        public IList<MembershipUserViewData> Users { get; set; }
        public string[] AllRoles { get; set; }
    }
}

namespace MvcMembership
{
    public class MembershipAdministrationController_Base : Controller
    {
        public ActionResult Index()
        {
            IndexViewData data = new IndexViewData();
            data.Users = Membership.GetAllUsers().Cast<MembershipUser>()
                .Select(u => new MembershipUserViewData { User = u, Roles = Roles.GetRolesForUser(u.UserName) }).ToList();
            data.AllRoles = Roles.GetAllRoles();
            return View(data);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult AddToRole(string userName, string role)
        {
            Roles.AddUsersToRoles(new[] { userName }, new[] { role });
            return RedirectToAction("Index");
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult RemoveFromRole(string userName, string role)
        {
            Roles.RemoveUsersFromRoles(new[] { userName }, new[] { role });
            return RedirectToAction("Index");
        }
    }
}
