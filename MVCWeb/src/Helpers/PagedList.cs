/*
 * Builds one page of a query as a list. The source is queried once for its total count and once
 * for the page's slice, and the paging figures are derived from those two results. ToPagedList is
 * the extension-method form of the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MVCWeb.Helpers
{
    /// <summary>
    /// One page of a query: the items of page pageIndex (0 based) and the paging figures.
    /// </summary>
    public class PagedList<T> : List<T>, IPagedList<T>
    {
        public PagedList(IQueryable<T> source, int pageIndex, int pageSize)
        {
            TotalItemCount = source.Count();
            PageSize = pageSize;
            PageIndex = pageIndex;
            // For example, 23 items with pageSize 10 give Ceiling(2.3) = 3 pages; a pageSize of 0
            // or less gives 0 pages.
            PageCount = pageSize > 0 ? (int)Math.Ceiling(TotalItemCount / (double)pageSize) : 0;
            // Page index 2 with size 10 skips 20 items and takes up to 10, which here is the last
            // 3.
            AddRange(source.Skip(pageIndex * pageSize).Take(pageSize).ToList());
        }

        public int PageCount { get; private set; }
        public int TotalItemCount { get; private set; }
        public int PageIndex { get; private set; }
        public int PageNumber { get { return PageIndex + 1; } }
        public int PageSize { get; private set; }
        public bool HasPreviousPage { get { return PageIndex > 0; } }
        public bool HasNextPage { get { return PageNumber < PageCount; } }
        public bool IsFirstPage { get { return PageIndex <= 0; } }
        /// <summary>
        /// With an empty source PageCount is 0, so page 1 already counts as the last page and
        /// HasNextPage is false.
        /// </summary>
        public bool IsLastPage { get { return PageNumber >= PageCount; } }
    }

    public static class PagingExtensions
    {
        public static PagedList<T> ToPagedList<T>(this IQueryable<T> source, int pageIndex, int pageSize)
        {
            return new PagedList<T>(source, pageIndex, pageSize);
        }
    }
}
