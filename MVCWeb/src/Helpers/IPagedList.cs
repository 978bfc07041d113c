using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Mvc;

namespace MVCWeb.Helpers
{
    #region IPagedList
    /// <summary>
    /// Provides an interface for paged data
    /// </summary>
    /// <typeparam name="T">Type of item in collection</typeparam>
    public interface IPagedList<T> : IList<T>
    {
        /// <summary>
        /// Total number of pages
        /// </summary>
        int PageCount { get; }

        /// <summary>
        /// Total number of items in all pages
        /// </summary>
        int TotalItemCount { get; }

        /// <summary>
        /// 1 based offset for this page.
        /// Result is always rounded down
        /// Zero is returned if PageSize is zero
        /// </summary>
        int PageIndex { get; }

        /// <summary>
        /// 1 based offset for this page used for easy reporting purposes
        /// Result is always rounded up
        /// Zero is returned if PageSize is zero
        /// </summary>
        int PageNumber { get; }

        /// <summary>
        /// Item count per page (only last page can contain fewer items)
        /// </summary>
        int PageSize { get; }

        /// <summary>
        /// Returns true if this is not the first page
        /// </summary>
        bool HasPreviousPage { get; }

        /// <summary>
        /// Returns true if more pages are available
        /// </summary>
        bool HasNextPage { get; }

        /// <summary>
        /// Returns true if this is the first page
        /// </summary>
        bool IsFirstPage { get; }

        /// <summary>
        /// Returns true if this is the last page
        /// </summary>
        bool IsLastPage { get; }
    }
    #endregion
}
