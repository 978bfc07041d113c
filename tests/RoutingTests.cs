/*
 * Checks two pieces of the web project in isolation: route registration under each IISVersion
 * setting, and the cache filter's effect on a response. Routes builds a fresh application domain
 * whose configuration file holds the chosen IISVersion and creates a RouteProbe inside it, so
 * RegisterRoutes reads that value there. Match then runs routing with the minimal Request and
 * Context subclasses below. Cache runs CacheFilterAttribute.OnActionExecuted against a Response
 * whose CachePolicy records each call as text for comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using MVCWeb;
using MVCWeb.Controllers;
using Xunit;

namespace Tests
{
    public class RoutingTests
    {
        /// <summary>
        /// GetRouteData takes the request path from these two properties, so PathInfo is empty and
        /// the whole path, written with its leading ~/, comes from the constructor argument.
        /// </summary>
        public class Request : HttpRequestBase
        {
            private readonly string _path;
            public Request(string path) { _path = path; }
            public override string AppRelativeCurrentExecutionFilePath { get { return _path; } }
            public override string PathInfo { get { return ""; } }
        }

        /// <summary>
        /// Either part may be null, because routing passes a null response and the cache test
        /// passes a null request. Only the part each code path reads is supplied.
        /// </summary>
        public class Context : HttpContextBase
        {
            private readonly HttpRequestBase _request;
            private readonly HttpResponseBase _response;
            public Context(HttpRequestBase request, HttpResponseBase response) { _request = request; _response = response; }
            public override HttpRequestBase Request { get { return _request; } }
            public override HttpResponseBase Response { get { return _response; } }
        }

        // RegisterRoutes in an application domain whose configuration sets IISVersion.
        public class RouteProbe : MarshalByRefObject
        {
            private readonly RouteCollection _routes = new RouteCollection();

            /// <summary>
            /// Deriving from MarshalByRefObject gives the caller a proxy, so this constructor and
            /// Match run inside the created domain and see its configuration.
            /// </summary>
            public RouteProbe()
            {
                MvcApplication.RegisterRoutes(_routes);
            }

            public int Count { get { return _routes.Count; } }

            /// <summary>
            /// Returns controller, action and id joined by slashes, or null when no route matches.
            /// A value that prints as empty leaves the slash in place, as in Home/Index/ for ~/.
            /// </summary>
            public string Match(string path)
            {
                RouteData data = _routes.GetRouteData(new Context(new Request(path), null));
                return data == null ? null : data.Values["controller"] + "/" + data.Values["action"] + "/" + data.Values["id"];
            }
        }

        /// <summary>
        /// A domain's configuration file is fixed when the domain is created, so each version gets
        /// its own domain. ApplicationBase is the current base directory so that the test and web
        /// assemblies load there.
        /// </summary>
        private static RouteProbe Routes(string iisVersion)
        {
            string config = Path.Combine(Repo.TempDir(), "routes.config");
            File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"IISVersion\" value=\"" + iisVersion + "\" /></appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            var domain = AppDomain.CreateDomain("IISVersion " + iisVersion, null, setup);
            return (RouteProbe)domain.CreateInstanceAndUnwrap(typeof(RouteProbe).Assembly.FullName, typeof(RouteProbe).FullName);
        }

        [Fact]
        public void IisVersionChoosesTheRoutes()
        {
            var seven = Routes("7");
            Assert.Equal("Doc/Edit/5", seven.Match("~/Doc/Edit/5"));
            Assert.Equal("Home/Index/", seven.Match("~/"));

            var six = Routes("6");
            Assert.Equal("Home/Index/", six.Match("~/Home.aspx/Index"));
            Assert.Equal("Home/Index/", six.Match("~/"));
            // Under version 6 only the .aspx form matches, and the extensionless ~/Home/Index
            // matches no route.
            Assert.Null(six.Match("~/Home/Index"));

            // With version 8, RegisterRoutes adds no routes.
            Assert.Equal(0, Routes("8").Count);
        }

        private class CachePolicy : HttpCachePolicyBase
        {
            public List<string> Calls = new List<string>();
            public override void SetCacheability(HttpCacheability cacheability) { Calls.Add("cacheability " + cacheability); }
            /// <summary>
            /// The expiry is reported as rounded seconds from now. A date set Duration seconds
            /// ahead therefore reads as expires in 60, despite the time that passes between the two
            /// clock reads.
            /// </summary>
            public override void SetExpires(DateTime date) { Calls.Add("expires in " + Math.Round((date - DateTime.Now).TotalSeconds)); }
            public override void SetMaxAge(TimeSpan delta) { Calls.Add("max-age " + delta.TotalSeconds); }
            public override void AppendCacheExtension(string extension) { Calls.Add(extension); }
        }

        private class Response : HttpResponseBase
        {
            public readonly CachePolicy Policy = new CachePolicy();
            public override HttpCachePolicyBase Cache { get { return Policy; } }
        }

        /// <summary>
        /// Runs the filter once with a fresh recorder and returns its calls in order. With Duration
        /// 0 the test expects no calls at all.
        /// </summary>
        private static List<string> Cache(int duration)
        {
            var response = new Response();
            var context = new ActionExecutedContext { HttpContext = new Context(null, response) };
            new CacheFilterAttribute { Duration = duration }.OnActionExecuted(context);
            return response.Policy.Calls;
        }

        [Fact]
        public void CacheFilterMakesTheResponsePublicForItsDuration()
        {
            Assert.Equal(new[] { "cacheability Public", "expires in 60", "max-age 60", "must-revalidate, proxy-revalidate" }, Cache(60));
            Assert.Empty(Cache(0));
        }
    }
}
