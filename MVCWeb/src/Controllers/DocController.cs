/*
 * Serves document pages and uploads for communities. The list actions read the current community
 * from Session["CommunityId"] and redirect to SelectCommunity when none is chosen. The create and
 * edit actions save posted files under the application's Uploads folder and record each file's
 * app-relative URL on a Doc. Ordinary documents are filed under
 * Uploads\{CompanyId}\{communityId}\{category}\Doc\ and are tied to their community by a
 * CommunityDoc row created after the Doc is inserted. Category 1 documents skip that link, use
 * community folder 1, and have their own create, edit and list actions. Stored FullPath values are
 * mapped back to disk with Server.MapPath whenever a replaced or removed file has to be deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Configuration;

using System.IO;
using System.Data;
using MVCWeb.Helpers;
using MVCWeb.Models;
using MVCWeb.Models.ViewData;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// Most actions require the Administrators or PropertyManagers role; Details and Download need
    /// only a signed-in user, and Delete requires Administrators.
    /// </summary>
    public class DocController : BaseController
    {
        /// <summary>
        /// Landing page for the selected community: it fills CommunityName, CommunityId,
        /// CurrentView and a prebuilt image tag in ViewData for the view.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]

        public ActionResult Index()
        {
            // Without a chosen community the user is sent to SelectCommunity, with ReturnUrl set
            // to this request's raw URL so the selection can lead back here.
            if (Session["CommunityId"] == null)
                return RedirectToAction("Index", "SelectCommunity", new { ReturnUrl = Request.RawUrl });

            int communityId = Convert.ToInt32(Session["CommunityId"]);

            // Single throws if the session holds an id that matches no community, or matches more
            // than one.
            Community c = dc.Communities.Single(x => x.CommunityId == communityId);

            ViewData["CommunityName"] = c.Name;
            ViewData["CommunityId"] = c.CommunityId;
            ViewData["CurrentView"] = string.Format("Welcome to {0}", c.Name);

            if (!string.IsNullOrEmpty(c.ImgUrl))
            {
                // ImgUrl is stored relative to the site root; prefixing "~/" lets Url.Content
                // resolve it against the application path, so "images/pool.png" becomes
                // "~/images/pool.png" and then a rooted URL.
                ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content(string.Concat("~/", c.ImgUrl)));
            }
            else
            {
                ViewData["CommunityImgUrl"] = string.Empty;
            }
            return View();
        }

        /// <summary>
        /// Lists each Doc linked to the current community by following every CommunityDoc row to
        /// its Doc; a doc linked twice appears twice in the model.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult IndexCommunityDoc()
        {
            if (Session["CommunityId"] == null)
                return RedirectToAction("Index", "SelectCommunity", new { ReturnUrl = Request.RawUrl });
            int communityId = Convert.ToInt32(Session["CommunityId"]);
            var comCateDocList = dc.CommunityDocs.Where(x => x.CommunityId == communityId).ToList();
            IList<Doc> model = new List<Doc>();
            foreach (CommunityDoc cDoc in comCateDocList)
            {
                model.Add(cDoc.Doc);
            }
            return View(model);
        }

        /// <summary>
        /// Shows category 1 as groups; since every doc is filtered to that one category before
        /// grouping by DocCategory, the result holds at most one group.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult IndexOfLegislative()
        {
            IQueryable<IGrouping<DocCategory, Doc>> query = from x in dc.Docs
                                                            where x.DocCategoryId == 1 //Legislative Category id = 1
                                                            group x by x.DocCategory;

            var result = query.Select(r => new { Category = r.Key, Docs = r });

            IList<DocCategory> categories = new List<DocCategory>();
            foreach (var item in result)
            {
                DocCategory category = new DocCategory();
                category.Category = item.Category.Category;
                category.DocCategoryId = item.Category.DocCategoryId;
                // Docs is taken from the key category's own Docs collection, not from the grouped
                // rows, so the view sees whatever that association holds.
                category.Docs = item.Category.Docs;
                categories.Add(category);
            }

            return View(categories.ToList());
        }

        /// <summary>
        /// First throws when no doc has this id, so an unknown id surfaces as an error rather than
        /// an empty view.
        /// </summary>
        [Authorize]
        public ActionResult Details(int id)
        {
            var model = dc.Docs.First(x => x.DocId == id);
            return View(model);
        }

        [Authorize]
        public ActionResult Download(string path)
        {
            return RedirectToAction("Index");
        }

        /// <summary>
        /// The current community must be chosen first because Create POST files the upload under
        /// the session community.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Create()
        {
            if (Session["CommunityId"] == null)
                return RedirectToAction("Index", "SelectCommunity", new { ReturnUrl = Request.RawUrl });

            int communityId = Convert.ToInt32(Session["CommunityId"]);
            ViewData["CommunityId"] = communityId;

            DocumentNewViewData viewData = new DocumentNewViewData();
            // Category 1 is left out of these choices; documents in it are created through
            // CreateLegislativeDoc, which assigns that category itself.
            IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c=>c.Category).ToList();

            // Top-level categories are those whose ParentDocCategoryId is 0 or null; both values
            // count as "no parent" everywhere in this controller.
            IList<DocCategory> parentCategories = categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();
            viewData.Categories = parentCategories;
            // The full list, parents and children, goes to the cascading list under the
            // DocCategoryId key, while viewData.Categories holds only the parents.
            CascadingSelectList cascadingSelectList = new CascadingSelectList(categories, "ParentDocCategoryId", "DocCategoryId", "Category");
            ViewData["DocCategoryId"] = cascadingSelectList;

            viewData.Communities = (from c in dc.Communities
                                    orderby c.Name
                                    select c).ToList();

            viewData.Document = new Doc();
            return View(viewData);
        }

        /// <summary>
        /// Unlike Create, this form offers every category, including 1, and needs no selected
        /// community.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult CreateLegislativeDoc()
        {
            DocumentNewViewData viewData = new DocumentNewViewData();
            viewData.Document = new Doc();
            viewData.Categories = (from c in dc.DocCategories
                                   orderby c.Category
                                   select c).ToList();
            return View(viewData);
        }

        /// <summary>
        /// Saves any uploaded file and inserts the Doc as category 1 with no CommunityDoc link; the
        /// form's IsRedirectToView flag chooses between the legislative list and reloading this
        /// form.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult CreateLegislativeDoc(Doc documentToCreate, FormCollection collection)
        {
            try
            {
                // Raises the request's script timeout to 300 seconds for the file saves below.
                Server.ScriptTimeout = 300;

                // CompanyId comes from appSettings; Convert.ToInt32 of a missing setting yields 0,
                // so files would then go under Uploads\0\.
                int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);

                // 对于legislative doc来说，其communityId是固定不变的。可以指定为1
                int communityId = 1;

                // Request.Files is enumerated by input name and empty inputs are skipped; with
                // several non-empty files the Doc keeps the size and URL of the last one saved.
                foreach (string inputTagName in Request.Files)
                {
                    HttpPostedFileBase file = Request.Files[inputTagName];
                    if (file.ContentLength > 0)
                    {
                        // The folder is kept relative, e.g. companyId 5 gives "Uploads\5\1\Doc\",
                        // so it can be turned into a URL as well as a disk path.
                        string fullHostDocFolderPathRelativeToBaseFolder = "Uploads\\" + companyId + "\\" + communityId + "\\Doc\\";
                        // Appending to BaseDirectory gives the disk folder; CreateDirectory also
                        // creates any missing parent folders.
                        string fullHostDocFolderPath = AppDomain.CurrentDomain.BaseDirectory + fullHostDocFolderPathRelativeToBaseFolder;
                        if (!Directory.Exists(fullHostDocFolderPath))
                            Directory.CreateDirectory(fullHostDocFolderPath);

                        #region saving doc
                        string fileName = Path.GetFileName(file.FileName);
                        string savingPath = Path.Combine(fullHostDocFolderPath, fileName);
                        string fileExtension = Path.GetExtension(file.FileName).ToLower();
                        int successorIndex = 0;
                        // The loop tests the converted name, the same form the file is saved
                        // under. For names the conversion leaves unchanged, an existing
                        // "Report.PDF" leads to "Report1.pdf", then "Report2.pdf" and so on; later
                        // tries take the extension in lower case, while the first keeps it as
                        // uploaded.
                        while (System.IO.File.Exists(Path.Combine(fullHostDocFolderPath, FileHelper.ConvertToSafeFilename(fileName))))
                        {
                            // if file exists, writing the successorIndex
                            successorIndex++;
                            fileName = Path.GetFileNameWithoutExtension(file.FileName) + successorIndex.ToString() + fileExtension;
                        }

                        // The chosen name is converted once more so the saved file carries exactly
                        // the name the loop checked.
                        fileName = FileHelper.ConvertToSafeFilename(fileName);

                        savingPath = Path.Combine(fullHostDocFolderPath, fileName);
                        file.SaveAs(savingPath);
                        #endregion
                        documentToCreate.Size = file.ContentLength;
                        // FullPath and URLLink get the same app-relative URL, e.g.
                        // "~/Uploads/5/1/Doc/Report1.pdf" resolved by Url.Content; Server.MapPath
                        // turns it back into a disk path whenever the file is deleted.
                        documentToCreate.FullPath = Url.Content(string.Concat("~/", fullHostDocFolderPathRelativeToBaseFolder.Replace('\\', '/'), fileName));
                        documentToCreate.URLLink = Url.Content(string.Concat("~/", fullHostDocFolderPathRelativeToBaseFolder.Replace('\\', '/'), fileName));

                    }
                }

                // The category is forced to 1 whatever the form posted, and ModifiedDate is
                // stamped with server local time.
                documentToCreate.DocCategoryId = 1;
                documentToCreate.ModifiedDate = System.DateTime.Now;

                dc.Docs.InsertOnSubmit(documentToCreate);
                dc.SubmitChanges();
                // Only the exact string "true" counts; any other value, or a missing field,
                // reloads the form via the raw URL.
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("IndexOfLegislative");
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch
            {
                // On any failure the file named by FullPath is deleted if it exists on disk, and
                // the user returns to the legislative list.
                FileInfo file = new FileInfo(Server.MapPath(documentToCreate.FullPath));
                if (file.Exists)
                    file.Delete();

                return RedirectToAction("IndexOfLegislative");
            }
        }

        /// <summary>
        /// Loads the doc for the legislative edit form with all categories; First throws if id is
        /// null or matches nothing.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult EditLegislativeDoc(int? id)
        {
            DocumentNewViewData viewData = new DocumentNewViewData();
            viewData.Document = dc.Docs.First(x => x.DocId == id);
            viewData.Categories = (from c in dc.DocCategories
                                   orderby c.Category
                                   select c).ToList();

            return View(viewData);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult EditLegislativeDoc(int id, FormCollection collection)
        {
            try
            {
                Server.ScriptTimeout = 300;

                int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);

                // 对于legislative doc来说，其communityId是固定不变的。可以指定为1
                int communityId = 1;

                int docCategoryId = 1;

                Doc documentToEdit = dc.Docs.First(x => x.DocId == id);

                foreach (string inputTagName in Request.Files)
                {
                    HttpPostedFileBase file = Request.Files[inputTagName];
                    if (file.ContentLength > 0)
                    {
                        #region deleting old
                        // The old file is found by mapping the stored FullPath URL back to disk.
                        FileInfo deletingFile = new FileInfo(Server.MapPath(documentToEdit.FullPath));
                        if (deletingFile.Exists)
                            deletingFile.Delete();
                        #endregion

                        #region saving new doc
                        string fullHostDocFolderPathRelativeToBaseFolder = "Uploads\\" + companyId + "\\" + communityId + "\\Doc\\";
                        string fullHostDocFolderPath = AppDomain.CurrentDomain.BaseDirectory + fullHostDocFolderPathRelativeToBaseFolder;
                        if (!Directory.Exists(fullHostDocFolderPath))
                            Directory.CreateDirectory(fullHostDocFolderPath);

                        string fileName = Path.GetFileName(file.FileName);
                        string savingPath = Path.Combine(fullHostDocFolderPath, fileName);
                        string fileExtension = Path.GetExtension(file.FileName).ToLower();
                        int successorIndex = 0;
                        while (System.IO.File.Exists(Path.Combine(fullHostDocFolderPath, FileHelper.ConvertToSafeFilename(fileName))))
                        {
                            // if file exists, writing the successorIndex
                            successorIndex++;
                            fileName = Path.GetFileNameWithoutExtension(file.FileName) + successorIndex.ToString() + fileExtension;
                        }

                        fileName = FileHelper.ConvertToSafeFilename(fileName);

                        savingPath = Path.Combine(fullHostDocFolderPath, fileName);

                        file.SaveAs(savingPath);
                        #endregion

                        documentToEdit.Size = file.ContentLength;
                        documentToEdit.FullPath = Url.Content(string.Concat("~/", fullHostDocFolderPathRelativeToBaseFolder.Replace('\\', '/'), fileName));
                        documentToEdit.URLLink = Url.Content(string.Concat("~/", fullHostDocFolderPathRelativeToBaseFolder.Replace('\\', '/'), fileName));
                    }
                }

                documentToEdit.Desc = collection["Desc"];
                documentToEdit.ModifiedDate = System.DateTime.Now;
                documentToEdit.DocCategoryId = docCategoryId;

                // UpdateModel runs after the manual assignments, so posted fields whose names
                // match Doc properties are bound last and take precedence; a binding failure
                // throws into the catch.
                UpdateModel(documentToEdit);
                dc.SubmitChanges();

                //This means that the edit operation between View and Edit
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("IndexOfLegislative");
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch
            {
                // Any error, including an unknown id, returns to the legislative list without a
                // message.
                return RedirectToAction("IndexOfLegislative");
            }
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Create(Doc doc, FormCollection collection)
        {
            try
            {
                Server.ScriptTimeout = 300;

                int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
                int communityId = Convert.ToInt32(Session["CommunityId"]);

                // A chosen subcategory wins; with none, the parent picked in DocParentCategoryId
                // is used, and if that field is missing too, Convert.ToInt32 yields 0.
                int docCategoryId = doc.DocCategoryId.HasValue ? Convert.ToInt32(doc.DocCategoryId) : Convert.ToInt32(collection["DocParentCategoryId"]);

                if (ModelState.IsValid)
                {
                    foreach (string inputTagName in Request.Files)
                    {
                        HttpPostedFileBase file = Request.Files[inputTagName];
                        if (file.ContentLength == 0)
                        {
                            continue;
                        }
                        // The folder includes the category; for example, company 5, community 3
                        // and category 7 give "Uploads\5\3\7\Doc\".
                        string fullHostDocFolderPathRelativeToBaseFolder = "Uploads\\" + companyId + "\\" + communityId + "\\" + docCategoryId + "\\Doc\\";
                        string fullHostDocFolderPath = AppDomain.CurrentDomain.BaseDirectory + fullHostDocFolderPathRelativeToBaseFolder;
                        if (!Directory.Exists(fullHostDocFolderPath))
                            Directory.CreateDirectory(fullHostDocFolderPath);

                        #region saving doc
                        string fileName = Path.GetFileName(file.FileName);
                        string savingPath = Path.Combine(fullHostDocFolderPath, fileName);
                        string fileExtension = Path.GetExtension(file.FileName).ToLower();
                        int successorIndex = 0;
                        while (System.IO.File.Exists(Path.Combine(fullHostDocFolderPath, FileHelper.ConvertToSafeFilename(fileName))))
                        {
                            // if file exists, writing the successorIndex
                            successorIndex++;
                            fileName = Path.GetFileNameWithoutExtension(file.FileName) + successorIndex.ToString() + fileExtension;
                        }

                        fileName = FileHelper.ConvertToSafeFilename(fileName);

                        savingPath = Path.Combine(fullHostDocFolderPath, fileName);
                        file.SaveAs(savingPath);
                        #endregion
                        doc.Size = file.ContentLength;
                        doc.FullPath = Url.Content(string.Concat("~/", fullHostDocFolderPathRelativeToBaseFolder.Replace('\\', '/'), fileName));
                        doc.URLLink = Url.Content(string.Concat("~/", fullHostDocFolderPathRelativeToBaseFolder.Replace('\\', '/'), fileName));
                    }
                    // Category and date are set after the loop, so they apply even when no file
                    // was posted.
                    doc.DocCategoryId = docCategoryId;
                    doc.ModifiedDate = DateTime.Now;
                    dc.Docs.InsertOnSubmit(doc);
                    // The Doc is submitted on its own first, and only then is doc.DocId copied
                    // into the link, which a second SubmitChanges writes.
                    dc.SubmitChanges();

                    CommunityDoc communityDoc = new CommunityDoc();
                    communityDoc.DocId = doc.DocId;
                    communityDoc.CommunityId = communityId;
                    // MeetingId is set to 1 for every link made here.
                    communityDoc.MeetingId = 1;
                    dc.CommunityDocs.InsertOnSubmit(communityDoc);
                    dc.SubmitChanges();

                    if ("true".Equals(collection["IsSaveNew"]))
                    {
                        return RedirectToAction("Create");
                    }
                    else
                    {
                        return RedirectToAction("Index");
                    }
                }
                else
                {
                    // On invalid model state the category choices are rebuilt as in the GET, but
                    // viewData.Document is a new, empty Doc rather than the posted one.
                    DocumentNewViewData viewData = new DocumentNewViewData();
                    IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c => c.Category).ToList();
                    IList<DocCategory> parentCategories = categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();
                    viewData.Categories = parentCategories;
                    CascadingSelectList cascadingSelectList = new CascadingSelectList(categories, "ParentDocCategoryId", "DocCategoryId", "Category");
                    ViewData["DocCategoryId"] = cascadingSelectList;
                    viewData.Document = new Doc();
                    return View(viewData);
                }
            }
            catch
            {
                // On any error the file named by doc.FullPath is removed if present on disk, and
                // the user is sent back to a blank Create form.
                FileInfo deletingFile = new FileInfo(Server.MapPath(doc.FullPath));
                if (deletingFile.Exists)
                    deletingFile.Delete();

                return RedirectToAction("Create");
            }
        }

        /// <summary>
        /// Single on CommunityDocs throws unless the doc has exactly one community link.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Edit(int? id)
        {
            Doc doc = dc.Docs.First(x => x.DocId == id);

            IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c => c.Category).ToList();
            IList<DocCategory> parentCategories = categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();

            // Preselects the parent drop-down: a top-level category selects itself and a child
            // selects its parent, so a doc in category 12 whose parent is 4 preselects 4.
            SelectList selectParentList = new SelectList(parentCategories, "DocCategoryId", "Category", doc.DocCategory.ParentDocCategoryId == 0 || doc.DocCategory.ParentDocCategoryId == null ? doc.DocCategory.DocCategoryId : doc.DocCategory.ParentDocCategoryId);

            ViewData["ParentCategoryId"] = selectParentList;

            CascadingSelectList cascadingSelectList = new CascadingSelectList(categories, "ParentDocCategoryId", "DocCategoryId", "Category");
            ViewData["DocCategoryId"] = cascadingSelectList;
            CommunityDoc cDoc = dc.CommunityDocs.Single(x => x.DocId == doc.DocId);
            ViewData["CommunityId"] = cDoc.CommunityId;
            return View(doc);
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                Server.ScriptTimeout = 300;

                int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
                int communityId = Convert.ToInt32(collection["CommunityId"]);

                // A missing or 0 DocCategoryId falls back to ParentCategoryId, so choosing only a
                // parent files the doc under that parent.
                int docCategoryId = Convert.ToInt32(collection["DocCategoryId"]);
                if (docCategoryId == 0)
                    docCategoryId = Convert.ToInt32(collection["ParentCategoryId"]);

                if (ModelState.IsValid)
                {
                    Doc docToEdit = dc.Docs.First(x => x.DocId == id);

                    //Logic to update doc if modified.
                    foreach (string inputTagName in Request.Files)
                    {
                        HttpPostedFileBase file = Request.Files[inputTagName];
                        if (file.ContentLength == 0)
                        {
                            continue;
                        }
                        // If the document was updated, use the uploaded one and delete the old one
                        #region deleting old
                        FileInfo deletingFile = new FileInfo(Server.MapPath(docToEdit.FullPath));
                        // Only an existing file is deleted, so a doc whose old file is already
                        // gone still accepts the new upload.
                        if (deletingFile.Exists)
                            deletingFile.Delete();
                        #endregion

                        #region saving new doc
                        // Same layout as Create, so moving a doc to another category or community
                        // puts its new file in that folder; without a new upload the file stays
                        // where it was and only the record changes.
                        string fullHostDocFolderPathRelativeToBaseFolder = "Uploads\\" + companyId + "\\" + communityId + "\\" + docCategoryId + "\\Doc\\";
                        string fullHostDocFolderPath = AppDomain.CurrentDomain.BaseDirectory + fullHostDocFolderPathRelativeToBaseFolder;
                        if (!Directory.Exists(fullHostDocFolderPath))
                            Directory.CreateDirectory(fullHostDocFolderPath);

                        string fileName = Path.GetFileName(file.FileName);
                        string savingPath = Path.Combine(fullHostDocFolderPath, fileName);
                        string fileExtension = Path.GetExtension(file.FileName).ToLower();
                        int successorIndex = 0;
                        while (System.IO.File.Exists(Path.Combine(fullHostDocFolderPath, FileHelper.ConvertToSafeFilename(fileName))))
                        {
                            // if file exists, writing the successorIndex
                            successorIndex++;
                            fileName = Path.GetFileNameWithoutExtension(file.FileName) + successorIndex.ToString() + fileExtension;
                        }
                        fileName = FileHelper.ConvertToSafeFilename(fileName);
                        savingPath = Path.Combine(fullHostDocFolderPath, fileName);

                        file.SaveAs(savingPath);
                        #endregion

                        docToEdit.Size = file.ContentLength;
                        docToEdit.FullPath = Url.Content(string.Concat("~/", fullHostDocFolderPathRelativeToBaseFolder.Replace('\\', '/'), fileName));
                        docToEdit.URLLink = Url.Content(string.Concat("~/", fullHostDocFolderPathRelativeToBaseFolder.Replace('\\', '/'), fileName));

                    }
                    docToEdit.Desc = collection["Desc"];
                    docToEdit.DocCategoryId = docCategoryId;

                    // As in EditLegislativeDoc, posted fields with matching Doc property names
                    // override the assignments above.
                    UpdateModel(docToEdit);
                    dc.SubmitChanges();

                    //This means that the edit operation between View and Edit
                    if ("true".Equals(collection["IsRedirectToView"]))
                    {
                        return RedirectToAction("Index");
                    }
                    else
                    {
                        return Redirect(Request.RawUrl);
                    }
                }
                else
                {
                    Doc doc = dc.Docs.First(x => x.DocId == id);

                    // For the redisplay the categories are flattened into one list: each top-level
                    // category, ordered by name, is followed by its children prefixed "-- ", e.g.
                    // "Finance", "-- Budgets", "-- Reports", "Rules". Grandchildren are not
                    // listed.
                    List<DocCategory> orderedItems = new List<DocCategory>();

                    IList<DocCategory> categories = dc.DocCategories.Where(c => c.DocCategoryId != 1).OrderBy(c => c.Category).ToList();

                    foreach (DocCategory item in categories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList())
                    {
                        orderedItems.Add(item);
                        foreach (DocCategory childItem in categories.Where(c => c.ParentDocCategoryId == item.DocCategoryId).OrderBy(c => c.Category).ToList())
                        {
                            // The prefix changes the Category property of the loaded objects
                            // themselves; no SubmitChanges follows on this path.
                            childItem.Category = "-- " + childItem.Category;
                            orderedItems.Add(childItem);
                        }
                    }

                    ViewData["DocCategoryId"] = new SelectList(orderedItems, "DocCategoryID", "Category", doc.DocCategoryId);
                    CommunityDoc cDoc = dc.CommunityDocs.Single(x => x.DocId == doc.DocId);
                    IList<Community> communities = dc.Communities.OrderBy(c => c.Name).ToList();
                    ViewData["CommunityId"] = new SelectList(communities, "CommunityId", "Name", cDoc.CommunityId);
                    return View(doc);
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes a model-level error, and the GET Edit runs again
                // to rebuild the form; if that GET throws too, the error leaves this action.
                ModelState.AddModelError("", ex.Message);
                return Edit(id);
            }
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators")]
        public ActionResult Delete(int id)
        {
            try
            {
                Doc doc = dc.Docs.First(x => x.DocId == id);

                FileInfo deletingFile = new FileInfo(Server.MapPath(doc.FullPath));
                if (deletingFile.Exists)
                    deletingFile.Delete();
                dc.Docs.DeleteOnSubmit(doc);
                dc.SubmitChanges();

                return RedirectToAction("List", "Community");
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                // On failure the error is added to ModelState and the default view is rendered
                // with no model.
                return View();
            }
        }

        /// <summary>
        /// Shows the current community's documents grouped by category, limited to categoryId and
        /// its direct children, after filling the same ViewData as Index.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]
        [CompressFilter]
        public ActionResult List(int categoryId)
        {
            try
            {
            if (Session["CommunityId"] == null)
                return RedirectToAction("Index", "SelectCommunity", new { ReturnUrl = Request.RawUrl });

            int communityId = Convert.ToInt32(Session["CommunityId"]);

            Community c = dc.Communities.Single(x => x.CommunityId == communityId);

            ViewData["CommunityName"] = c.Name;
            ViewData["CommunityId"] = c.CommunityId;
            ViewData["CurrentView"] = string.Format("Welcome to {0}", c.Name);

            if (!string.IsNullOrEmpty(c.ImgUrl))
            {
                ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content(string.Concat("~/", c.ImgUrl)));
            }
            else
            {
                ViewData["CommunityImgUrl"] = string.Empty;
            }


            var comCateDocList = dc.CommunityDocs.Where(x => x.CommunityId == communityId).ToList();
            IList<Doc> docs = new List<Doc>();
            foreach (CommunityDoc cDoc in comCateDocList)
            {
                docs.Add(cDoc.Doc);
            }

            // The subquery keeps only docs linked to this community through CommunityDocs, then
            // groups them by category, giving one group per category that has at least one such
            // doc.
            IQueryable<IGrouping<DocCategory, Doc>> query = from x in dc.Docs
                                                            where (from y in dc.CommunityDocs
                                                                   where y.CommunityId == communityId
                                                                   select y.DocId).Contains(x.DocId)
                                                            group x by x.DocCategory;

            var result = query.Select(r => new { Category = r.Key, Docs = r });


            IList<DocCategory> categories = new List<DocCategory>();

            foreach (var item in result)
            {
                try
                {
                    // New DocCategory objects are filled with only the grouped docs of this
                    // community, plus the id, name and parent needed for the filter below.
                    DocCategory category = new DocCategory();
                    category.Category = item.Category.Category;
                    category.DocCategoryId = item.Category.DocCategoryId;
                    category.ParentDocCategoryId = item.Category.ParentDocCategoryId;
                    foreach (Doc aDoc in item.Docs)
                    {
                        category.Docs.Add(aDoc);
                    }
                    categories.Add(category);
                }
                catch (Exception ex)
                {
                    // A failure while copying one category is recorded in ModelState and that
                    // category is left out; the others are still listed.
                    ModelState.AddModelError("", ex.Message);
                }
            }
            // Keeps the requested category and its direct children; categoryId 4 returns category
            // 4 and those whose parent is 4, but not their children.
            return View(categories.Where(x => x.DocCategoryId == categoryId || x.ParentDocCategoryId == categoryId).ToList());
            }
            catch (Exception ex)
            {
                // Any other failure renders the view with an empty list and the message in
                // ModelState.
                ModelState.AddModelError("", ex.Message);
                return View(new List<DocCategory>());
            }
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult ChangeStatus(int id)
        {
            Doc doc = dc.Docs.First(x => x.DocId == id);
            doc.Active = !doc.Active;
            dc.SubmitChanges();
            return View();
        }
    }
}
