/*
 * Admin-only MVC controller that lists, creates, edits and toggles document categories through the
 * data context dc it inherits from BaseController. Each listing builds a flat two-level list.
 * Categories other than id 1 are loaded once, sorted by name. Those whose parent is 0 or null
 * become roots, and each root is followed by its direct children with "-- " in front. The POST
 * actions read form fields by key, submit, and redirect; on any exception they rebuild the list
 * and show the form again with the category as entered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using MVCWeb.Models;
using MVCWeb.Models.ViewData;


namespace MVCWeb.Controllers
{
    public class DocCategoryController : BaseController
    {
        //
        // GET: /DocCategory/

        [Authorize(Roles = "Administrators")]
        public ActionResult Index()
        {
            IList<DocCategory> indentedCategories = new List<DocCategory>();
            // ToList runs the query once, so the root and child filters below run in memory on the
            // same loaded objects. Id 1 is left out of every list built this way.
            IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c => c.Category).ToList();
            IList<DocCategory> rootCategories = categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();
            
            foreach(DocCategory item in rootCategories)
            {
                // The names are changed on the loaded objects themselves, so the view gets root
                // names already wrapped in bold markup and child names already prefixed.
                item.Category = "<b>" + item.Category + "</b>";
                indentedCategories.Add(item);
                // Only direct children of a root are added. With roots A(3) and B(5), X under 3
                // and Y under X, the list is A, -- X, B. Y never appears, and neither does a
                // category whose parent is id 1 or an id that isn't loaded.
                foreach (DocCategory category in categories.Where(c => c.ParentDocCategoryId == item.DocCategoryId).OrderBy(c => c.Category).ToList())
                {
                    category.Category = "-- " + category.Category;
                    indentedCategories.Add(category);
                }
            }

            return View(indentedCategories);
        }

        [Authorize(Roles = "Administrators")]
        public ActionResult Details(int id)
        {
            return View();
        }

        //
        // GET: /DocCategory/Create

        [Authorize(Roles = "Administrators")]
        public ActionResult Create()
        {
            // This builds the same list as Index but without bold markup. Here it serves as the
            // choice of parent categories.
            IList<DocCategory> indentedCategories = new List<DocCategory>();
            IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c => c.Category).ToList();
            IList<DocCategory> rootCategories = categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();

            foreach (DocCategory item in rootCategories)
            {
                indentedCategories.Add(item);
                foreach (DocCategory category in categories.Where(c => c.ParentDocCategoryId == item.DocCategoryId).OrderBy(c => c.Category).ToList())
                {
                    category.Category = "-- " + category.Category;
                    indentedCategories.Add(category);
                }
            }

            DocCategoryNewViewData viewData = new DocCategoryNewViewData();
            viewData.Categories = indentedCategories;
            // An empty category makes the form render blank.
            viewData.DocCategory = new DocCategory();

            return View(viewData);
        }

        //
        // POST: /DocCategory/Create

        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Create(DocCategory category, FormCollection collection)
        {
            // The bound parameter is replaced, so every value comes from the raw form keys below.
            category = new DocCategory();

            try
            {
                category.Category = collection["Category"];
                category.Desc = collection["Desc"];
                // Convert.ToInt32 turns a null string into 0. Non-numeric text throws
                // FormatException, which the catch handles.
                category.SortOrder = Convert.ToInt32(collection["SortOrder"]);
                // Any value other than exactly "false", such as "true" or "on", counts as true. A
                // missing key throws here and ends in the catch.
                category.IsCommunityDoc = collection["IsCommunityDoc"].Equals("false") ? false : true;

                // An empty or missing parent leaves ParentDocCategoryId at the new object's
                // default.
                if (!string.IsNullOrEmpty(collection["ParentDocCategoryId"]))
                {
                    category.ParentDocCategoryId = Convert.ToInt32(collection["ParentDocCategoryId"]);
                }

                // A missing IsRoot key makes the Equals call below throw. That is handled by the
                // catch.
                // This must follow the parent assignment. A checked IsRoot overrides whatever
                // parent was chosen and stores 0, which the listings treat as top-level.
                if (!collection["IsRoot"].Equals("false"))
                {
                    category.ParentDocCategoryId = 0;
                }

                dc.DocCategories.InsertOnSubmit(category);
                dc.SubmitChanges();

                //redirect to Documents Index page if we are creating category from admin category
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("Index");
                }
                //otherwise, redirect to request raw url
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch
            {
                IList<DocCategory> indentedCategories = new List<DocCategory>();
                IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c => c.Category).ToList();
                IList<DocCategory> rootCategories = categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();

                foreach (DocCategory item in rootCategories)
                {
                    indentedCategories.Add(item);
                    foreach (DocCategory c in categories.Where(c => c.ParentDocCategoryId == item.DocCategoryId).OrderBy(c => c.Category).ToList())
                    {
                        c.Category = "-- " + c.Category;
                        indentedCategories.Add(c);
                    }
                }

                DocCategoryNewViewData viewData = new DocCategoryNewViewData();
                viewData.Categories = indentedCategories;
                // The category holds whatever fields were set before the step that threw, so the
                // user sees their input again.
                viewData.DocCategory = category;

                return View(viewData);
            }
        }

        //
        // GET: /DocCategory/Edit/5

        [Authorize(Roles = "Administrators")]
        public ActionResult Edit(int id)
        {
            DocCategoryNewViewData viewData = new DocCategoryNewViewData();

            IList<DocCategory> indentedCategories = new List<DocCategory>();
            IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c => c.Category).ToList();
            IList<DocCategory> rootCategories = categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();

            foreach (DocCategory item in rootCategories)
            {
                indentedCategories.Add(item);
                foreach (DocCategory category in categories.Where(c => c.ParentDocCategoryId == item.DocCategoryId).OrderBy(c => c.Category).ToList())
                {
                    // Children are added as new objects holding only the id and the prefixed name,
                    // so the loaded entities keep their real names. One of them may be the very
                    // object shown in the form, since the data context returns one instance per
                    // row.
                    indentedCategories.Add(new DocCategory { DocCategoryId = category.DocCategoryId, Category = "-- " + category.Category });
                }
            }


            // First throws if no category has this id, and nothing here catches it. Id 1 can still
            // be opened here even though it is left out of the lists.
            viewData.DocCategory = dc.DocCategories.First(x => x.DocCategoryId == id);
            viewData.Categories = indentedCategories;
            return View(viewData);
        }

        //
        // POST: /DocCategory/Edit/5

        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Edit(int id, DocCategory category, FormCollection collection)
        {
            // This is outside the try, so an unknown id, or more than one row with that id, throws
            // out of the action instead of showing the form again.
            category = dc.DocCategories.Single(x => x.DocCategoryId == id);
            try
            {
                // The fields are written onto the tracked entity, so SubmitChanges below saves
                // exactly these edits.
                category.Category = collection["Category"];
                category.Desc = collection["Desc"];
                category.SortOrder = Convert.ToInt32(collection["SortOrder"]);
                category.IsCommunityDoc = collection["IsCommunityDoc"].Equals("false") ? false : true;
                
                if (!string.IsNullOrEmpty(collection["ParentDocCategoryId"]))
                {
                    category.ParentDocCategoryId = Convert.ToInt32(collection["ParentDocCategoryId"]);
                }

                // As in Create, this comes after the parent assignment, so a checked IsRoot
                // replaces the chosen parent with 0.
                if (!collection["IsRoot"].Equals("false"))
                {
                    category.ParentDocCategoryId = 0;
                }

                // Only this category has been changed at this point. The list-building happens
                // only in the catch.
                dc.SubmitChanges();

                return RedirectToAction("Index");
            }
            catch
            {
                IList<DocCategory> indentedCategories = new List<DocCategory>();
                IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c => c.Category).ToList();
                IList<DocCategory> rootCategories = categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();

                foreach (DocCategory item in rootCategories)
                {
                    indentedCategories.Add(item);
                    foreach (DocCategory c in categories.Where(c => c.ParentDocCategoryId == item.DocCategoryId).OrderBy(c => c.Category).ToList())
                    {
                        // Copies are used again here, so the edited entity, which has been changed
                        // already, does not get the "-- " prefix.
                        indentedCategories.Add(new DocCategory { DocCategoryId = c.DocCategoryId, Category = "-- " + c.Category });
                    }
                }

                DocCategoryNewViewData viewData = new DocCategoryNewViewData();
                viewData.Categories = indentedCategories;
                // This is the tracked entity with the form values already applied, so the form
                // shows what was entered rather than what is stored.
                viewData.DocCategory = category;

                return View(viewData);
            }
        }

        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ChangeStatus(int id)
        {
            // First throws if the id is unknown. Each call flips Active, so posting twice restores
            // the original state.
            DocCategory category = dc.DocCategories.First(x => x.DocCategoryId == id);

            category.Active = !category.Active;

            dc.SubmitChanges();

            // The toggle is saved before the view is returned, and the view gets no model.
            return View();
        }
    }
}
