using System.Collections.Generic;

namespace MVCWeb.Models.ViewData
{
    /// <summary>
    /// View data for creating or editing a document, with the categories and communities to choose from.
    /// </summary>
    public class DocumentNewViewData : ViewDataBase
    {
        private Doc _document;
        private IList<DocCategory> _categories;
        private IList<Community> _communities;

        #region Accessors

        public Doc Document
        {
            set { _document = value; }
            get { return _document; }
        }
        public IList<DocCategory> Categories
        {
            set { _categories = value; }
            get { return _categories; }
        }
        public IList<Community> Communities
        {
            set { _communities = value; }
            get { return _communities; }
        }

        #endregion
    }
}
