/*
 * Carries a Company and a list of User objects to a view, alongside whatever ViewDataBase
 * provides. Both are plain settable properties with no checks.
 */
using System.Collections.Generic;
using System.Web;

namespace MVCWeb.Models.ViewData
{
    public class CompanyNewViewData : ViewDataBase
    {
        private Company _company;
        private IList<User> _users;

        #region Accessors

        public Company Company
        {
            set { _company = value; }
            get { return _company; }
        }
        public IList<User> Users
        {
            set { _users = value; }
            get { return _users; }
        }

        #endregion
    }
}
