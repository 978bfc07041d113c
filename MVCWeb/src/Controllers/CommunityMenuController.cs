/*
 * Lets administrators manage a community's menu entries in two families: entries whose Type is
 * exactly "CommunityMenu" and entries whose Type contains "BoardMenu". The list and create pages
 * read the community from Session["CommunityId"] and send the user to SelectCommunity first when
 * it is missing. The list pages flatten each family into root entries, each followed by its
 * children. The form pages fill MenuNewViewData with the community, the family's root entries as
 * parent choices, and one sample entry per distinct Type. The POST actions read IsRoot,
 * IsRedirectToView and SortOrder from the raw form and write through the dc LINQ to SQL context,
 * where nothing is stored until SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using MVCWeb.Helpers;
using MVCWeb.Models;

namespace MVCWeb.Controllers
{ 
    /// <summary>
    /// Every action here requires the Administrators role.
    /// </summary>
    public class CommunityMenuController : BaseController
    {

        //
        // GET: /CommunityMenu/

        [Authorize(Roles = "Administrators")]
        public ActionResult Index()
        {
            // Without a chosen community, the selection page gets the current raw URL so it can
            // send the user back here.
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            } 

            // Convert.ToInt32 throws if the session value cannot be read as a number.
            int communityId = Convert.ToInt32(Session["CommunityId"]);

            IList<Menu> menus = new List<Menu>();
            // The community's entries are loaded once, so the root and child filters below run in
            // memory, not as further queries.
            IList<Menu> menusSource = dc.Menus
                .Where(m => m.Type == "CommunityMenu" && m.CommunityId == communityId)
                .OrderBy(m => m.MenuName)
                .ToList();

            // Both 0 and null mark a top-level entry; the POST actions store 0 for roots.
            IList<Menu> rootMenus = menusSource
                .Where(m => m.ParentMenuId == 0 || m.ParentMenuId == null).OrderBy(m => m.MenuName)
                .ToList();
            
            // Each root is followed directly by its children, both sorted by name, and only two
            // levels are shown. For example, roots A and B with child x under A give "<b>A</b>",
            // "-- x", "<b>B</b>". An entry whose parent is itself a child, or is missing, is never
            // listed.
            foreach (Menu item in rootMenus)
            {
                // The names are changed only on the loaded objects; this action never calls
                // SubmitChanges, so the stored names stay as they were.
                item.MenuName = "<b>" + item.MenuName + "</b>";
                menus.Add(item);
                IList<Menu> subMenus = menusSource.Where(m => m.ParentMenuId == item.MenuId).OrderBy(m => m.MenuName).ToList();

                foreach (Menu m in subMenus)  
                {
                    m.MenuName = "-- " + m.MenuName;
                    menus.Add(m);
                }
            }
   
            return View(menus);
        }


        [Authorize(Roles = "Administrators")]
        public ActionResult IndexBoardMenu()
        {
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            }

            int communityId = Convert.ToInt32(Session["CommunityId"]);
            IList<Menu> menus = new List<Menu>();
            // Contains matches every Type that includes the text "BoardMenu", not only that exact
            // value.
            IList<Menu> menusSource = dc.Menus
                .Where(m => m.Type.Contains("BoardMenu") && m.CommunityId == communityId)
                .OrderBy(m => m.MenuName)
                .ToList();

            IList<Menu> rootMenus = menusSource
                .Where(m => m.ParentMenuId == 0 || m.ParentMenuId == null).OrderBy(m => m.MenuName)
                .ToList();
            
            foreach (Menu item in rootMenus)
            {
                item.MenuName = "<b>" + item.MenuName + "</b>";
                menus.Add(item);
                IList<Menu> subMenus = menusSource.Where(m => m.ParentMenuId == item.MenuId).OrderBy(m => m.MenuName).ToList();

                foreach (Menu m in subMenus)  
                {
                    m.MenuName = "-- " + m.MenuName;
                    menus.Add(m);
                }
            }
   
            return View(menus);
        }

        //
        // GET: /CommunityMenu/Create

        [Authorize(Roles = "Administrators")]
        public ActionResult Create()
        {
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            }

            int communityId = Convert.ToInt32(Session["CommunityId"]);

            MVCWeb.Models.ViewData.MenuNewViewData data = new MVCWeb.Models.ViewData.MenuNewViewData();
            data.Menu = new Menu();
            // Single throws if the session id matches no community.
            data.Community = dc.Communities.Single(c => c.CommunityId == communityId);
            // Only root entries of this family are offered as parents, so a new entry can sit at
            // most one level below a root.
            data.Parents = dc.Menus.Where(m => m.CommunityId == communityId && (m.ParentMenuId == 0 || m.ParentMenuId == null) && m.Type == "CommunityMenu")
                .OrderBy(x => x.MenuName).ToList();

            // The grouping runs over every community's entries and keeps the first entry of each
            // distinct Type. It runs when ToList is called.
            var menuTypes = from e in dc.Menus
                            group e by e.Type into g
                            select g.First();
            data.Types = menuTypes.ToList();
            return View(data);
        } 


        [Authorize(Roles = "Administrators")]
        public ActionResult CreateBoardMenu()
        {
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            }

            int communityId = Convert.ToInt32(Session["CommunityId"]);

            MVCWeb.Models.ViewData.MenuNewViewData data = new MVCWeb.Models.ViewData.MenuNewViewData();
            data.Menu = new Menu();
            data.Community = dc.Communities.Single(c => c.CommunityId == communityId);
            data.Parents = dc.Menus.Where(m => m.CommunityId == communityId && (m.ParentMenuId == 0 || m.ParentMenuId == null) && m.Type.Contains("BoardMenu"))
                .OrderBy(x => x.MenuName).ToList();

            var menuTypes = from e in dc.Menus
                            group e by e.Type into g
                            select g.First();
            data.Types = menuTypes.ToList();
            return View(data);
        } 


        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult CreateBoardMenu(Menu menu, FormCollection collection)
        {
            try
            {
                // Any value other than exactly "false" makes the entry a root. A ticked MVC
                // checkbox posts "true,false", which counts as root. A missing field gives null,
                // so Equals throws and the catch below runs.
                if (!collection["IsRoot"].Equals("false"))
                {
                    menu.ParentMenuId = 0;
                }

                // The posted Type is always replaced, so this action creates only plain
                // "BoardMenu" entries.
                menu.Type = "BoardMenu";
                dc.Menus.InsertOnSubmit(menu);
                dc.SubmitChanges();

                // Only the exact value "true" leads to the list. Otherwise the browser is sent
                // back to the same URL, which loads an empty form for the next entry.
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("IndexBoardMenu");
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch (Exception ex)
            {
                // On any failure, including a missing form field, the form is shown again with the
                // posted values and the error.
                ModelState.AddModelError("", ex.Message);

                MVCWeb.Models.ViewData.MenuNewViewData data = new MVCWeb.Models.ViewData.MenuNewViewData();
                data.Menu = menu;
                // SingleOrDefault lets the form still be built when the posted CommunityId matches
                // no community; Community is then null.
                data.Community = dc.Communities.SingleOrDefault(c => c.CommunityId == menu.CommunityId);
                data.Parents = dc.Menus.Where(m => m.CommunityId == menu.CommunityId && (m.ParentMenuId == 0 || m.ParentMenuId == null) && m.Type.Contains("BoardMenu"))
                    .OrderBy(x => x.MenuName).ToList();
                data.Types = (from e in dc.Menus group e by e.Type into g select g.First()).ToList();
                return View(data);
            }
        }

        //
        // POST: /CommunityMenu/Create

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators")]
        public ActionResult Create(Menu menu, FormCollection collection)
        {
            try
            {
                // Same root rule as CreateBoardMenu: anything but exactly "false", such as
                // "true,false", stores ParentMenuId 0.
                if (!collection["IsRoot"].Equals("false"))
                {
                    menu.ParentMenuId = 0;
                }

                // Whatever Type was posted, the new entry is stored as "CommunityMenu".
                menu.Type = "CommunityMenu";
                dc.Menus.InsertOnSubmit(menu);
                dc.SubmitChanges();

                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("Index");
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch (Exception ex)
            {
                // The form is shown again with the posted values, and the parent choices are
                // limited to the posted community's "CommunityMenu" roots.
                ModelState.AddModelError("", ex.Message);

                MVCWeb.Models.ViewData.MenuNewViewData data = new MVCWeb.Models.ViewData.MenuNewViewData();
                data.Menu = menu;
                data.Community = dc.Communities.SingleOrDefault(c => c.CommunityId == menu.CommunityId);
                data.Parents = dc.Menus.Where(m => m.CommunityId == menu.CommunityId && (m.ParentMenuId == 0 || m.ParentMenuId == null) && m.Type == "CommunityMenu")
                    .OrderBy(x => x.MenuName).ToList();
                data.Types = (from e in dc.Menus group e by e.Type into g select g.First()).ToList();
                return View(data);
            }
        }

        //
        // GET: /CommunityMenu/Edit/5
 
        [Authorize(Roles = "Administrators")]
        public ActionResult Edit(int id)
        {
            MVCWeb.Models.ViewData.MenuNewViewData data = new MVCWeb.Models.ViewData.MenuNewViewData();
            // Unlike the list and create pages, this page does not need the session; the community
            // comes from the entry itself. First throws if no entry has this id, and nothing here
            // catches it.
            data.Menu = dc.Menus.First(x => x.MenuId == id);
            data.Community = dc.Communities.Single(c => c.CommunityId == data.Menu.CommunityId);

            data.Parents = dc.Menus.Where(m => m.CommunityId == data.Menu.CommunityId && (m.ParentMenuId == 0 || m.ParentMenuId == null) && m.Type == "CommunityMenu")
                .OrderBy(x => x.MenuName).ToList();

            var menuTypes = from e in dc.Menus
                            group e by e.Type into g
                            select g.First();
            data.Types = menuTypes.ToList();
            return View(data);
        }



        [Authorize(Roles = "Administrators")]
        public ActionResult EditBoardMenu(int id)
        {
            MVCWeb.Models.ViewData.MenuNewViewData data = new MVCWeb.Models.ViewData.MenuNewViewData();
            data.Menu = dc.Menus.First(x => x.MenuId == id);
            data.Community = dc.Communities.Single(c => c.CommunityId == data.Menu.CommunityId);

            // data.Community.CommunityId holds the same value as the entry's CommunityId, since
            // the community was looked up by it.
            data.Parents = dc.Menus.Where(m => m.CommunityId == data.Community.CommunityId && (m.ParentMenuId == 0 || m.ParentMenuId == null) && m.Type.Contains("BoardMenu"))
                .OrderBy(x => x.MenuName).ToList();

            var menuTypes = from e in dc.Menus
                            group e by e.Type into g
                            select g.First();
            data.Types = menuTypes.ToList();
            return View(data);
        }

        //
        // POST: /CommunityMenu/Edit/5

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators")]
        public ActionResult EditBoardMenu(int id, Menu menu, FormCollection collection)
        {
            try
            {
                // Changes are made on c, the tracked database entry, not on the bound menu. Only
                // the fields copied below are updated, so CommunityId stays unchanged.
                Menu c = dc.Menus.Single(x => x.MenuId == id);

                if (!collection["IsRoot"].Equals("false"))
                {
                    menu.ParentMenuId = 0;
                }

                c.MenuName = menu.MenuName;
                c.ParentMenuId = menu.ParentMenuId;
                c.Link = menu.Link;
                // SortOrder is read from the raw form. A missing field converts to 0, and
                // non-numeric text throws a FormatException, which leads to the catch.
                c.SortOrder = Convert.ToInt32(collection["SortOrder"]);
                // An entry keeps its own kind of board type; any other Type becomes plain
                // "BoardMenu".
                c.Type = c.Type != null && c.Type.Contains("BoardMenu") ? c.Type : "BoardMenu";
                c.Desc = menu.Desc;
                c.Active = menu.Active;

                dc.SubmitChanges();

                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("IndexBoardMenu");
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);

                // The form is rebuilt from the tracked entry, which holds the changes copied onto it
                // before the failure.
                MVCWeb.Models.ViewData.MenuNewViewData data = new MVCWeb.Models.ViewData.MenuNewViewData();
                data.Menu = dc.Menus.Single(x => x.MenuId == id);

                data.Parents = dc.Menus.Where(m => m.CommunityId == data.Menu.CommunityId && (m.ParentMenuId == 0 || m.ParentMenuId == null) && m.Type.Contains("BoardMenu"))
                    .OrderBy(x => x.MenuName).ToList();

                var menuTypes = from e in dc.Menus
                                group e by e.Type into g
                                select g.First();
                data.Types = menuTypes.ToList();
                return View(data);
            }
        }


        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)] 
        public ActionResult Edit(int id, Menu menu, FormCollection collection)
        {
            try
            {
                // The entry is looked up the same way as in EditBoardMenu; Single throws, and the
                // form is shown again, when no entry has this id.
                Menu c = dc.Menus.Single(x => x.MenuId == id);

                if (!collection["IsRoot"].Equals("false"))
                {
                    menu.ParentMenuId = 0;
                }

                c.MenuName = menu.MenuName;
                c.ParentMenuId = menu.ParentMenuId;
                c.Link = menu.Link;
                c.SortOrder = Convert.ToInt32(collection["SortOrder"]);
                // Saving through this action always turns the entry into a "CommunityMenu",
                // whatever its Type was before.
                c.Type = "CommunityMenu";
                c.Desc = menu.Desc;
                c.Active = menu.Active;

                dc.SubmitChanges();

                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("Index");
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);

                MVCWeb.Models.ViewData.MenuNewViewData data = new MVCWeb.Models.ViewData.MenuNewViewData();
                // As in EditBoardMenu, the tracked entry is shown with the values copied onto it
                // before the failure.
                data.Menu = dc.Menus.Single(x => x.MenuId == id);

                data.Parents = dc.Menus.Where(m => m.CommunityId == data.Menu.CommunityId && (m.ParentMenuId == 0 || m.ParentMenuId == null) && m.Type=="CommunityMenu")
                    .OrderBy(x => x.MenuName).ToList();

                var menuTypes = from e in dc.Menus
                                group e by e.Type into g
                                select g.First();
                data.Types = menuTypes.ToList();
                return View(data);
            }
        }

        //
        // POST: /CommunityMenu/Delete/5
        [AcceptVerbs(HttpVerbs.Post)] 
        [Authorize(Roles = "Administrators")]
        public ActionResult Delete(int id)
        {
            try
            {
                // First throws when the id is unknown; the catch then shows the error.
                Menu menu = dc.Menus.First(x => x.MenuId == id);

                dc.Menus.DeleteOnSubmit(menu);
                dc.SubmitChanges();

                // After a delete, the user always goes to the community menu list.
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                // The view is rendered without a model, with only the error in ModelState.
                return View();
            }
        }
    }
}
