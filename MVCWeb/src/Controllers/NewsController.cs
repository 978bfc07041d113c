/*
 * Manages news items: listing, creating and editing them, showing detail and print views, deleting
 * them and toggling whether each is active. Index and Create need a community id stored in Session
 * by the SelectCommunity controller, and they redirect there with the current URL as returnUrl
 * until it is set. Items whose CommunityId is 0 or null form a separate "leisure life" list.
 * Create and Edit share one upload flow: check the extension, pick a free file name in
 * Uploads/Images/News, overwrite the upload with a 200-pixel resized copy, and point ImageUrl at
 * it. Delete and Edit remove the old image file through Server.MapPath of the stored ImageUrl.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using MVCWeb.Helpers;
using MVCWeb.Models;
using MVCWeb.Models.ViewData;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// Role checks are per action, so Print and ViewDetail are open to any caller while Delete is
    /// limited to Administrators.
    /// </summary>
    public class NewsController : BaseController
    {
        #region Mix

        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Index()
        {
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            }
            // The session value is used as-is, so a list shows only items whose CommunityId equals
            // the community picked in SelectCommunity.
            int communityId = Convert.ToInt32(Session["CommunityId"]);
            // Newest first, ordered by the PublishedDate that Create stamps with DateTime.Now.
            var news = from n in dc.News
                       where n.CommunityId == communityId
                       orderby n.PublishedDate descending
                       select n;
            return View(news.ToList());
        }

        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult LeisureLifeNewsIndex()
        {
            // Items with CommunityId 0 or null belong to no community; Create stores null for them
            // when the form's Type is "LeisureLifeNews".
            var news = from n in dc.News where (n.CommunityId == 0 || n.CommunityId == null) orderby n.PublishedDate descending select n;
            return View(news.ToList());
        }

        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Create()
        {
            // Same session guard as Index, although the posted item's CommunityId comes from the
            // bound form and not from the session.
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            }
            NewsNewViewData newsNewViewData = new NewsNewViewData();
            newsNewViewData.News = new News();
            return View(newsNewViewData);
        }

        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult CreateLeisureLifeNews()
        {
            NewsNewViewData newsNewViewData = new NewsNewViewData();
            newsNewViewData.News = new News();
            return View(newsNewViewData);
        }

        /// <summary>
        /// ValidateInput(false) lets raw HTML reach the action, and Title, SubTitle and Description
        /// are HTML-encoded below before they are stored.
        /// </summary>
        [Authorize(Roles = "Administrators, PropertyManagers")]
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(News newsToCreate, FormCollection collection)
        {
            try
            {
                // Request.Files is enumerated by form field key; when several images are sent, the
                // last accepted one sets ImageUrl.
                foreach (string fileName in Request.Files)
                {
                    HttpPostedFileBase file = Request.Files[fileName];
                    // Empty file inputs, such as a form sent with no image chosen, are skipped and
                    // leave ImageUrl as bound.
                    if (file.ContentLength == 0)
                    {
                        continue;
                    }

                    // Only .jpg, .png, .gif and .bmp pass, in any letter case, which also
                    // guarantees a '.' for the Substring call further down.
                    if (!IsImageExtension(Path.GetExtension(file.FileName)))
                    {
                        continue;
                    }


                    string folderPath = AppDomain.CurrentDomain.BaseDirectory + "Uploads/Images/News/";

                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    // The first try keeps the uploaded name unchanged. On a clash the base name
                    // gets a counter and a lower-cased extension, so "Photo.JPG" becomes
                    // "Photo1.jpg", then "Photo2.jpg", until no file has that name.
                    string newFileName = Path.GetFileName(file.FileName);
                    var extension = Path.GetExtension(file.FileName).ToLower();
                    var extNo = 0;
                    while (System.IO.File.Exists(Path.Combine(folderPath, newFileName)))
                    {
                        extNo++;
                        newFileName = Path.GetFileNameWithoutExtension(file.FileName) + extNo.ToString() + extension;
                    }

                    var pathString = Path.Combine(folderPath, newFileName);
                    file.SaveAs(pathString);

                    ////create thumbnail from image
                    Bitmap origin = null;
                    try
                    {
                        // The Bitmap is disposed before the file is deleted because a Bitmap
                        // opened from a path keeps that file locked. The resized image is then
                        // written back to the same path.
                        origin = new Bitmap(pathString);
                        // The resized image is bounded to 200 by 200 using the MaintainAspectWidth
                        // option of ImageHelper.
                        var newImage = ImageHelper.ResizeImage(origin, 200, 200, ImageResizeOption.MaintainAspectWidth);
                        origin.Dispose();
                        if (System.IO.File.Exists(pathString))
                        {
                            System.IO.File.Delete(pathString);
                        }
                        string sExtension = file.FileName.Substring(file.FileName.LastIndexOf('.'));
                        // The cases match the set accepted by IsImageExtension, so each accepted
                        // upload is saved in the format its extension names.
                        switch (sExtension.ToLower())
                        {
                            case ".jpg":
                                newImage.Save(pathString, ImageFormat.Jpeg);
                                break;
                            case ".png":
                                newImage.Save(pathString, ImageFormat.Png);
                                break;
                            case ".gif":
                                newImage.Save(pathString, ImageFormat.Gif);
                                break;
                            case ".bmp":
                                newImage.Save(pathString, ImageFormat.Bmp);
                                break;
                        }
                        newImage.Dispose();

                    }
                    catch (Exception ex)
                    {
                        // If loading or resizing fails, the partly written file is removed so no
                        // full-size upload stays in the folder, and the error is rethrown to the
                        // outer catch.
                        if (origin != null)
                        {
                            origin.Dispose();
                        }
                        if (System.IO.File.Exists(pathString))
                        {
                            System.IO.File.Delete(pathString);
                        }
                        throw new Exception("Error in create thumbnail: " + ex.Message, ex);
                    }

                    // Produces an application-rooted URL ending in "Uploads/Images/News/" plus the
                    // chosen name; Edit and Delete later map this URL back to a disk path.
                    newsToCreate.ImageUrl = Url.Content(@"~/" + @"Uploads\Images\News\".Replace(@"\", "/") + newFileName);

                }
                 
                // A null CommunityId places the item in the LeisureLifeNewsIndex list instead of a
                // community list.
                if (collection["Type"] == "LeisureLifeNews")
                {
                    newsToCreate.CommunityId = null;
                }

                newsToCreate.Title = Server.HtmlEncode(collection["Title"]);

                newsToCreate.SubTitle = Server.HtmlEncode(collection["SubTitle"]);
                // CompanyId comes from the CompanyId app setting; Convert.ToInt32 returns 0 if the
                // setting is absent.
                newsToCreate.CompanyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
                newsToCreate.PublishedDate = DateTime.Now;
                newsToCreate.Description = Server.HtmlEncode(newsToCreate.Description);
                dc.News.InsertOnSubmit(newsToCreate);
                dc.SubmitChanges();
                // "true" sends the user to the list. Any other value reloads the URL just posted
                // to, so the form comes up again for another entry.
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
                // Any failure, including the thumbnail error, is shown as a model error and the
                // form is redisplayed with the posted values.
                ModelState.AddModelError("", ex.Message);
                NewsNewViewData newsNewViewData = new NewsNewViewData();
                newsNewViewData.News = newsToCreate;
                return View(newsNewViewData);
            }
        }

        #endregion

        #region Print

        public ActionResult Print(int id)
        {
            NewsNewViewData newsNewViewData = new NewsNewViewData();
            // Single throws if no item has this id, and that exception is not caught here.
            newsNewViewData.News = dc.News.Single(n => n.NewsId == id);
            // Renders the "Print" view inside the "Blank" master instead of the default layout.
            return View("Print", "Blank", newsNewViewData);
        }

        #endregion

        #region ViewDetail

        public ActionResult ViewDetail(int id)
        {
            // only set the community id if user logged in
            try
            {
                // The user stays a new User when the membership lookup fails, so the fallback
                // below then searches with that default UserId.
                var user = new User();
                int currentCommunityId = 0;
                Community community;
                try
                {
                    // First tries the community the user owns or manages. Any exception in this
                    // block, such as no logged-in user or no match, falls through to membership in
                    // UsersInCommunities.
                    MembershipUser aspUser = Membership.GetUser();
                    Guid membershipId = new Guid(aspUser.ProviderUserKey.ToString());
                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
                    community = dc.Communities.Where(c => c.UserId == user.UserId || c.ManagerId == user.UserId).First();
                    currentCommunityId = community.CommunityId;
                    ViewData["CommunityId"] = currentCommunityId;
                }
                catch
                {
                    var userInCommunity = dc.UsersInCommunities.Where(x => x.UserId == user.UserId).First();
                    community = dc.Communities.Where(x => x.CommunityId == userInCommunity.CommunityId).First();
                    currentCommunityId = community.CommunityId;
                    ViewData["CommunityId"] = currentCommunityId;
                }

                // Builds a ready-made img tag for the view, or an empty string when the community
                // has no image.
                if (!string.IsNullOrEmpty(community.ImgUrl))
                {
                    ViewData["CommunityImgUrl"] = string.Format("<img alt='' class='CommunityImage'  src='{0}' />", Url.Content("~/" + community.ImgUrl));
                }
                else
                {
                    ViewData["CommunityImgUrl"] = string.Empty;
                }

            }
            catch { }
            NewsNewViewData newsNewViewData = new NewsNewViewData();
            newsNewViewData.News = dc.News.Single(n => n.NewsId == id);
            return View(newsNewViewData);
        }

        #endregion

        #region Edit

        [Authorize(Roles = "Administrators, PropertyManagers")]
        [HttpGet]
        public ActionResult Edit(int id)
        {
            NewsNewViewData newsNewViewData = new NewsNewViewData();
            newsNewViewData.News = dc.News.Single(n => n.NewsId == id);
            return View(newsNewViewData);
        }

        [Authorize(Roles = "Administrators, PropertyManagers")]
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Edit(int id, News newsToEdit, FormCollection collection)
        {
            try
            {

                // The item is reloaded by id, which replaces the bound object; only the fields set
                // below from the form, plus a new image, change.
                newsToEdit = dc.News.Single(n => n.NewsId == id);
                foreach (string fileName in Request.Files)
                {
                    HttpPostedFileBase file = Request.Files[fileName];
                    if (file.ContentLength == 0)
                    {
                        continue;
                    }

                    if (!IsImageExtension(Path.GetExtension(file.FileName)))
                    {
                        continue;
                    }

                    string folderPath = AppDomain.CurrentDomain.BaseDirectory + "Uploads/Images/News/";

                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    string newFileName = Path.GetFileName(file.FileName);
                    var extension = Path.GetExtension(file.FileName).ToLower();
                    var extNo = 0;
                    while (System.IO.File.Exists(Path.Combine(folderPath, newFileName)))
                    {
                        extNo++;
                        newFileName = Path.GetFileNameWithoutExtension(file.FileName) + extNo.ToString() + extension;
                    }

                    var pathString = Path.Combine(folderPath, newFileName);

                    file.SaveAs(pathString);
                    pathString = Path.Combine(folderPath, newFileName);
                    file.SaveAs(pathString);

                    Bitmap origin = null;
                    try
                    {
                        origin = new Bitmap(pathString);
                        var newImage = ImageHelper.ResizeImage(origin, 200, 200, ImageResizeOption.MaintainAspectWidth);
                        origin.Dispose();
                        if (System.IO.File.Exists(pathString))
                        {
                            System.IO.File.Delete(pathString);
                        }
                        string sExtension = file.FileName.Substring(file.FileName.LastIndexOf('.'));
                        switch (sExtension.ToLower())
                        {
                            case ".jpg":
                                newImage.Save(pathString, ImageFormat.Jpeg);
                                break;
                            case ".png":
                                newImage.Save(pathString, ImageFormat.Png);
                                break;
                            case ".gif":
                                newImage.Save(pathString, ImageFormat.Gif);
                                break;
                            case ".bmp":
                                newImage.Save(pathString, ImageFormat.Bmp);
                                break;
                        }
                        newImage.Dispose();

                    }
                    catch (Exception ex)
                    {
                        if (origin != null)
                        {
                            origin.Dispose();
                        }
                        if (System.IO.File.Exists(pathString))
                        {
                            System.IO.File.Delete(pathString);
                        }
                        throw new Exception("Error in create thumbnail: " + ex.Message, ex);
                    }

                    // The old image is deleted only after the new one is written. If their names
                    // had matched, the free-name loop would already have given the new file a
                    // numbered name, so this removes only the previous file.
                    var oldFile = new FileInfo(Server.MapPath(newsToEdit.ImageUrl));
                    if (oldFile.Exists)
                    {
                        oldFile.Delete();
                    }

                    newsToEdit.ImageUrl = Url.Content(@"~/" + @"Uploads\Images\News\".Replace(@"\", "/") + newFileName);


                }
                newsToEdit.Title = Server.HtmlEncode(collection["Title"]);
                newsToEdit.SubTitle = Server.HtmlEncode(collection["SubTitle"]);
                newsToEdit.CompanyId = Convert.ToInt32(ConfigurationManager.AppSettings["CompanyId"]);
                // Description is read from the form here, and every text field is HTML-encoded
                // again before saving.
                newsToEdit.Description = Server.HtmlEncode(collection["Description"]);
                dc.SubmitChanges();
                // Redirect rules match Create: "true" goes to the list, and anything else reloads
                // the edit page.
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
                NewsNewViewData newsNewViewData = new NewsNewViewData();
                newsNewViewData.News = newsToEdit;
                return View(newsNewViewData);
            }

        }

        #endregion

        #region Delete

        [Authorize(Roles = "Administrators")]
        [HttpPost]
        public ActionResult Delete(int id)
        {
            try
            {
                // The image file is removed before the item itself, using the same MapPath of the
                // stored ImageUrl as Edit.
                News newsToDelete = dc.News.Single(x => x.NewsId == id);
                var file = new FileInfo(Server.MapPath(newsToDelete.ImageUrl));
                if (file.Exists)
                {
                    file.Delete();
                }
                dc.News.DeleteOnSubmit(newsToDelete);
                dc.SubmitChanges();
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                return View();
            }
        }

        #endregion
        
        #region ChangeStatus

        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult ChangeStatus()
        {
            return View();
        }

        [Authorize(Roles = "Administrators, PropertyManagers")]
        [HttpPost]
        public ActionResult ChangeStatus(int id)
        {
            News newsToUpdate = dc.News.Single(x => x.NewsId == id);
            // Each post flips Active, so two posts for the same id bring the item back to its
            // first state.
            newsToUpdate.Active = !newsToUpdate.Active;
            dc.SubmitChanges();
            return View();
        }

        #endregion

        /// <summary>
        /// A null extension is treated as empty, so it returns false instead of throwing.
        /// </summary>
        private static bool IsImageExtension(string extension)
        {
            switch ((extension ?? string.Empty).ToLower())
            {
                case ".jpg":
                case ".png":
                case ".gif":
                case ".bmp":
                    return true;
                default:
                    return false;
            }
        }
    }
}
