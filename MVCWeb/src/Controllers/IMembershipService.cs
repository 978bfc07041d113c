/*
 * Declares a membership contract: minimum password length, credential validation, user creation
 * reporting a MembershipCreateStatus, and password change.
 */
using System.Web.Security;

namespace MVCWeb.Controllers
{
    public interface IMembershipService
    {
        int MinPasswordLength { get; }

        bool ValidateUser(string userName, string password);
        MembershipCreateStatus CreateUser(string userName, string password, string email);
        bool ChangePassword(string userName, string oldPassword, string newPassword);
    }
}
