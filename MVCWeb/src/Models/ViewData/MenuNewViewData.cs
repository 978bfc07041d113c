using System.Collections.Generic;

namespace MVCWeb.Models.ViewData
{
    /// <summary>
    /// View data for creating or editing a menu, with the parents and types to choose from.
    /// </summary>
    public class MenuNewViewData : ViewDataBase
    {
        private Menu _menu;
        private IList<Menu> _parents;
        private IList<Menu> _types;
        private Community _community;

        #region Accessors

        public Menu Menu
        {
            set { _menu = value; }
            get { return _menu; }
        }
        public IList<Menu> Parents
        {
            set { _parents = value; }
            get { return _parents; }
        }
        public IList<Menu> Types
        {
            set { _types = value; }
            get { return _types; }
        }
        public Community Community
        {
            set { _community = value; }
            get { return _community; }
        }

        #endregion
    }
}
