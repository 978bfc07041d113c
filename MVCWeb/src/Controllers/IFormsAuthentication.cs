/*
 * Declares the sign-in and sign-out operations a forms-authentication implementation provides.
 */
using System;
using System.Web.Security;

namespace MVCWeb.Controllers
{
    public interface IFormsAuthentication
    {
        void SignIn(String userName, Boolean createPersistentCookie);
        void SignOut();
    }
}
