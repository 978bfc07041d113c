using System.Collections.Generic;

namespace MVCWeb.Models.ViewData
{
    /// <summary>
    /// View data for creating or editing a community, with the companies, owners and managers to choose from.
    /// </summary>
    public class CommunityNewViewData : ViewDataBase
    {
        private Community _community;
        private IList<Company> _companies;
        private IList<User> _users;
        private IList<User> _managers;

        #region Accessors

        public Community Community
        {
            set { _community = value; }
            get { return _community; }
        }
        public IList<Company> Companies
        {
            set { _companies = value; }
            get { return _companies; }
        }
        public IList<User> Users
        {
            set { _users = value; }
            get { return _users; }
        }
        public IList<User> Managers
        {
            set { _managers = value; }
            get { return _managers; }
        }

        #endregion
    }
}
