/*
 * Lets administrators list, create, edit and delete site-wide menu entries, the rows whose
 * CommunityId is null or 0, through the inherited dc data context. Index flattens the two-level
 * menu tree into one indented list for display. The Create and Edit forms both get the root menus
 * as parent choices and one sample menu per Type as type choices. After a successful save, each
 * post goes either to Index or back to its own URL.
 */
using System.Linq; 
using System.Web.Mvc; 
using System.Web.Security; 
using System.Collections.Generic; 

using MVCWeb.Models; 
using MVCWeb.Models.ViewData; 

namespace MVCWeb.Controllers {

	public class MenuController : BaseController {
		[Authorize(Roles = "Administrators")]
		public ActionResult Index() {
			//显示菜单内容
			IList<Menu> menus = new List<Menu>();
			// Null and 0 both mean "no community" here, and likewise "no parent" below; entries
			// nested deeper than one level under a root are not listed.
			var menusSource = dc.Menus.Where(m => m.CommunityId == null || m.CommunityId == 0).OrderBy(m => m.MenuName).ToList();
			var rootMenus = menusSource.Where(m => m.ParentMenuId == null || m.ParentMenuId == 0).OrderBy(m => m.MenuName).ToList();
			foreach (var rootMenu in rootMenus) {
				// The markup is added only to the loaded objects for display; this action never
				// calls SubmitChanges.
				rootMenu.MenuName = "<b>" + rootMenu.MenuName + "</b>";
				menus.Add(rootMenu);
				var subMenus = menusSource.Where(m => m.ParentMenuId == rootMenu.MenuId).OrderBy(m => m.MenuName).ToList();
				foreach (var subMenu in subMenus) {
					subMenu.MenuName = "-- " + subMenu.MenuName;
					menus.Add(subMenu);
				}
			}

			return View(menus);
		}

		[Authorize(Roles = "Administrators")]
		public ActionResult Create() {
			return View(NewViewData(new Menu()));
		}

		// The Create form for this menu, with the site-wide roots to choose a parent from.
		private MenuNewViewData NewViewData(Menu menu) {
			var vd = new MenuNewViewData();
			vd.Menu = menu;
			vd.Parents = dc.Menus.Where(m => (m.CommunityId == 0 || m.CommunityId == null) && (m.ParentMenuId == 0 || m.ParentMenuId == null)).OrderBy(x => x.MenuName).ToList();
			// Grouping by Type and keeping each group's first row yields one entry per distinct
			// type, excluding "CommunityMenu".
			vd.Types = dc.Menus.GroupBy(e => e.Type).Select(g => g.First()).Where(m => m.Type != "CommunityMenu").ToList();
			return vd;
		}

		[Authorize(Roles = "Administrators")]
		[AcceptVerbs(HttpVerbs.Post)]
		public ActionResult Create(Menu menu, FormCollection collection) {
			try {
				// Any posted value other than exactly "false" makes the menu a root with
				// ParentMenuId 0.
				if (!collection["IsRoot"].Equals("false")) {
					menu.ParentMenuId = 0;
				}
				// A typed new type takes precedence over the one picked from the list.
				if (!string.IsNullOrEmpty(collection["NewType"])) {
					menu.Type = collection["NewType"];
				}
				dc.Menus.InsertOnSubmit(menu);
				dc.SubmitChanges();

				// Determines which page will display (manual or automatic)
				if ("true".Equals(collection["IsRedirectToView"])) {
					return RedirectToAction("Index");
				} else {
					// Redirecting to the raw URL reloads the empty Create form, so another menu
					// can be entered.
					return Redirect(Request.RawUrl);
				}
			} catch (System.Exception ex) {
				ModelState.AddModelError("", ex.Message);
				// The form is shown again with the posted values and the error.
				return View(NewViewData(menu));
			}
		}

		[Authorize(Roles = "Administrators")]
		public ActionResult Edit(int id) {
			var vd = new MenuNewViewData();
			vd.Menu = dc.Menus.Single(x => x.MenuId == id);
			vd.Parents = dc.Menus.Where(m => (m.CommunityId == 0 || m.CommunityId == null) && (m.ParentMenuId == 0 || m.ParentMenuId == null)).OrderBy(x => x.MenuName).ToList();
			vd.Types = dc.Menus.GroupBy(e => e.Type).Select(g => g.First()).ToList();
			return View(vd);
		}

		//Post:编辑菜单方法
		[Authorize(Roles = "Administrators")]
		[AcceptVerbs(HttpVerbs.Post)]
		public ActionResult Edit(int id, Menu menu, FormCollection collection) {
			try {
				// First throws when no menu has this id, which sends control to the catch below.
				var m = dc.Menus.First(x => x.MenuId == id);
				if (!collection["IsRoot"].Equals("false")) {
					menu.ParentMenuId = 0;
				}
				if (!string.IsNullOrEmpty(collection["NewType"])) {
					menu.Type = collection["NewType"];
				}
				m.MenuName = menu.MenuName;
				m.ParentMenuId = menu.ParentMenuId;
				m.Link = menu.Link;
				m.SortOrder = menu.SortOrder;
				m.Type = menu.Type;
				m.Desc = menu.Desc;
				// Saving through this form always clears the community, making the menu site-wide.
				m.CommunityId = null;
				m.Active = menu.Active;
				dc.SubmitChanges();

				// Determines which page will display (manual or automatic)
				if ("true".Equals(collection["IsRedirectToView"])) {
					return RedirectToAction("Index");
				} else {
					return Redirect(Request.RawUrl);
				}
			} catch (System.Exception ex) {
				// The form is shown again as Edit shows it, with the error.
				ModelState.AddModelError("", ex.Message);
				return Edit(id);
			}
		}

		[AcceptVerbs(HttpVerbs.Post)]
		[Authorize(Roles = "Administrators")]
		public ActionResult Delete(int id) {
			try {
				//单条删除
				var m = dc.Menus.First(x => x.MenuId == id);
				dc.Menus.DeleteOnSubmit(m);
				dc.SubmitChanges();

				return RedirectToAction("Index");
			} catch (System.Exception ex) {
				ModelState.AddModelError("", ex.Message);
				// This view is rendered without a model.
				return View();
			}


		}
	}
}
