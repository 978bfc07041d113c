using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using MvcMembership;
using MvcMembership.ViewData;
using MVCWeb.Controllers;

namespace MvcMembership.Controllers
{
	/// <summary>
	/// Requires the Administrators role, as the other administration pages do.
	/// </summary>
	[Authorize(Roles = AppRoles.Administrators)]
	[HandleError]
	public class MembershipAdministrationController : MembershipAdministrationController_Base
	{
		/// <summary>
		/// All actions come from the base class; this type only applies authorization and error
		/// handling.
		/// </summary>
		public MembershipAdministrationController()
		{
		}
	}
}
