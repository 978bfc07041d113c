using System.Linq;
using System.Web.Mvc;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// The community picker of the administration pages: choosing a community stores it in
    /// Session["CommunityId"] and goes back to the page that sent the user here.
    /// </summary>
    [Authorize(Roles = AppRoles.Administrators + ", " + AppRoles.PropertyManagers)]
    public class SelectCommunityController : BaseController
    {
        public ActionResult Index(int? id, string returnUrl)
        {
            if (id.HasValue)
            {
                Session["CommunityId"] = id.Value;
                if (!string.IsNullOrEmpty(returnUrl))
                {
                    return Redirect(returnUrl);
                }
                return RedirectToAction("Index", "Home");
            }

            ViewData["CurrentView"] = "Select Community";
            ViewData["ReturnUrl"] = returnUrl;
            return View(dc.Communities.OrderBy(c => c.Name).ToList());
        }
    }
}
