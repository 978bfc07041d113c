/*
 * Implements the two account interfaces on top of ASP.NET. One sets and clears the forms
 * authentication cookie, and the other passes each membership call to a single MembershipProvider
 * chosen at construction.
 */
using System;
using System.Web.Security;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// Signs in and out through ASP.NET forms authentication.
    /// </summary>
    public class FormsAuthenticationService : IFormsAuthentication
    {
        public void SignIn(String userName, Boolean createPersistentCookie)
        {
            // A persistent cookie outlives the browser session; otherwise it ends when the browser
            // closes.
            FormsAuthentication.SetAuthCookie(userName, createPersistentCookie);
        }

        public void SignOut()
        {
            FormsAuthentication.SignOut();
        }
    }

    /// <summary>
    /// Membership operations through the configured ASP.NET membership provider.
    /// </summary>
    public class AccountMembershipService : IMembershipService
    {
        private readonly MembershipProvider _provider;

        public AccountMembershipService()
            : this(null)
        {
        }

        public AccountMembershipService(MembershipProvider provider)
        {
            // A null provider selects the application's configured default provider.
            _provider = provider ?? Membership.Provider;
        }

        public int MinPasswordLength
        {
            get { return _provider.MinRequiredPasswordLength; }
        }

        public bool ValidateUser(string userName, string password)
        {
            return _provider.ValidateUser(userName, password);
        }

        public MembershipCreateStatus CreateUser(string userName, string password, string email)
        {
            MembershipCreateStatus status;
            // The nulls leave out the password question, answer and provider user key, and true
            // creates the account already approved; the outcome comes back only through status.
            _provider.CreateUser(userName, password, email, null, null, true, null, out status);
            return status;
        }

        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            // Passing true marks the user as online before the change goes through the user
            // object.
            MembershipUser currentUser = _provider.GetUser(userName, true);
            return currentUser.ChangePassword(oldPassword, newPassword);
        }
    }
}
