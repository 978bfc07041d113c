using System.Web.Mvc;
using MVCWeb.Models;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// Base of the site's controllers: each request gets its own data context.
    /// </summary>
    public class BaseController : Controller
    {
        protected HOACRMDataContext dc = new HOACRMDataContext();
    }
}
