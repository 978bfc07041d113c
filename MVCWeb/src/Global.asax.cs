/*
 * Sets up URL routing when the application starts, based on the IISVersion app setting, and counts
 * one site visit for each new session. With "6", controller URLs carry an .aspx suffix and a
 * separate route sends the empty path to Home/Index. With "7", URLs have no extension. Any other
 * value registers no routes. Session_Start hands the counting to
 * VisitorCountHelper.IncreaseSiteVisitorCount.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Configuration;
using System.Configuration.Provider;
using System.Timers;
using MVCWeb.Helpers;

using System.Web.Mvc;
using System.Web.Routing;

namespace MVCWeb
{
    // Note: For instructions on enabling IIS6 or IIS7 classic mode, 
    // visit http://go.microsoft.com/?LinkId=9394801
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // The setting is compared as a string, so only "6" and "7" register routes; a missing
            // key gives null, which falls to default.
            string version = ConfigurationManager.AppSettings["IISVersion"];

            switch(version)
            { 
                case "6":
                    routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

                    // Example: "/Account.aspx/Login/5" maps to controller Account, action Login,
                    // id "5"; this pattern gives no controller default.
                    routes.MapRoute(
                        "Default",
                        "{controller}.aspx/{action}/{id}",
                        new { action = "Index", id = "" }
                    );

                    // The Default pattern needs a controller segment, so without this route the
                    // empty path "/" would match nothing.
                    routes.MapRoute(
                        "Root",
                        "",
                        new { controller = "Home", action = "Index", id = "" }
                    );
                    break;
                case "7":
                    routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

                    // Example: "/" resolves to Home/Index with id "", and "/Account/Login"
                    // resolves to Account/Login.
                    routes.MapRoute(
                        "Default",
                        "{controller}/{action}/{id}",
                        new { controller = "Home", action = "Index", id = "" }
                    );
                    break;
                default:
                    break;              
            }
        }

        protected void Application_Start()
        {
            // Runs once at start against the process-wide route table.
            RegisterRoutes(RouteTable.Routes);
        }


        protected void Session_Start(object sender, EventArgs e)
        {
            // The application lock serializes concurrent session starts in this process so their
            // read-and-increment steps do not overlap; it is released even when counting fails.
            Application.Lock();
            try
            {
                // An exception thrown here still propagates out of Session_Start after the lock is
                // released.
                VisitorCountHelper.IncreaseSiteVisitorCount();
            }
            finally
            {
                Application.UnLock();
            }
        }
      }
}
