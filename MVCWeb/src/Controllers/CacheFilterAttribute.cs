/*
 * After an action runs, marks the response publicly cacheable for Duration seconds, with matching
 * Expires and max-age headers and revalidation directives.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace MVCWeb.Controllers
{
    public class CacheFilterAttribute : ActionFilterAttribute
    {
        public int Duration { get; set; } = 10;
       
        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            // A zero or negative duration leaves the response's cache policy untouched.
            if (Duration <= 0) return;
            HttpCachePolicyBase httpCachePolicyBase = filterContext.HttpContext.Response.Cache;
            var maxAge = TimeSpan.FromSeconds(Duration);
            httpCachePolicyBase.SetCacheability(HttpCacheability.Public);
            // With the default of 10, Expires is set to now plus ten seconds, matching max-age.
            httpCachePolicyBase.SetExpires(DateTime.Now.Add(maxAge));
            httpCachePolicyBase.SetMaxAge(maxAge);
            httpCachePolicyBase.AppendCacheExtension("must-revalidate, proxy-revalidate");
        }
    }
}
