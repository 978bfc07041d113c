using System.Collections.Generic;
using System.Web;

namespace MVCWeb.Models.ViewData
{
    /// <summary>
    /// View data for creating a company together with the list of users to choose from.
    /// </summary>
    public class CompanyNewViewData : ViewDataBase
    {
        private Company _oCompany;
        private IList<User> _datUsers;

        #region Accessors

        public Company Company
        {
            set { _oCompany = value; }
            get { return _oCompany; }
        }
        public IList<User> Users
        {
            set { _datUsers = value; }
            get { return _datUsers; }
        }

        #endregion
    }
}
