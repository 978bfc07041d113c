using System.Collections.Generic;

namespace MVCWeb.Models.ViewData
{
    /// <summary>
    /// View data for creating or editing a document category, with the categories to choose a parent from.
    /// </summary>
    public class DocCategoryNewViewData : ViewDataBase
    {
        private DocCategory _docCategory;
        private IList<DocCategory> _categories;

        #region Accessors

        public DocCategory DocCategory
        {
            set { _docCategory = value; }
            get { return _docCategory; }
        }
        public IList<DocCategory> Categories
        {
            set { _categories = value; }
            get { return _categories; }
        }

        #endregion
    }
}
