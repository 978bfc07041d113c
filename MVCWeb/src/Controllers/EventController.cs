/*
 * Handles the web actions for community events: listing, creating, editing and deleting events,
 * choosing who attends them, and keeping a picture gallery for each event. Event lists depend on a
 * community id, which managers keep in Session and which other users get through a lookup from
 * their signed-in membership. Picture uploads are checked by extension, saved under
 * Gallery/gallery in the application's base directory with a unique name, and replaced on disk by
 * a resized copy. Each picture is recorded on its gallery row as an app-relative URL. Form posts
 * end either in a redirect to a list page or back to the same URL, chosen by the IsRedirectToView
 * form field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MVCWeb.Models;

using System.Collections;

using System.Web.Security;
using MVCWeb.Helpers;
using System.Configuration;
using System.Drawing.Imaging;
using System.Drawing;
namespace MVCWeb.Controllers
{
    /// <summary>
    /// Most management actions need the Administrators or PropertyManagers role, and deleting an
    /// event needs Administrators alone. Event details and the community event list need only a
    /// signed-in user, and Gallery has no role check.
    /// </summary>
    public class EventController : BaseController
    {
        //
        // GET: /Event/Gallery/5
        public ActionResult Gallery(int id)
        {
            // Returns every gallery row whose EventId matches; an event without pictures gives an
            // empty sequence, not an error.
            return View(dc.EventPictureGalleries.Where(x => x.EventId == id));
        }
        //
        // GET: /Event/ManageGallery/5
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult ManageGallery(int id)
        {
            // The id is passed apart from the model because the model, a filtered sequence,
            // carries it only when at least one picture exists.
            ViewData["EventId"] = id;

            return View(dc.EventPictureGalleries.Where(x => x.EventId == id));
        }
        //
        // GET: /Event/CreatePicture/5
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult CreatePicture(int id)
        {
            ViewData["EventId"] = id;

            // The blank row has no EventId yet; the POST action sets it from the route id, not
            // from the form.
            EventPictureGallery entity = new EventPictureGallery();
            return View(entity);
        }
        //
        // POST: /Event/CreatePicture/5
        [Authorize(Roles = "Administrators, PropertyManagers")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult CreatePicture(int id, EventPictureGallery entity, FormCollection collection)
        {
            // Every failure inside, such as an unsupported extension or a failed resize, ends in
            // the catch at the bottom, which shows the message as a model error and redisplays the
            // form with the posted entity.
            try
            {
                //  upload image files to gallery folder
                foreach (string file in Request.Files)
                {
                    // Each posted file field is handled in turn, but all of them write to the same
                    // entity. With several files, the paths of the last one processed are the ones
                    // stored.
                    HttpPostedFileBase hpf = Request.Files[file];
                    // An empty file input (ContentLength 0) is skipped. If every input is empty,
                    // the row is still inserted, only without image paths.
                    if (hpf.ContentLength == 0)
                    {
                        continue;
                    }

                    // image result
                    string galleryFolderPath = "Gallery/gallery/";
                    // the path of the folder - if it doesn't exist, create it

                    string folderPath = AppDomain.CurrentDomain.BaseDirectory + galleryFolderPath;
                    // Created on the first upload so that SaveAs below has a folder to write into.
                    if (!System.IO.Directory.Exists(folderPath))
                    {
                        System.IO.Directory.CreateDirectory(folderPath);
                    }

                    // Checked before anything is written to disk, so a rejected file leaves
                    // nothing in the gallery folder.
                    if (!IsGalleryImageExtension(System.IO.Path.GetExtension(hpf.FileName)))
                    {
                        throw new Exception("Unsupported image file type: " + hpf.FileName);
                    }

                    // get the name of the file to upload.

                    string fileName = System.IO.Path.GetFileName(hpf.FileName);
                    // the path and file name to use for saving the file - this will store in the gallery folder, and use
                    //  the file name that was selected.

                    string savedFileName = System.IO.Path.Combine(folderPath, fileName);

                    // check to see if the file already exists, if it does then we need
                    //   change the filename to not overwrite it.

                    string extension = System.IO.Path.GetExtension(hpf.FileName).ToLower();

                    // Counter for unique names. If photo.jpg exists, the loop tries photo1.jpg,
                    // then photo2.jpg, until a free name is found. The rebuilt name uses the
                    // lowercased extension, so Photo.JPG becomes Photo1.jpg, while a free name
                    // keeps its original case.
                    int i = 0;
                    while (System.IO.File.Exists(System.IO.Path.Combine(folderPath, fileName)))
                    {
                        i += 1;
                        fileName = System.IO.Path.GetFileNameWithoutExtension(hpf.FileName)
                        + i.ToString() + extension;
                    }

                    // make a thumbnail
                    // define size of thumbnail small image

                    int smallWidth = 500;
                    // Target size handed to the resizer; how the two bounds are applied under
                    // MaintainAspectWidth is decided inside ImageHelper.
                    int smallHeight = 480;
                    // now that we have a valid filename and path so save the file.
                    savedFileName = System.IO.Path.Combine(folderPath, fileName);

                    // save temporary to the server path, so we can resize image

                    hpf.SaveAs(savedFileName);
                    // finally, replace the saved file with its resized version.
                    Image imgOriginal = null;
                    // The upload is first saved as it came, then reloaded as a Bitmap, resized,
                    // and written back under the same name, so only the resized copy stays on
                    // disk.
                    try
                    {
                        // get a System.Drawing.Image object from the file uploaded

                        imgOriginal = new Bitmap(savedFileName);
                        //---> start resize image <-- using width parameter

                        Image imgActual = ImageHelper.ResizeImage(imgOriginal, smallWidth, smallHeight, ImageResizeOption.MaintainAspectWidth);

                        // dispose of System.Drawing.Image object
                        imgOriginal.Dispose();
                        // delete old image file
                        if ((System.IO.File.Exists(savedFileName)))
                        {
                            // The original has to be disposed before this delete because a Bitmap
                            // loaded from a file keeps that file locked while it is open.
                            System.IO.File.Delete(savedFileName);
                        }

                        // Taken from the last dot of the client's file name. This matches the
                        // extension already accepted by IsGalleryImageExtension, so one of the
                        // four cases below always runs and the resized image is saved in the
                        // format its name shows.
                        string fileNameExtension = hpf.FileName.Substring(hpf.FileName.LastIndexOf('.'));
                        // save the new resized version in the place of the original

                        switch (fileNameExtension.ToLower())
                        {
                            case ".jpg":
                                imgActual.Save(savedFileName, ImageFormat.Jpeg);
                                break;
                            case ".png":
                                imgActual.Save(savedFileName, ImageFormat.Png);
                                break;
                            case ".gif":
                                imgActual.Save(savedFileName, ImageFormat.Gif);
                                break;
                            case ".bmp":
                                imgActual.Save(savedFileName, ImageFormat.Bmp);
                                break;
                        }

                        // dispose of work image

                        imgActual.Dispose();

                    }
                    catch (Exception ex)
                    {
                        // Cleanup after a failed load, resize or save: the original is disposed if
                        // it was opened, and the partly written file is removed so no broken image
                        // stays in the gallery folder.
                        if (imgOriginal != null)
                        {
                            imgOriginal.Dispose();
                        }
                        if (System.IO.File.Exists(savedFileName))
                        {
                            System.IO.File.Delete(savedFileName);
                        }
                        // Rethrown with the original exception as its inner exception; the outer
                        // catch turns the message into a model error.
                        throw new Exception("Error in create thumbnail: " + ex.Message, ex);
                    }


                    // For a stored file photo1.jpg this gives the URL of
                    // ~/Gallery/gallery/photo1.jpg, resolved against the application root. The
                    // thumbnail path points at the same resized file, since no separate thumbnail
                    // is written.
                    entity.ImagePath = Url.Content("~/" + galleryFolderPath.Replace('\\', '/') + fileName);
                    entity.ThumbnailPath = Url.Content("~/" + galleryFolderPath.Replace('\\', '/') + fileName);

                }

                // The event id comes from the route, so the picture is tied to the event in the
                // URL whatever the form posts.
                entity.EventId = id;
                dc.EventPictureGalleries.InsertOnSubmit(entity);
                dc.SubmitChanges();
                // Only the exact string true in IsRedirectToView sends the user to the gallery
                // manager. Any other value, or none, redirects back to this same URL so a fresh
                // GET shows an empty form again.
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("ManageGallery", new { id = id });
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch (Exception ex)
            {
                // An empty key makes the message a form-wide error, not one tied to a single
                // field.
                ModelState.AddModelError("", ex.Message);
                return View(entity);
            }
        }
        //
        // GET: /Event/EditPicture/5
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult EditPicture(int id)
        {
            ViewData["EventId"] = id;

            // First throws when no row has this GalleryId, and the exception is not caught in this
            // action.
            EventPictureGallery entity = dc.EventPictureGalleries.First(x => x.GalleryId == id);
            return View(entity);
        }

        //
        // POST: /Event/EditPicture/5
        [Authorize(Roles = "Administrators, PropertyManagers")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult EditPicture(int id, EventPictureGallery entity, FormCollection collection)
        {
            try
            {
                // The stored row is loaded and changed in place; the posted entity supplies only
                // the caption.
                EventPictureGallery entityEdit = dc.EventPictureGalleries.First(x => x.GalleryId == id);
                //  upload image files to gallery folder
                foreach (string file in Request.Files)
                {
                    // Upload handling follows CreatePicture step by step. The difference is that
                    // the previous image file is deleted once the new one has been saved.
                    HttpPostedFileBase hpf = Request.Files[file];
                    if (hpf.ContentLength == 0)
                    {
                        continue;
                    }

                    // image result
                    string galleryFolderPath = "Gallery/gallery/";
                    // the path of the folder - if it doesn't exist, create it

                    string folderPath = AppDomain.CurrentDomain.BaseDirectory + galleryFolderPath;
                    if (!System.IO.Directory.Exists(folderPath))
                    {
                        System.IO.Directory.CreateDirectory(folderPath);
                    }

                    if (!IsGalleryImageExtension(System.IO.Path.GetExtension(hpf.FileName)))
                    {
                        throw new Exception("Unsupported image file type: " + hpf.FileName);
                    }

                    // get the name of the file to upload.

                    string fileName = System.IO.Path.GetFileName(hpf.FileName);
                    // the path and file name to use for saving the file - this will store in the gallery folder, and use
                    //  the file name that was selected.

                    string savedFileName = System.IO.Path.Combine(folderPath, fileName);

                    // check to see if the file already exists, if it does then we need
                    //   change the filename to not overwrite it.

                    string extension = System.IO.Path.GetExtension(hpf.FileName).ToLower();

                    int i = 0;
                    // Same unique-name rule as above: an existing name gets a numeric suffix
                    // before the lowercased extension.
                    while (System.IO.File.Exists(System.IO.Path.Combine(folderPath, fileName)))
                    {
                        i += 1;
                        fileName = System.IO.Path.GetFileNameWithoutExtension(hpf.FileName)
                        + i.ToString() + extension;
                    }

                    // make a thumbnail
                    // define size of thumbnail small image

                    int smallWidth = 500;
                    int smallHeight = 480;
                    // now that we have a valid filename and path so save the file.
                    savedFileName = System.IO.Path.Combine(folderPath, fileName);

                    // save temporary to the server path, so we can resize image

                    hpf.SaveAs(savedFileName);
                    // finally, replace the saved file with its resized version.
                    Image imgOriginal = null;
                    // Save, reload, resize and overwrite, as in CreatePicture; on failure the new
                    // file is removed and the stored row is left unchanged.
                    try
                    {
                        // get a System.Drawing.Image object from the file uploaded

                        imgOriginal = new Bitmap(savedFileName);
                        //---> start resize image <-- using width parameter

                        Image imgActual = ImageHelper.ResizeImage(imgOriginal, smallWidth, smallHeight, ImageResizeOption.MaintainAspectWidth);

                        // dispose of System.Drawing.Image object
                        imgOriginal.Dispose();
                        // delete old image file
                        if ((System.IO.File.Exists(savedFileName)))
                        {
                            System.IO.File.Delete(savedFileName);
                        }

                        string fileNameExtension = hpf.FileName.Substring(hpf.FileName.LastIndexOf('.'));
                        // save the new resized version in the place of the original

                        switch (fileNameExtension.ToLower())
                        {
                            case ".jpg":
                                imgActual.Save(savedFileName, ImageFormat.Jpeg);
                                break;
                            case ".png":
                                imgActual.Save(savedFileName, ImageFormat.Png);
                                break;
                            case ".gif":
                                imgActual.Save(savedFileName, ImageFormat.Gif);
                                break;
                            case ".bmp":
                                imgActual.Save(savedFileName, ImageFormat.Bmp);
                                break;
                        }

                        // dispose of work image

                        imgActual.Dispose();

                    }
                    catch (Exception ex)
                    {
                        if (imgOriginal != null)
                        {
                            imgOriginal.Dispose();
                        }
                        if (System.IO.File.Exists(savedFileName))
                        {
                            System.IO.File.Delete(savedFileName);
                        }
                        throw new Exception("Error in create thumbnail: " + ex.Message, ex);
                    }

                    //==> DELETE OLD IMAGE<==
                    System.IO.FileInfo oldImage = new System.IO.FileInfo(Server.MapPath(entityEdit.ImagePath));
                    // The old file is removed only after the new image has been saved, so a failed
                    // upload keeps the previous picture and its path. Server.MapPath turns the
                    // stored ~/ URL into a disk path. The unique-name loop never reuses an
                    // existing name, so the file deleted here cannot be the new one.
                    if (oldImage.Exists)
                    {
                        oldImage.Delete();
                    }

                    entityEdit.ImagePath = Url.Content("~/" + galleryFolderPath.Replace('\\', '/') + fileName);
                    entityEdit.ThumbnailPath = Url.Content("~/" + galleryFolderPath.Replace('\\', '/') + fileName);

                }


                // The caption is copied even when no file was uploaded, so an edit of the caption
                // alone keeps the existing image paths.
                entityEdit.Caption = entity.Caption;
                dc.SubmitChanges();
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    // Returns to the gallery of the event the picture belongs to. That event is
                    // read from the stored row because the route id here is the picture's id.
                    return RedirectToAction("ManageGallery", new { id = entityEdit.EventId });
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }

            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                return View(entity);
            }
        }
        //
        // POST: /Event/DeletePicture/5
        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult DeletePicture(int id)
        {

            // First throws if the picture id is unknown, and nothing in this action catches it.
            EventPictureGallery entity = dc.EventPictureGalleries.First(x => x.GalleryId == id);

            //==> DELETE OLD IMAGE<==
            System.IO.FileInfo oldImage = new System.IO.FileInfo(Server.MapPath(entity.ImagePath));
            // The image file is removed before the row; a file that is already missing is skipped,
            // and the row is still deleted.
            if (oldImage.Exists)
            {
                oldImage.Delete();
            }
            //====DELETE DATABASE
            dc.EventPictureGalleries.DeleteOnSubmit(entity);
            dc.SubmitChanges();
            return View();

        }
        [Authorize]
        public ActionResult EventList()
        {

            // Stays 0 when no community can be found for the user, and then the list below matches
            // only events whose CommunityId is 0.
            int communityId = 0;
            ////     IS USER
            try
            {
                var user = new MVCWeb.Models.User();

                try
                {

                    // The signed-in member's provider key is parsed as a Guid and matched against
                    // Users.MembershipId. The first community that this user owns (UserId) or
                    // manages (ManagerId) is used.
                    MembershipUser membership = Membership.GetUser();
                    Guid membershipId = new Guid(membership.ProviderUserKey.ToString());

                    user = dc.Users.Where(u => u.MembershipId == membershipId).First();
                    var community = dc.Communities.First(c => c.UserId == user.UserId || c.ManagerId == user.UserId);
                    communityId = community.CommunityId;
                    ViewData["CommunityId"] = communityId;
                }
                catch
                {
                    // Reached when any step above throws, for example when the user neither owns
                    // nor manages a community. The user's first row in UsersInCommunities then
                    // gives the community. If the failure came before the user was loaded, user is
                    // still the blank User created above. If this lookup also throws, the empty
                    // outer catch leaves communityId at 0.
                    var userInCommunity = dc.UsersInCommunities.First(x => x.UserId == user.UserId);
                    var community = dc.Communities.First(x => x.CommunityId == userInCommunity.CommunityId);
                    communityId = community.CommunityId;
                    ViewData["CommunityId"] = communityId;
                }
            }
            catch
            {
            }

            ViewData["CurrentView"] = "Community's Event List";
            return View(dc.Events.Where(x => x.CommunityId.Value == communityId).ToList());
        }
        //
        // GET: /Event/Index
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Index()
        {
            // Managers work on one community at a time, chosen on the SelectCommunity page and
            // kept in Session. Without it, the user is redirected there with this request's URL as
            // returnUrl.
            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            }
            else
            {
                // Convert.ToInt32 accepts the boxed Session value whatever numeric or string form
                // it was stored in.
                var communityId = Convert.ToInt32(Session["CommunityId"]);
                ViewData["CommunityId"] = communityId;


                return View(dc.Events.Where(x => x.CommunityId.Value == communityId).ToList());
            }
        }
        //
        // GET: /Event/Details/5
        [Authorize]
        public ActionResult Details(int id)
        {
            // Any signed-in user can read an event by id; First throws when the id does not exist.
            return View(dc.Events.First(x => x.EventId == id));
        }
        //
        // GET: /Event/Create
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Create()
        {
            if (Session["CommunityId"] == null)
            {
                // Same Session check as Index: creating an event needs a chosen community.
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            }
            else
            {
                var communityId = Convert.ToInt32(Session["CommunityId"]);
                ViewData["CommunityId"] = communityId;

                // One event per distinct EventType is kept (the first of each group), so the
                // SelectList offers each type once, with the type string as both value and text.
                // Types are gathered from all events, not only this community's.
                var distinctEventTypes = dc.Events.GroupBy(e => e.EventType).Select(g => g.First());
                ViewData["EventTypes"] = new SelectList(distinctEventTypes.ToList(), "EventType", "EventType");
                Event entity = new Event();
                return View(entity);
            }
        }
        //
        // POST: /Event/Create
        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Create(Event eventToCreate, FormCollection collection)
        {
            try
            {
                // The community comes from Session, not from the form. If the Session entry is
                // gone, Convert.ToInt32 of null yields 0 and the event is saved with CommunityId
                // 0.
                var communityId = Convert.ToInt32(Session["CommunityId"]);
                eventToCreate.CommunityId = communityId;

                // A non-empty NewEventType text field overrides the type picked from the dropdown.
                // Saving it is how a new type first appears in the list built by the GET action.
                if (!string.IsNullOrEmpty(collection["NewEventType"]))
                {
                    eventToCreate.EventType = collection["NewEventType"];
                }

                dc.Events.InsertOnSubmit(eventToCreate);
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
            catch
            {
                // On any failure the form is shown again with no model and no type list.
                return View();
            }
        }
        //
        // GET: /Event/Edit/5
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult Edit(int id)
        {


            if (Session["CommunityId"] == null)
            {
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });
            }
            else
            {
                var communityId = Convert.ToInt32(Session["CommunityId"]);
                ViewData["CommunityId"] = communityId;
                // First throws if the id is unknown, before the type list is built.
                Event entity = dc.Events.First(x => x.EventId == id);
                var distinctEventTypes = dc.Events.GroupBy(e => e.EventType).Select(g => g.First());
                // The event's current type is passed as the selected value, so the dropdown opens
                // on it.
                ViewData["EventTypes"] = new SelectList(distinctEventTypes.ToList(), "EventType", "EventType", entity.EventType);
                return View(entity);
            }
        }
        //
        // POST: /Event/Edit/5
        [Authorize(Roles = "Administrators, PropertyManagers")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Edit(int id, Event eventToEdit, FormCollection collection)
        {
            try
            {
                //===> Update Table <====
                var entity = dc.Events.First(x => x.EventId == id);

                // Same rule as in Create: a typed new type wins over the dropdown choice.
                if (!string.IsNullOrEmpty(collection["NewEventType"]))
                {
                    eventToEdit.EventType = collection["NewEventType"];
                }

                // Only these five fields are copied onto the stored row; CommunityId keeps its
                // stored value whatever the form posts.
                entity.EventType = eventToEdit.EventType;
                entity.Active = eventToEdit.Active;
                entity.Name = eventToEdit.Name;
                entity.MustNotify = eventToEdit.MustNotify;
                entity.EventDate = eventToEdit.EventDate;
                dc.SubmitChanges();
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    // The Index list is the one for the community held in Session.
                    return RedirectToAction("Index");
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }
            catch
            {
                return View();
            }
        }
        //
        // GET: /Event/EventAttendant/5
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult EventAttendant(int id)
        {
            // Builds the ids of users already attending, used as the selected values of a
            // multi-select over all users (value UserId, text LogInID). Single throws if an
            // attendant's user row is missing or appears twice.
            var eventAttendants = dc.EventAttendants.Where(x => x.EventId == id).ToList();
            var list = new ArrayList();


            foreach (var item in eventAttendants)
            {
                var user = dc.Users.Single(x => x.UserId == item.AttendentUserId);
                list.Add(user.UserId);
            }
            ViewData["AttenderUsers"] = new MultiSelectList(dc.Users.ToList(), "UserId", "LogInID", list);

            return View();
        }
        //
        // POST: /Event/EventAttendant/5
        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators, PropertyManagers")]
        public ActionResult EventAttendant(int id, FormCollection collection)
        {
            try
            {
                //=== DELTET AllEVENT ATTENDENCE by ID ===
                string[] array = collection["AttenderUsers"] == null ? null : collection["AttenderUsers"].Split(',');
                // AttenderUsers holds the chosen user ids joined by commas, for example "3,7,12";
                // null means no user was chosen, and then the attendance is simply cleared. The
                // current rows are deleted and committed here, before any new row is built, so the
                // catch below reloads whatever is stored at that moment.
                IList<EventAttendant> entities = dc.EventAttendants.Where(x => x.EventId == id).ToList();
                if (entities != null)
                {
                    dc.EventAttendants.DeleteAllOnSubmit(entities);
                    dc.SubmitChanges();
                }

                #region Send Event Notify Mails

                //***** Send Event Notify Mails ******
                Event eventDetail = dc.Events.Single(x => x.EventId == id);
                #endregion

                //== INSERT New EVENT ATTENDENCE ===
                IList<EventAttendant> attenders = new List<EventAttendant>();
                // For "3,7,12" this builds three rows and tries three mails. A value that is not a
                // number makes Convert.ToInt32 throw, which sends control to the catch.
                if (array != null)
                {
                    foreach (string value in array)
                    {
                        int userId = Convert.ToInt32(value);
                        EventAttendant attendent = new EventAttendant();
                        attendent.EventId = id;
                        attendent.AttendentUserId = userId;

                        attenders.Add(attendent);


                        #region Send Event Notify Mails
                        // Each mail is sent inside its own try. Any failure, such as an unknown
                        // user, a missing membership record or a failed send, is swallowed so the
                        // attendance change still goes through.
                        try
                        {
                            //***** Send Event Notify Mails ******

                            MVCWeb.Models.User attendUser = dc.Users.Single(u => u.UserId == userId);
                            System.Web.Security.MembershipUser membershipAttendUser = System.Web.Security.Membership.GetUser(attendUser.MembershipId);
                            // The sender comes from the FeedbackMail app setting. The HTML body
                            // greets the member by user name and gives the event name and date,
                            // both loaded once before the loop.
                            string emailFrom = System.Configuration.ConfigurationManager.AppSettings["FeedbackMail"];
                            string emailTo = membershipAttendUser.Email;

                            string emailSubject = "Event Notify";
                            string emailBody = string.Format("Hello {0}!<br /><br />Event Name : {1}<br /><br />Event Date : {2}",
                                membershipAttendUser.UserName, eventDetail.Name, eventDetail.EventDate);
                            MailHelper.SendMail(emailFrom, emailTo, "", "events@notify.example", emailSubject, emailBody, System.Net.Mail.MailPriority.Normal);
                        }
                        catch
                        {

                        }
                        #endregion
                    }
                }
                dc.EventAttendants.InsertAllOnSubmit(attenders);

                //===> Update Event Table Attendent <====
                dc.SubmitChanges();
                // Same redirect rule as the other forms, here to the event Index.
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("Index");
                }
                else
                {
                    return Redirect(Request.RawUrl);
                }
            }

            catch
            {


                // Rebuilds the same multi-select as the GET action so the form can be drawn again.
                // It shows the rows stored now, not what was posted.
                var eventAttendants = dc.EventAttendants.Where(x => x.EventId == id).ToList();
                var list = new ArrayList();


                foreach (var item in eventAttendants)
                {
                    var user = dc.Users.Single(x => x.UserId == item.AttendentUserId);
                    list.Add(user.UserId);
                }
                ViewData["AttenderUsers"] = new MultiSelectList(dc.Users.ToList(), "UserId", "LogInID", list);
                return View();
            }
        }
        //
        // POST: /Event/Delete/5
        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators")]
        public ActionResult Delete(int id)
        {
            // Success and failure both redirect to the event Index, so a failed delete shows no
            // message.
            try
            {
                //=== Delete==
                var entity = dc.Events.First(x => x.EventId == id);
                dc.Events.DeleteOnSubmit(entity);
                dc.SubmitChanges();
                return RedirectToAction("Index", "Event");

            }
            catch
            {

                return RedirectToAction("Index", "Event");
            }
        }

        /// <summary>
        /// Case-insensitive check against the four extensions that the upload code can save back:
        /// .JPG passes, while .jpeg, .tiff, or a null or empty extension returns false.
        /// </summary>
        private static bool IsGalleryImageExtension(string extension)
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
