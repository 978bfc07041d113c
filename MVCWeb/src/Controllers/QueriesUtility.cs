/*
 * Builds compiled LINQ to SQL queries over HOACRMDataContext. One returns every document category,
 * and the other returns the first community whose UserId or ManagerId equals a given user id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using System.Data.Linq;
using System.Linq.Expressions;
using MVCWeb.Models;
using MVCWeb.Models.ViewData;

namespace MVCWeb.Controllers
{
	/// <summary>
	/// Builds compiled LINQ to SQL queries.
	/// </summary>
	public static class QueriesUtility
	{
        /// <summary>
        /// Each read of this property compiles a new delegate, so a caller that wants the compiled
        /// query reused must keep the returned Func.
        /// </summary>
        public static Func<HOACRMDataContext, IEnumerable<DocCategory>> GetAllDocCategories
        {
            get
            {
                return CompiledQuery.Compile(
                        (HOACRMDataContext context
                        ) =>
                        (from c in context.DocCategories
                         select c)
                              );
            }
        }

        /// <summary>
        /// userid is captured in the compiled delegate. First throws when no community matches.
        /// </summary>
        public static Func<HOACRMDataContext, Community> GetCommunityFromUserId(int userid)
        {
            return CompiledQuery.Compile(
                    (HOACRMDataContext context
                    ) =>
                    (from c in context.Communities
                    select c).Where(c => c.UserId == userid || c.ManagerId == userid).First()
                          );
        }




    }
}
