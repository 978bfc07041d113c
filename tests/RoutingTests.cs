using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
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
        private class Request : HttpRequestBase
        {
            private readonly string _path;
            public Request(string path) { _path = path; }
            public override string AppRelativeCurrentExecutionFilePath { get { return _path; } }
            public override string PathInfo { get { return ""; } }
        }

        private class Context : HttpContextBase
        {
            private readonly HttpRequestBase _request;
            private readonly HttpResponseBase _response;
            public Context(HttpRequestBase request, HttpResponseBase response) { _request = request; _response = response; }
            public override HttpRequestBase Request { get { return _request; } }
            public override HttpResponseBase Response { get { return _response; } }
        }

        private static RouteCollection Routes(string iisVersion)
        {
            var settings = ConfigurationManager.AppSettings;
            typeof(System.Collections.Specialized.NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false, null);
            settings["IISVersion"] = iisVersion;
            var routes = new RouteCollection();
            MvcApplication.RegisterRoutes(routes);
            settings["IISVersion"] = "7";
            return routes;
        }

        private static string Match(RouteCollection routes, string path)
        {
            RouteData data = routes.GetRouteData(new Context(new Request(path), null));
            return data == null ? null : data.Values["controller"] + "/" + data.Values["action"] + "/" + data.Values["id"];
        }

        [Fact]
        public void IisVersionChoosesTheRoutes()
        {
            var seven = Routes("7");
            Assert.Equal("Doc/Edit/5", Match(seven, "~/Doc/Edit/5"));
            Assert.Equal("Home/Index/", Match(seven, "~/"));

            var six = Routes("6");
            Assert.Equal("Home/Index/", Match(six, "~/Home.aspx/Index"));
            Assert.Equal("Home/Index/", Match(six, "~/"));
            Assert.Null(Match(six, "~/Home/Index"));

            Assert.Empty(Routes("8"));
        }

        private class CachePolicy : HttpCachePolicyBase
        {
            public List<string> Calls = new List<string>();
            public override void SetCacheability(HttpCacheability cacheability) { Calls.Add("cacheability " + cacheability); }
            public override void SetExpires(DateTime date) { Calls.Add("expires in " + Math.Round((date - DateTime.Now).TotalSeconds)); }
            public override void SetMaxAge(TimeSpan delta) { Calls.Add("max-age " + delta.TotalSeconds); }
            public override void AppendCacheExtension(string extension) { Calls.Add(extension); }
        }

        private class Response : HttpResponseBase
        {
            public readonly CachePolicy Policy = new CachePolicy();
            public override HttpCachePolicyBase Cache { get { return Policy; } }
        }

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
