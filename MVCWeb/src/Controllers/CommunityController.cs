/*
 * Serves the community pages of the site: administrators list, create, edit and toggle
 * communities, while signed-in users see the pages of the community they belong to. Most
 * user-facing actions find that community the same way. They go from the signed-in membership
 * account to its Users row, then to a community that names the user as UserId or ManagerId, and
 * failing that to a UsersInCommunities row. They then put the community's name, id and an HTML img
 * tag for its image into ViewData for the views. Create and Edit also make membership accounts for
 * new users and managers and shrink each uploaded image into a folder per community, so the
 * community row must be saved before its image path can be set. The contact-page actions work on
 * the newest CONTACT Content row for the community held in session and the CompanyId app setting.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Linq;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using MVCWeb.Helpers;
using MVCWeb.Models;
using MVCWeb.Models.ViewData;
using System.Drawing;
using System.IO;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// Actions that change entities call SubmitChanges before returning; without that call the
    /// inserts and property changes made here would not be kept.
    /// </summary>
    public class CommunityController: BaseController
    {
        /// <summary>
        /// Page size shared by Index and AdminList; both turn the 1-based page query value into a
        /// 0-based index before paging.
        /// </summary>
        private const int defaultPageSize = 10;
        
        /// <summary>
        /// Pages through all communities sorted by name, for administrators only.
        /// </summary>
        [CompressFilter]
        [Authorize(Roles = AppRoles.Administrators)]
        //
        // GET: /Community/
        public ActionResult Index(int? page)
        {
            // A missing page gives index 0, and page=3 gives index 2; any other value is passed to
            // ToPagedList after subtracting one.
            int pageIndex = page.HasValue ? page.Value - 1 : 0;
            return View(dc.Communities.OrderBy(c => c.Name).ToPagedList(pageIndex, defaultPageSize));
        }

        /// <summary>
        /// Landing page for a signed-in user's own community. Administrators are sent to AdminList;
        /// everyone else gets the community resolved from their account, with its name, id, welcome
        /// title and image tag put into ViewData.
        /// </summary>
        [Authorize]
        [CompressFilter]
        public ActionResult Category(int? id)
        {
            // These defaults stay in place when both lookups fail, so the view then shows the
            // values of the empty Community created here.
            int comId = 0;
            Community community = new Community();
            MVCWeb.Models.User user = new MVCWeb.Models.User();

            if (HttpContext.User.IsInRole(AppRoles.Administrators))
            {
                return RedirectToAction("AdminList");
            }
            else
            {
                try
                {
                    // Membership.GetUser() returns null when the provider finds no current user,
                    // and the ProviderUserKey access then throws, which sends control to the
                    // fallback below. The key is turned into a Guid through its string form so it
                    // can be matched against Users.MembershipId.
                    MembershipUser membershipUser = Membership.GetUser();
                    Guid membershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
                    // First throws when the user is neither the UserId nor the ManagerId of any
                    // community; that exception, like any other in this block, switches to the
                    // UsersInCommunities lookup. With several matches, the first one the query
                    // returns is used.
                    community = dc.Communities.Where(c => c.UserId == user.UserId || c.ManagerId == user.UserId).First();
                    comId = community.CommunityId;
                }
                catch
                {
                    // Fallback: the community the user is listed in through UsersInCommunities. If
                    // the account lookup failed before user was loaded, user is still the
                    // placeholder object from the top of the method, so this searches with the
                    // placeholder's UserId.
                    try
                    {
                        UsersInCommunity userInCommunity = dc.UsersInCommunities.Where(x => x.UserId == user.UserId).First();
                        community = dc.Communities.Where(x => x.CommunityId == userInCommunity.CommunityId).First();
                        comId = community.CommunityId;
                    }
                    catch (Exception ex)
                    {
                        // A failure here is recorded as a model error instead of being thrown, so
                        // the page still renders, using the placeholder community's values.
                        ModelState.AddModelError("", ex.Message);
                    }
                }

                ViewData["CommunityName"] = community.Name;
                ViewData["CommunityId"] = community.CommunityId;
				ViewData["CurrentView"] = string.Format("Welcome to {0}", community.Name);

				// The image tag is built as an HTML string. Url.Content turns the stored relative
				// path, such as Uploads/Images/Communities/5/logo.png, into an application-rooted
				// URL. A null or empty ImgUrl yields an empty string, so the view can print the
				// value either way.
				if (!string.IsNullOrEmpty(community.ImgUrl))
				{
					ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
				}
				else
				{
					ViewData["CommunityImgUrl"] = string.Empty;
				}
				
				return View();
            }
        }

        /// <summary>
        /// Shows the top-level document categories under a community's header. An administrator who
        /// passes id views that community directly; anyone else, or an administrator without id,
        /// gets the community resolved from their account. Unlike Category, a failure in the
        /// fallback lookup is not caught and ends the request with the exception.
        /// </summary>
        [Authorize]
        [CompressFilter]
        public ActionResult AdminCategory(int? id)
        {
            int comId = 0;
            Community community;
            MVCWeb.Models.User user = new MVCWeb.Models.User();

            if (id.HasValue && HttpContext.User.IsInRole(AppRoles.Administrators))
            {
                comId = id.Value; 
                // First throws when no community has this id; nothing in this method catches it.
                community = dc.Communities.Where(c => c.CommunityId == id.Value).First();
            }
            else
            {
                try
                {
                    MembershipUser membershipUser = Membership.GetUser();
                    Guid membershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
					community = dc.Communities.Where(c => c.UserId == user.UserId || c.ManagerId == user.UserId).First();
					comId = community.CommunityId;
                }
                catch
                {
                    UsersInCommunity userInCommunity = dc.UsersInCommunities.Where(x => x.UserId == user.UserId).First();
                    community = dc.Communities.Where(x => x.CommunityId == userInCommunity.CommunityId).First();
                    comId = community.CommunityId;
                }
            }

            ViewData["CommunityName"] = community.Name;
            ViewData["CommunityId"] = community.CommunityId;
            ViewData["CurrentView"] = string.Format("Welcome to {0}", community.Name);

            if (!string.IsNullOrEmpty(community.ImgUrl))
            {
                ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
            }
            else
            {
                ViewData["CommunityImgUrl"] = string.Empty;
            }

            // Top-level categories are those whose parent id is 0 or null. Sub-categories are left
            // out, and the list does not depend on the community. It is sorted by the Category
            // text.
            IList<DocCategory> docCategoryList = dc.DocCategories.Where(c => c.ParentDocCategoryId == 0 || c.ParentDocCategoryId == null).OrderBy(c => c.Category).ToList();
            return View(docCategoryList);
        }

        /// <summary>
        /// Lists the current community's documents grouped by category, narrowed to one category
        /// and its direct children. Every failure, including a community that cannot be found, is
        /// caught at the end and gives an empty list with the message in ModelState.
        /// </summary>
        [CompressFilter]
        [Authorize]
        public ActionResult List(int? id, int? categoryId)
        {
            try
            {
	            int comId = 0;
	            Community community;
	            MVCWeb.Models.User user = new MVCWeb.Models.User();

	            // Same choice as in AdminCategory: an administrator with id picks the community
	            // directly, and everyone else is resolved from the account. Here an exception from
	            // either lookup falls through to the outer catch.
	            if (id.HasValue && HttpContext.User.IsInRole(AppRoles.Administrators))
	            {
	                comId = id.Value;
	                community = dc.Communities.Where(c => c.CommunityId == id.Value).First();
	            }
	            else
	            {
	                try
	                {
	                    MembershipUser membershipUser = Membership.GetUser();
	                    Guid membershipId = new Guid(membershipUser.ProviderUserKey.ToString());

	                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
	                    community = dc.Communities.Where(c => c.UserId == user.UserId || c.ManagerId == user.UserId).First();
	                    comId = community.CommunityId;
	                }
	                catch
	                {
						UsersInCommunity userInCommunity = dc.UsersInCommunities.Where(x => x.UserId == user.UserId).First();
						community = dc.Communities.Where(x => x.CommunityId == userInCommunity.CommunityId).First();
						comId = community.CommunityId;
	                }
	            }

	            ViewData["CommunityName"] = community.Name;
	            ViewData["CommunityId"] = community.CommunityId;
				ViewData["CurrentView"] = string.Format("Welcome to {0}", community.Name);
	            if (!string.IsNullOrEmpty(community.ImgUrl))
	            {
	                ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
	            }
	            else
	            {
	                ViewData["CommunityImgUrl"] = string.Empty;
	            }

	            IList<CommunityDoc> communityDocList = dc.CommunityDocs.Where(x => x.CommunityId == comId).ToList();
	            IList<Doc> docs = new List<Doc>();

	            foreach (CommunityDoc cDoc in communityDocList)
	            {
	                docs.Add(cDoc.Doc);
	            }

	            // Keeps only documents whose DocId appears among this community's CommunityDocs
	            // rows, then groups them by their DocCategory. The filter is a Contains test and
	            // not a join, so a document linked to the community twice still appears once.
	            var groupByDocCategoryList = from d in dc.Docs
	                                         where dc.CommunityDocs.Where(c => c.CommunityId == comId).Select(c => c.DocId).Contains(d.DocId)
	                                         group d by d.DocCategory into r
	                                         select new { Category = r.Key, Docs = r };

	            IList<DocCategory> docCategoryList = new List<DocCategory>();
	            // Each group is copied into a fresh DocCategory whose Docs holds only the
	            // documents that passed the filter above. A group that fails to copy is skipped
	            // and its error added to ModelState; the other groups are still shown.
	            foreach (var r in groupByDocCategoryList)
	            {
	                try
	                {
	                    DocCategory category = new DocCategory();
	                    category.Category = r.Category.Category;
	                    category.DocCategoryId = r.Category.DocCategoryId;
						category.ParentDocCategoryId = r.Category.ParentDocCategoryId;
	                    foreach (Doc dd in r.Docs)
	                    {
	                        category.Docs.Add(dd);
	                    }
	                    docCategoryList.Add(category);
	                }
	                catch (Exception ex)
	                {
	                    ModelState.AddModelError("", ex.Message);
	                }
	            }

	            // Keeps the category whose id is categoryId plus the categories whose parent is
	            // categoryId; grandchildren drop out. With categoryId 2, category 2 and a category
	            // 7 whose parent is 2 stay, while a category 9 whose parent is 7 is removed. With
	            // no categoryId, the lifted null comparison keeps only categories whose parent is
	            // null.
	            IList<DocCategory> filteredList = docCategoryList.Where(c => c.ParentDocCategoryId == categoryId || c.DocCategoryId == categoryId).ToList();

	            return View(filteredList);
			}
			catch (Exception ex)
			{
				ModelState.AddModelError("", ex.Message);
			}

			// Reached only when the try block threw; the view gets an empty list and the messages
			// in ModelState.
			return View(new List<DocCategory>());
        }

        /// <summary>
        /// SingleOrDefault gives a null model when no community has this id, and throws if more
        /// than one does.
        /// </summary>
        [Authorize]
        public ActionResult Details(int id)
        {
            return View(dc.Communities.SingleOrDefault(c => c.CommunityId == id));
        }

        /// <summary>
        /// Blank form for a new community, with the pick lists built by NewViewData.
        /// </summary>
        [Authorize(Roles = AppRoles.Administrators)]
        public ActionResult Create()
        {
            return View(NewViewData(new Community()));
        }

        //
        // POST: /Community/Create

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = AppRoles.Administrators)]
        public ActionResult Create(Community community, FormCollection collection)
        {
            // Creates the community, optionally with new login accounts for its user and manager
            // typed into NewUserId and NewManagerId, then stores resized copies of any uploaded
            // images. Every failure, including one from Membership.CreateUser or the thumbnail
            // step, is caught at the end and shown on the form with the posted community.
            try
            {

                // An absent form field reads as null, and the Length tests below then throw into
                // the outer catch, so both fields have to be posted, empty when no new account is
                // wanted.
                string newLoginId = collection["NewUserId"];
                string newManagerId = collection["NewManagerId"];

                MVCWeb.Models.User existingUser = null;
                MVCWeb.Models.User existingManager = null;

                if (newLoginId.Length > 0)
                {
                    // SingleOrDefault returns null when the login id is free. A match adds a model
                    // error, which turns ModelState.IsValid false so that nothing is created.
                    // Several Users rows with the same id make it throw into the outer catch.
                    existingUser = dc.Users.SingleOrDefault(u => u.LogInID == newLoginId);
                    if (existingUser != null)
                    {
                        ModelState.AddModelError("", "New User Login Id has been exists");
                    }
                }

                if (newManagerId.Length > 0)
                {
                    existingManager = dc.Users.SingleOrDefault(u => u.LogInID == newManagerId);
                    if(existingManager != null)
                    {
                        ModelState.AddModelError("", "New Manager Login Id has been exists");
                    }
                }

                // Nothing has been written yet at this point. From here on each SubmitChanges
                // commits on its own, so an exception later in this branch leaves accounts and
                // rows already created in place.
                if (ModelState.IsValid)
                {
                    if (newLoginId.Length > 0)
                    {
                        string pass = collection["NewUserPassword"];
                        // The membership account is created first so its ProviderUserKey can be
                        // stored as the Users row's MembershipId. That Guid link is what the
                        // community lookups in the other actions follow from the signed-in
                        // account.
                        MembershipUser membershipUser = Membership.CreateUser(newLoginId, pass);
                        MVCWeb.Models.User user = new MVCWeb.Models.User();
                        user.LogInID = collection["NewUserId"];
                        user.MembershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                        dc.Users.InsertOnSubmit(user);
                        // Submitting here, before the community insert, lets community.UserId take
                        // the UserId value the new row holds after the submit.
                        dc.SubmitChanges();

                        community.UserId = user.UserId;
                    }

                    if (newManagerId.Length > 0)
                    {
                        // When the same new login is typed for both roles, only one account is
                        // made and it serves as manager too. A second CreateUser with the same
                        // name would fail as a duplicate.
                        if (newLoginId != newManagerId)
                        {
                            string pass = collection["NewManagerPassword"];
                            MembershipUser membershipUser = Membership.CreateUser(newManagerId, pass);
                            MVCWeb.Models.User user = new MVCWeb.Models.User();
                            user.LogInID = collection["NewManagerId"];
                            user.MembershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                            dc.Users.InsertOnSubmit(user);
                            dc.SubmitChanges();

                            community.ManagerId = user.UserId;
                        }
                        else
                        {
                            // community.UserId here is the id just set above for the shared new
                            // login.
                            community.ManagerId = community.UserId;
                        }
                    }

                    // New communities always start active; ChangeStatus flips the flag later.
                    community.Active = true;

                    dc.Communities.InsertOnSubmit(community);
                    // The community is saved before the uploads are handled because its
                    // CommunityId names the image folder.
                    dc.SubmitChanges();


                    // Request.Files enumerates input names, so each name is looked up again to get
                    // the posted file. File inputs left empty post a zero-length file and are
                    // skipped.
                    foreach (string inputTagName in Request.Files)
                    {
                        var file = Request.Files[inputTagName];

                        if (file.ContentLength == 0)
                        {
                            continue;
                        }

                        // Folder relative to the application root, one per community, such as
                        // Uploads/Images/Communities/12/ for CommunityId 12. It is created on the
                        // first upload.
                        string dataDir = "Uploads/Images/Communities/" + community.CommunityId + "/";
                        string localPath = AppDomain.CurrentDomain.BaseDirectory + dataDir;

                        if (!Directory.Exists(localPath))
                        {
                            Directory.CreateDirectory(localPath);
                        }

                        // GetFileName drops any client-side folder path that comes with the posted
                        // name.
                        string fileName = Path.GetFileName(file.FileName);

                        string tempfileName = "";
                        string ext = Path.GetExtension(file.FileName).ToLower();

                        // Finds a free name by putting a counter before the extension: if logo.png
                        // is taken, logo1.png is tried, then logo2.png, and so on. The lower-cased
                        // extension is used, so Logo.PNG may become Logo1.png.
                        int counter = 0;
                        while (System.IO.File.Exists(Path.Combine(localPath, fileName)))
                        {
                            counter++;
                            fileName = Path.GetFileNameWithoutExtension(file.FileName) + counter.ToString() + ext;
                        }

                        // set thumbnail size
                        int width = 200;
                        int height = 200;
                        // The upload is first written under its final name, then read back,
                        // resized and written again over the same path.
                        tempfileName = Path.Combine(localPath, fileName);

                        // save tempfile back to upload folder
                        file.SaveAs(tempfileName);

                        try
                        {
                            // The original Bitmap is disposed before the delete because a Bitmap
                            // loaded from a file keeps that file locked until it is disposed.
                            var image = new Bitmap(tempfileName);
                            var format = image.RawFormat;
                            var newImage = ImageHelper.ResizeImage(image, width, height, ImageResizeOption.MaintainAspectWidth);

                            image.Dispose();

                            if (System.IO.File.Exists(tempfileName))
                            {
                                System.IO.File.Delete(tempfileName);
                            }

                            // The extension picks the save format. The extensions .jpg, .png, .gif
                            // and .bmp map to their own formats, and any other, such as .jpeg,
                            // keeps the format the original file was read in.
                            switch (ext)
                            {
                                case ".jpg":
                                    newImage.Save(tempfileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    break;
                                case ".png":
                                    newImage.Save(tempfileName, System.Drawing.Imaging.ImageFormat.Png);
                                    break;
                                case ".gif":
                                    newImage.Save(tempfileName, System.Drawing.Imaging.ImageFormat.Gif);
                                    break;
                                case ".bmp":
                                    newImage.Save(tempfileName, System.Drawing.Imaging.ImageFormat.Bmp);
                                    break;
                                default:
                                    newImage.Save(tempfileName, format);
                                    break;
                            }

                            newImage.Dispose();
                        }
                        catch (Exception ex)
                        {
                            // The exception is wrapped so the form shows the message with a
                            // thumbnail prefix. If the upload is not an image, the Bitmap
                            // constructor throws first and the raw upload stays on disk; the
                            // community row is already saved by then.
                            throw new Exception("Error in create thumbnail: " + ex.Message, ex);
                        }

                        // With several uploads, the last one processed sets ImgUrl, and the
                        // earlier files stay in the folder.
                        community.ImgUrl = dataDir.Replace('\\', '/') + fileName;

                    }

                    // This second submit stores the ImgUrl set in the loop.
                    dc.SubmitChanges();

                    // Only the exact text "true" goes back to the list. Any other value, including
                    // a missing field, reloads the current URL, which shows an empty Create form
                    // for the next entry.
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
                    // On a login id clash the form is shown again with the errors but without the
                    // typed values, since a fresh Community is passed.
                    return View(NewViewData(new Community()));
                }
                	
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                // Unlike the clash branch, the posted community is passed back here, so its typed
                // values return to the form.
                return View(NewViewData(community));
            }
        }

        /// <summary>
        /// The Create and Edit form for this community, with the companies and the users that
        /// own or manage no community yet.
        /// </summary>
        private CommunityNewViewData NewViewData(Community community)
        {
            CommunityNewViewData data = new CommunityNewViewData();
            data.Community = community;
            data.Companies = dc.Companies.OrderBy(c => c.Name).ToList();
            // Each list excludes only its own column, so a user listed as some community's UserId
            // still appears in Managers, and a user listed as some community's ManagerId still
            // appears in Users.
            data.Users = dc.Users.Where(u => !dc.Communities.Select(c => c.UserId).Contains(u.UserId)).OrderBy(u => u.LogInID).ToList();
            data.Managers = dc.Users.Where(u => !dc.Communities.Select(c => c.ManagerId).Contains(u.UserId)).OrderBy(u => u.LogInID).ToList();
            return data;
        }

        //
        // GET: /Community/Edit/5
        [Authorize(Roles = AppRoles.Administrators)]
        public ActionResult Edit(int id)
        {
            CommunityNewViewData data = new CommunityNewViewData();
            // Single throws when no community has this id, and when more than one does.
            data.Community = dc.Communities.Single(c => c.CommunityId == id);

            data.Companies = dc.Companies.OrderBy(c => c.Name).ToList();
            // The Union adds back the community's current user, and on the next line its current
            // manager, whom the exclusion filter would otherwise drop, so the form can show the
            // present choice. The union does not list that user twice.
            data.Users = dc.Users.Where(u => !dc.Communities.Select(c => c.UserId).Contains(u.UserId)).Union(dc.Users.Where(u => u.UserId == data.Community.UserId)).OrderBy(u => u.LogInID).ToList();
            data.Managers = dc.Users.Where(u => !dc.Communities.Select(c => c.ManagerId).Contains(u.UserId)).Union(dc.Users.Where(u => u.UserId == data.Community.ManagerId)).OrderBy(u => u.LogInID).ToList();
            
            return View(data);
        }

        //
        // POST: /Community/Edit/5

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = AppRoles.Administrators)]
        public ActionResult Edit(int id, Community community, FormCollection collection)
        {
            // Edits the community and, as in Create, can make new accounts for its user and
            // manager. When no new login is given for a role, a password typed for that role
            // resets the existing account's password instead.
            try
            {
                // The bound community argument is replaced by the stored row, and UpdateModel
                // copies the posted form values onto it, so only the fields the form posts change.
                community = dc.Communities.Single(c => c.CommunityId == id);
                UpdateModel(community);

                // Same form fields as in Create: a missing field reads as null, and the Length
                // tests below then throw into the outer catch.
                string newLoginId = collection["NewUserId"];
                string newManagerId = collection["NewManagerId"];

                string newUserPassword = collection["NewUserPassword"];
                string newManagerPassword = collection["NewManagerPassword"];

                MVCWeb.Models.User existingUser = null;
                MVCWeb.Models.User existingManager = null;

                // These clash checks run after UpdateModel has already changed the row in memory.
                // If either one fails, the invalid branch returns without any SubmitChanges call.
                if (newLoginId.Length > 0)
                {
                    existingUser = dc.Users.SingleOrDefault(u => u.LogInID == newLoginId);
                    if (existingUser != null)
                    {
                        ModelState.AddModelError("", "New User Login Id has been exists");
                    }
                }

                if (newManagerId.Length > 0)
                {
                    existingManager = dc.Users.SingleOrDefault(u => u.LogInID == newManagerId);
                    if (existingManager != null)
                    {
                        ModelState.AddModelError("", "New Manager Login Id has been exists");
                    }
                }

                if (ModelState.IsValid)
                {
                    MVCWeb.Models.User user;

                    #region USERID
                    //USERID
                    if (newLoginId.Length > 0)
                    {
                        string pass = collection["NewUserPassword"];
                        MembershipUser membershipUser = Membership.CreateUser(newLoginId, pass);
                        user = new MVCWeb.Models.User();
                        user.LogInID = collection["NewUserId"];
                        user.MembershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                        dc.Users.InsertOnSubmit(user);
                        dc.SubmitChanges();

                        community.UserId = user.UserId;
                    }
                    else if (newUserPassword.Length > 0)
                    {
                        // Changes the password without knowing the old one: ResetPassword
                        // generates a password, which is passed straight back as the old one.
                        // UnlockUser runs first so that a locked-out account does not refuse the
                        // change. ResetPassword with no answer throws when the provider disables
                        // reset or requires a password answer, and the outer catch then reports
                        // it.
                        user = dc.Users.Single(u => u.UserId == community.UserId);
                        
                        MembershipUser membershipUser = Membership.GetUser(user.LogInID);
                        membershipUser.UnlockUser();
                        membershipUser.ChangePassword(membershipUser.ResetPassword(), newUserPassword);
                    }
                    #endregion

                    #region ManagerID

                    if (newManagerId.Length > 0)
                    {
                        // Equal ids are possible only when a new user login was also given, and
                        // then the manager becomes the account just made above. A different id
                        // gets its own new membership account and Users row.
                        if (newLoginId != newManagerId)
                        {
                            string pass = collection["NewManagerPassword"];
                            MembershipUser membershipUser = Membership.CreateUser(newManagerId, pass);
                            user = new MVCWeb.Models.User();
                            user.LogInID = collection["NewManagerId"];
                            user.MembershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                            dc.Users.InsertOnSubmit(user);
                            dc.SubmitChanges();

                            community.ManagerId = user.UserId;
                        }
                        else
                        {
                            community.ManagerId = community.UserId;
                        }
                    }
                    else if (newManagerPassword.Length > 0)
                    {
                        // Same reset as for the user, done on the account whose UserId is in
                        // ManagerId; Single throws if that row is missing.
                        user = dc.Users.Single(u => u.UserId == community.ManagerId);

                        MembershipUser membershipUser = Membership.GetUser(user.LogInID);
                        membershipUser.UnlockUser();
                        membershipUser.ChangePassword(membershipUser.ResetPassword(), newManagerPassword);
                    }
                    #endregion

                    foreach (string inputTagName in Request.Files)
                    {
                        var file = Request.Files[inputTagName];

                        if (file.ContentLength == 0)
                        {
                            continue;
                        }

                        // Uploads follow the same steps as in Create: a free file name in the
                        // community's folder, the resized image saved there, then the record
                        // pointed at it.
                        string dataDir = "Uploads/Images/Communities/" + community.CommunityId + "/";
                        string localPath = AppDomain.CurrentDomain.BaseDirectory + dataDir;

                        if (!Directory.Exists(localPath))
                        {
                            Directory.CreateDirectory(localPath);
                        }

                        string fileName = Path.GetFileName(file.FileName);

                        string tempfileName = "";
                        string ext = Path.GetExtension(file.FileName).ToLower();

                        int counter = 0;
                        while (System.IO.File.Exists(Path.Combine(localPath, fileName)))
                        {
                            counter++;
                            fileName = Path.GetFileNameWithoutExtension(file.FileName) + counter.ToString() + ext;
                        }

                        tempfileName = Path.Combine(localPath, fileName);

                        // save tempfile back to upload folder
                        file.SaveAs(tempfileName);

                        // set thumbnail size
                        int width = 200;
                        int height = 200;



                        try
                        {
                            var image = new Bitmap(tempfileName);
                            var format = image.RawFormat;
                            var newImage = ImageHelper.ResizeImage(image, width, height, ImageResizeOption.MaintainAspectWidth);

                            image.Dispose();

                            if (System.IO.File.Exists(tempfileName))
                            {
                                System.IO.File.Delete(tempfileName);
                            }

                            switch (ext)
                            {
                                case ".jpg":
                                    newImage.Save(tempfileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    break;
                                case ".png":
                                    newImage.Save(tempfileName, System.Drawing.Imaging.ImageFormat.Png);
                                    break;
                                case ".gif":
                                    newImage.Save(tempfileName, System.Drawing.Imaging.ImageFormat.Gif);
                                    break;
                                case ".bmp":
                                    newImage.Save(tempfileName, System.Drawing.Imaging.ImageFormat.Bmp);
                                    break;
                                default:
                                    newImage.Save(tempfileName, format);
                                    break;
                            }

                            newImage.Dispose();
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Error in create thumbnail: " + ex.Message, ex);
                        }

						// The previous image is removed only after the new one is saved. Because
						// the counter loop picked a name not yet on disk, the new file never has
						// the old file's name. With an empty ImgUrl the path maps to the
						// application root folder, which FileInfo does not report as an existing
						// file, so nothing is deleted.
						FileInfo fileToDelete = new FileInfo(Server.MapPath("~/" + community.ImgUrl));
						if (fileToDelete.Exists)
						{
							fileToDelete.Delete();
						}

                        // With several uploads in one post, each replaces the one before it. The
                        // earlier files are deleted as the loop goes on, and only the last one
                        // stays linked.
                        community.ImgUrl = dataDir.Replace('\\', '/') + fileName;
                    }

                    // Stores whatever is still pending: the image path, and also the edited fields
                    // and role ids unless an earlier SubmitChanges in this request already saved
                    // them.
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
                else
                {
                    // On a login id clash the form is rebuilt around the community row fetched
                    // again by id.
                    return View(NewViewData(dc.Communities.Single(c => c.CommunityId == id)));
                }
                
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                // community here is the stored row after UpdateModel, or the bound argument if the
                // lookup at the top threw.
                return View(NewViewData(community));
            }
        }

        /// <summary>
        /// Toggles the community between active and inactive on each POST; First throws for an
        /// unknown id.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = AppRoles.Administrators)]
        public ActionResult ChangeStatus(int id)
        {
            Community community = dc.Communities.First(x => x.CommunityId == id);
            community.Active = !community.Active;
            dc.SubmitChanges();

            return View();
        }

        /// <summary>
        /// Preferred-vendor page: the ads linked to the current community through
        /// VendorCommunityAds, each carrying its link rows. A failure in the fallback community
        /// lookup is not caught here.
        /// </summary>
        [Authorize]
        public ActionResult CommunityVendor()
        {
            int comId = 0;
            Community community;
            MVCWeb.Models.User user = new MVCWeb.Models.User();

            try
            {
				MembershipUser membershipUser = Membership.GetUser();
				Guid membershipId = new Guid(membershipUser.ProviderUserKey.ToString());

				user = dc.Users.Where(u => u.MembershipId == membershipId).First();
				community = dc.Communities.Where(c => c.UserId == user.UserId || c.ManagerId == user.UserId).First();
				comId = community.CommunityId;
            }
            catch
            {
				UsersInCommunity userInCommunity = dc.UsersInCommunities.Where(x => x.UserId == user.UserId).First();
				community = dc.Communities.Where(x => x.CommunityId == userInCommunity.CommunityId).First();
				comId = community.CommunityId;
            }

            // The link rows are read once and shared out in memory. For an ad with AdsId 7 and two
            // rows for this community, both rows are added to that ad's VendorCommunityAds. The
            // Contains filter lists each ad once, however many links it has.
            IList<VendorCommunityAds> vendorCommunityAdsList = dc.VendorCommunityAds.Where(v => v.CommunityId == comId).ToList();
            IList<Ads> adsList = dc.Ads.Where(a => dc.VendorCommunityAds.Where(v => v.CommunityId == comId).Select(v => v.AdsId).Contains(a.AdsId)).ToList();
            foreach (Ads item in adsList)
            {
                item.VendorCommunityAds.AddRange(vendorCommunityAdsList.Where(v => v.AdsId == item.AdsId));
            }

            ViewData["CurrentView"] = "Preferred Vendors";
            ViewData["CommunityId"] = comId;

            if (!string.IsNullOrEmpty(community.ImgUrl))
            {
                ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
            }
            else
            {
                ViewData["CommunityImgUrl"] = string.Empty;
            }

            return View(adsList);
        }

        /// <summary>
        /// Ref, Event and Staff each send the user to List with a fixed categoryId (2, 3 and 4).
        /// The id argument is not forwarded, so List resolves the community from the signed-in
        /// account.
        /// </summary>
        [Authorize]
        public ActionResult Ref(int id)
        {
            return RedirectToAction("List", "Community", new { categoryId = 2 });
        }

        /// <summary>
        /// Same redirect as Ref, with categoryId 3.
        /// </summary>
        [Authorize]
        public ActionResult Event(int id)
        {
            return RedirectToAction("List", "Community", new { categoryId = 3 });
        }

        /// <summary>
        /// Same redirect as Ref, with categoryId 4.
        /// </summary>
        [Authorize]
        public ActionResult Staff(int id)
        {
            return RedirectToAction("List", "Community", new { categoryId = 4 });
        }


        /// <summary>
        /// CommunityId is put into ViewData before the lookup, so it is set even when Single throws
        /// for an unknown id. That error is swallowed, and the view then renders without
        /// CommunityImgUrl.
        /// </summary>
        [Authorize]
        public ActionResult Home(int id)
        {
            try
            {
                ViewData["CommunityId"] = id;
                Community community = dc.Communities.Single(c => c.CommunityId == id);
                if (!string.IsNullOrEmpty(community.ImgUrl))
                {
                    ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
                }
                else
                {
                    ViewData["CommunityImgUrl"] = string.Empty;
                }
            }
            catch
            { }

            return View();
        }

        /// <summary>
        /// Same steps as Home: the id goes into ViewData first, and a failed lookup only leaves the
        /// image tag unset.
        /// </summary>
        [Authorize]
        public ActionResult UtilityRef(int id)
        {
            try
            {
                ViewData["CommunityId"] = id;
                Community community = dc.Communities.Single(c => c.CommunityId == id);
                if (!string.IsNullOrEmpty(community.ImgUrl))
                {
                    ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
                }
                else
                {
                    ViewData["CommunityImgUrl"] = string.Empty;
                }
            }
            catch
            { }

            return View();
        }

        /// <summary>
        /// Same steps as Home, for the resource information view.
        /// </summary>
        [Authorize]
        public ActionResult ResourceInfo(int id)
        {
            try
            {
                ViewData["CommunityId"] = id;
                Community community = dc.Communities.Single(c => c.CommunityId == id);
                if (!string.IsNullOrEmpty(community.ImgUrl))
                {
                    ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
                }
                else
                {
                    ViewData["CommunityImgUrl"] = string.Empty;
                }
            }
            catch
            { }

            return View();
        }

        /// <summary>
        /// Same paging as Index; Category redirects administrators here.
        /// </summary>
        [Authorize(Roles = AppRoles.Administrators)]
        public ActionResult AdminList(int? page)
        {
            int pageIndex = page.HasValue ? page.Value - 1 : 0;
            return View(dc.Communities.OrderBy(c => c.Name).ToPagedList(pageIndex, defaultPageSize));
        }

        /// <summary>
        /// Shows the current community's active news, newest PublishedDate first. If both community
        /// lookups fail, the error is swallowed and comId stays 0, so the news query runs for
        /// CommunityId 0.
        /// </summary>
        [Authorize]
        public ActionResult CommunityNews()
        {
            int comId = 0;
            Community community;
            MVCWeb.Models.User user;

            try
            {
                user = new MVCWeb.Models.User();

                try
                {
                    MembershipUser membershipUser = Membership.GetUser();
                    Guid membershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
                    community = dc.Communities.Where(c => c.UserId == user.UserId || c.ManagerId == user.UserId).First();
                    comId = community.CommunityId;

                    ViewData["CommunityId"] = comId;
                }
                catch
                {
                    UsersInCommunity userInCommunity = dc.UsersInCommunities.Where(x => x.UserId == user.UserId).First();
                    community = dc.Communities.Where(x => x.CommunityId == userInCommunity.CommunityId).First();
                    comId = community.CommunityId;

                    ViewData["CommunityId"] = comId;
                }

                if (!string.IsNullOrEmpty(community.ImgUrl))
                {
                    ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
                }
                else
                {
                    ViewData["CommunityImgUrl"] = string.Empty;
                }
                
            }
            catch
            {
                // DO NOTHING
            }

            ViewData["CurrentView"] = "Community's News";
            // Only news with Active set to true is listed, so inactive items are hidden without
            // being deleted.
            return View(dc.News.Where(n => n.Active == true && n.CommunityId == comId).OrderByDescending(n => n.PublishedDate).ToList());
        }

        /// <summary>
        /// Static page; it only sets the page title.
        /// </summary>
        [Authorize]
        public ActionResult CommingEvent()
        {
            ViewData["CurrentView"] = "Comming Event";
            return View();
        }

        /// <summary>
        /// Static page; it only sets the page title.
        /// </summary>
        [Authorize]
        public ActionResult ArchitectureDesign()
        {
            ViewData["CurrentView"] = "Architecture Design";
            return View();
        }

        /// <summary>
        /// Read-only view of the community's newest CONTACT content for the company in the
        /// CompanyId app setting. Community lookup errors are swallowed as in CommunityNews,
        /// leaving comId at 0.
        /// </summary>
        [Authorize]
        public ActionResult CommunityContacts()
        {
            int comId = 0;
            Community community;
            int companyId;
            MVCWeb.Models.User user;

            try
            {
                user = new MVCWeb.Models.User();

                try
                {
                    MembershipUser membershipUser = Membership.GetUser();
                    Guid membershipId = new Guid(membershipUser.ProviderUserKey.ToString());

                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
                    community = dc.Communities.Where(c => c.UserId == user.UserId || c.ManagerId == user.UserId).First();
                    comId = community.CommunityId;

                    ViewData["CommunityId"] = comId;
                }
                catch
                {
                    UsersInCommunity userInCommunity = dc.UsersInCommunities.Where(x => x.UserId == user.UserId).First();
                    community = dc.Communities.Where(x => x.CommunityId == userInCommunity.CommunityId).First();
                    comId = community.CommunityId;

                    ViewData["CommunityId"] = comId;
                }

                if (!string.IsNullOrEmpty(community.ImgUrl))
                {
                    ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
                }
                else
                {
                    ViewData["CommunityImgUrl"] = string.Empty;
                }
            }
            catch
            {
                // DO NOTHING
            }

            ViewData["CurrentView"] = "Community's Contacts";
            // Convert.ToInt32 turns a missing setting, read as null, into 0.
            companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            // The existence test and the fetch are two separate queries. When several rows match,
            // the one with the highest ID is shown; with none, the view gets no model.
            if (dc.Contents.FirstOrDefault(x => x.CompanyId == companyId && x.CommunityId == comId && x.ContentType == "CONTACT") == null)
            {
                return View();
            }
            else
            {
                return View(dc.Contents.Where(x => x.CompanyId == companyId && x.CommunityId == comId && x.ContentType == "CONTACT").OrderByDescending(x => x.ID).First());
            }
            
        }

        /// <summary>
        /// Editing works on the community chosen into Session["CommunityId"], not on the signed-in
        /// account's community; without one the user is sent to SelectCommunity with a ReturnUrl
        /// pointing back here. If no CONTACT row exists yet, one is created with placeholder text.
        /// </summary>
        [Authorize(Roles = AppRoles.Administrators + ", " + AppRoles.PropertyManagers)]
        public ActionResult EditContacts()
        {
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { ReturnUrl = Request.RawUrl });
            }

            // Convert.ToInt32 accepts the boxed session value whether it was stored as a number or
            // as numeric text.
            int comId = Convert.ToInt32(Session["CommunityId"]);
            ViewData["CommunityId"] = comId;

            int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            ViewData["CurrentView"] = "Community Contacts";
            if (dc.Contents.FirstOrDefault(x => x.CompanyId == companyId && x.CommunityId == comId && x.ContentType == "CONTACT") == null)
            {

				Content c = new Content();
                c.Title = "Community Contacts";
                c.CommunityId = comId;
                c.CompanyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
                c.Body = "Please enter data";
                c.ContentType = "CONTACT";
                c.Active = true;
                // Inserted and submitted at once, so a later POST to EditContacts finds this row.
                dc.Contents.InsertOnSubmit(c);
                dc.SubmitChanges();

                return View(c);
            }
            else
            {
                return View(dc.Contents.Where(x => x.CompanyId == companyId && x.CommunityId == comId && x.ContentType == "CONTACT").OrderByDescending(x => x.ID).First());
            }
        }

		/// <summary>
		/// ValidateInput(false) lets the posted Body contain markup without request validation
		/// rejecting it. The body is then stored HTML-encoded, so &lt;b&gt; is saved as
		/// &amp;lt;b&amp;gt;.
		/// </summary>
		[Authorize(Roles = AppRoles.Administrators + ", " + AppRoles.PropertyManagers)]
		[AcceptVerbs(HttpVerbs.Post)]
        [ValidateInput(false)]
		public ActionResult EditContacts(FormCollection collection)
		{
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { ReturnUrl = Request.RawUrl });
            }

			int comId = Convert.ToInt32(Session["CommunityId"]);
            ViewData["CurrentView"] = "Community Contacts";
			ViewData["CommunityId"] = comId;    

			int companyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
			// First throws when the community has no CONTACT row yet; the GET action creates one.
			// Title, company, type and Active are reset on every save, so only Body carries the
			// user's input.
			Content c = dc.Contents.Where(x => x.CompanyId == companyId && x.CommunityId == comId && x.ContentType == "CONTACT").OrderByDescending(x => x.ID).First();

			c.Title = "Community Contacts";
			c.CommunityId = comId;
			c.CompanyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
            c.Body = HttpUtility.HtmlEncode(collection["Body"]);
			c.ContentType = "CONTACT";
			c.Active = true;
            dc.SubmitChanges();

            return View(c);
		}
    }
}
