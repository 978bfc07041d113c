using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using MvcMembership;
using MvcMembership.ViewData;

namespace MvcMembership.Controllers
{
	/// <summary>
	/// Requires the role "Administrator", which differs from "Administrators" used by the other
	/// controllers.
	/// </summary>
	[Authorize(Roles="Administrator")]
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
