using System.Collections.Generic;

namespace MVCWeb.Models.ViewData
{
    /// <summary>
    /// View data for creating, editing and showing a news item.
    /// </summary>
    public class NewsNewViewData : ViewDataBase
    {
        private News _news;

        #region Accessors

        public News News
        {
            set { _news = value; }
            get { return _news; }
        }

        #endregion
    }
}
