/*
 * Checks two data helpers directly against the database: the category and community lookups in
 * QueriesUtility, and ToPagedList paging over an ordered query. Each test opens its own
 * HOACRMDataContext, inserts rows, submits them, then asserts on what the helpers return.
 */
using System;
using System.Linq;
using MVCWeb.Controllers;
using MVCWeb.Helpers;
using MVCWeb.Models;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        /// <summary>
        /// xUnit builds a new instance for every Fact, so this call runs again before each test
        /// with a new temporary directory.
        /// </summary>
        public DataTests()
        {
            Repo.UseNewDatabase(Repo.TempDir());
        }

        [Fact]
        public void QueriesUtilityFindsCategoriesAndTheCommunityOfAnOwnerOrManager()
        {
            using (var dc = new HOACRMDataContext())
            {
                dc.DocCategories.InsertOnSubmit(new DocCategory { Category = "Finance" });
                dc.Communities.InsertOnSubmit(new Community { Name = "Oak", UserId = 5, ManagerId = 6 });
                dc.Communities.InsertOnSubmit(new Community { Name = "Elm", UserId = 7, ManagerId = 8 });
                dc.SubmitChanges();

                // Only Finance is inserted, yet Legislative Updates is expected first, so the new
                // database already holds that category.
                Assert.Equal(new[] { "Legislative Updates", "Finance" }, QueriesUtility.GetAllDocCategories(dc).Select(c => c.Category).ToArray());
                // GetCommunityFromUserId returns a function of the context: 5 matches Oak through
                // UserId, 8 matches Elm through ManagerId, and 9 matches neither, which must
                // throw.
                Assert.Equal("Oak", QueriesUtility.GetCommunityFromUserId(5)(dc).Name);
                Assert.Equal("Elm", QueriesUtility.GetCommunityFromUserId(8)(dc).Name);
                Assert.ThrowsAny<Exception>(() => QueriesUtility.GetCommunityFromUserId(9)(dc));
            }
        }

        [Fact]
        public void ToPagedListPagesAQueryAsCommunityControllerDoes()
        {
            using (var dc = new HOACRMDataContext())
            {
                // The two-digit format gives names C01 to C23, so the string sort is also numeric
                // order; with C1 the sort would put C10 before C2 and page three would hold other
                // names.
                for (int i = 1; i <= 23; i++) dc.Communities.InsertOnSubmit(new Community { Name = "C" + i.ToString("00") });
                dc.SubmitChanges();

                // Index 0 yields PageNumber 1, so the index passed in is zero-based; 23 rows at 10
                // per page give 3 pages, the last holding 3.
                var first = dc.Communities.OrderBy(c => c.Name).ToPagedList(0, 10);
                Assert.Equal(new[] { 23, 3, 10, 1 }, new[] { first.TotalItemCount, first.PageCount, first.Count, first.PageNumber });
                Assert.True(first.IsFirstPage && first.HasNextPage && !first.HasPreviousPage && !first.IsLastPage);

                var third = dc.Communities.OrderBy(c => c.Name).ToPagedList(2, 10);
                Assert.Equal(new[] { "C21", "C22", "C23" }, third.Select(c => c.Name).ToArray());
                Assert.True(third.IsLastPage && !third.HasNextPage && third.HasPreviousPage && !third.IsFirstPage);
            }
        }
    }
}
