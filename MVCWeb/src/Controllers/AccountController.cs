/*
 * Handles sign-in, sign-out, registration and password change for the site. Each POST action first
 * records input errors in ModelState and re-renders the same view if there are any. Otherwise it
 * asks IMembershipService to do the account work and IFormsAuthentication to set the sign-in
 * cookie. Both services come in through the constructor, and a null argument falls back to the
 * ASP.NET-backed implementation. Most actions put a label in ViewData["CurrentView"], and the
 * register and password pages also pass the minimum password length to their views.
 */
using System;
using System.Web.Mvc;
using System.Web.Security;
using MVCWeb.Helpers;

namespace MVCWeb.Controllers
{
    [HandleError]
    public class AccountController : Controller
    {
        /// <summary>
        /// MVC's default controller factory calls the parameterless constructor; passing two nulls
        /// selects both default services.
        /// </summary>
        public AccountController()
            : this(null, null)
        {
        }

        public AccountController(IFormsAuthentication formsAuth, IMembershipService service)
        {
            FormsAuth = formsAuth ?? new FormsAuthenticationService();
            MembershipService = service ?? new AccountMembershipService();
        }

        public IFormsAuthentication FormsAuth { get; private set; }

        public IMembershipService MembershipService { get; private set; }

        public ActionResult LogOn()
        {
            ViewData["CurrentView"] = "Log On";
            return View();
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult LogOn(string userName, string password, bool rememberMe, string returnUrl)
        {
            ViewData["CurrentView"] = "Log On";
            if (String.IsNullOrEmpty(userName))
            {
                ModelState.AddModelError("username", "You must specify a username.");
            }
            if (String.IsNullOrEmpty(password))
            {
                ModelState.AddModelError("password", "You must specify a password.");
            }
            // Credentials reach the provider only when both fields were filled in, so a blank
            // field shows its own error instead of the generic failure message.
            if (ModelState.IsValid && !MembershipService.ValidateUser(userName, password))
            {
                ModelState.AddModelError("_FORM", "The username or password provided is incorrect.");
            }
            if (!ModelState.IsValid)
            {
                return View();
            }

            // The visitor count is raised only after a sign-in that passed validation.
            FormsAuth.SignIn(userName, rememberMe);
            VisitorCountHelper.IncreaseCommunityVisitorCount(userName);

            if (!String.IsNullOrEmpty(returnUrl))
            {
                return Redirect(returnUrl);
            }
            return RedirectToAction("Index", "Home");
        }

        public ActionResult LogOff()
        {
            FormsAuth.SignOut();
            return RedirectToAction("Index", "Home");
        }

        public ActionResult Register()
        {
            ViewData["CurrentView"] = "Register";
            ViewData["PasswordLength"] = MembershipService.MinPasswordLength;
            return View();
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Register(string userName, string email, string password, string confirmPassword)
        {
            ViewData["CurrentView"] = "Register";
            ViewData["PasswordLength"] = MembershipService.MinPasswordLength;

            if (String.IsNullOrEmpty(userName))
            {
                ModelState.AddModelError("username", "You must specify a username.");
            }
            // A null password also fails this test; with a minimum of 6, a five-character password
            // adds the error.
            if (password == null || password.Length < MembershipService.MinPasswordLength)
            {
                ModelState.AddModelError("password", String.Format("You must specify a password of {0} or more characters.", MembershipService.MinPasswordLength));
            }
            // The comparison is ordinal and case-sensitive, so "Secret" and "secret" do not match;
            // two nulls compare equal and leave only the length error.
            if (!String.Equals(password, confirmPassword, StringComparison.Ordinal))
            {
                ModelState.AddModelError("_FORM", "The new password and confirmation password do not match.");
            }

            if (ModelState.IsValid)
            {
                MembershipCreateStatus createStatus = MembershipService.CreateUser(userName, password, email);
                if (createStatus == MembershipCreateStatus.Success)
                {
                    // A newly registered user is signed in with a non-persistent cookie.
                    FormsAuth.SignIn(userName, false);
                    return RedirectToAction("Index", "Home");
                }
                // On failure the status name, such as DuplicateUserName, becomes the form error
                // text.
                ModelState.AddModelError("_FORM", createStatus.ToString());
            }
            return View();
        }

        [Authorize]
        public ActionResult ChangePassword()
        {
            ViewData["CurrentView"] = "Change Password";
            ViewData["PasswordLength"] = MembershipService.MinPasswordLength;
            return View();
        }

        [Authorize]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ChangePassword(string currentPassword, string newPassword, string confirmPassword)
        {
            ViewData["CurrentView"] = "Change Password";
            ViewData["PasswordLength"] = MembershipService.MinPasswordLength;

            if (newPassword == null || newPassword.Length < MembershipService.MinPasswordLength)
            {
                ModelState.AddModelError("newPassword", String.Format("You must specify a new password of {0} or more characters.", MembershipService.MinPasswordLength));
            }
            if (!String.Equals(newPassword, confirmPassword, StringComparison.Ordinal))
            {
                ModelState.AddModelError("_FORM", "The new password and confirmation password do not match.");
            }
            // User.Identity.Name is the signed-in user, because this action requires
            // authorization.
            if (ModelState.IsValid && MembershipService.ChangePassword(User.Identity.Name, currentPassword, newPassword))
            {
                return RedirectToAction("ChangePasswordSuccess");
            }
            // This line runs both when validation failed and when the provider refused the change,
            // so a length error also brings this message.
            ModelState.AddModelError("_FORM", "The current password is incorrect or the new password is invalid.");
            return View();
        }

        public ActionResult ChangePasswordSuccess()
        {
            ViewData["CurrentView"] = "Change Password";
            return View();
        }
    }
}
