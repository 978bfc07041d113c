/*
 * Serves the Administrators-only pages that list, show, create, edit and delete vendors through
 * dc, and manages each vendor's logo file under Uploads/Images/Vendors in the application folder.
 * On create and edit, each non-empty uploaded file is saved under a name not yet used in that
 * folder. The saved file is then replaced on disk by a copy resized through
 * ImageHelper.ResizeImage, and its app-relative URL goes into LogoUrl. Delete removes the record
 * before its logo file. An exception from any step is added to ModelState and the view is shown
 * again.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using MVCWeb.Models;
using MVCWeb.Models.ViewData;
using MVCWeb.Helpers;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net.Mail;
using System.Security.Cryptography;

namespace MVCWeb.Controllers
{
    public class VendorController : BaseController
    {
        //
        // GET: /Vendor/
        [Authorize(Roles = "Administrators")]
        public ActionResult Index()
        {
            // Sorted by VendorName, so the list is alphabetical.
            return View(dc.Vendors.OrderBy(v => v.VendorName).ToList());
        }

        //
        // GET: /Vendor/Details/5
        [Authorize(Roles = "Administrators")]
        public ActionResult Details(int id)
        {
            // Single throws when no vendor has this id, and nothing in this action catches it.
            return View(dc.Vendors.Single(v => v.VendorId == id));
        }

        //
        // GET: /Vendor/Create
        [Authorize(Roles = "Administrators")]
        public ActionResult Create()
        {
            Vendor vendor = new Vendor();
            return View(vendor);
        }

        //
        // POST: /Vendor/Create
        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Create(Vendor vendorToCreate, FormCollection collection)
        {
            try
            {
                // handle image upload
                foreach (string fileName in Request.Files)
                {
                    // Request.Files is enumerated by form field name, so fileName is the input's
                    // key; the client's file name comes from file.FileName.
                    HttpPostedFileBase file = Request.Files[fileName];
                    // A file input left empty still posts a part with zero length. That part is
                    // skipped, leaving LogoUrl as bound.
                    if (file.ContentLength == 0) { continue; }

                    string fLocation = "Uploads/Images/Vendors/";
                    string absFolder = AppDomain.CurrentDomain.BaseDirectory + fLocation;
                    // The folder is created on the first upload so that SaveAs does not fail on a
                    // missing directory.
                    if (!Directory.Exists(absFolder))
                    {
                        Directory.CreateDirectory(absFolder);
                    }
                    // GetFileName keeps only the name part of the posted file name, dropping any
                    // directory part.
                    string fName = Path.GetFileName(file.FileName);
                    string fullPath = Path.Combine(absFolder, fName);
                    string fileExtension = Path.GetExtension(file.FileName).ToLower();
                    Int32 counter = 0;
                    // Appends a counter before the extension until the name is free. With logo.png
                    // and logo1.png present, the loop tries logo1.png, then logo2.png, and saves
                    // as logo2.png. Names with a counter get the lower-cased extension.
                    while (System.IO.File.Exists(Path.Combine(absFolder, fName)))
                    {
                        counter++;
                        fName = Path.GetFileNameWithoutExtension(file.FileName) + counter.ToString() + fileExtension;
                    }
                    // Bounds passed to ResizeImage. Edit passes 200 by 200 instead.
                    Int32 maxWidth = 160;
                    Int32 maxHeight = 160;
                    fullPath = Path.Combine(absFolder, fName);
                    // The upload is written to disk first because the Bitmap below is loaded from
                    // that path.
                    file.SaveAs(fullPath);

                    // Create thumbnail
                    try
                    {
                        System.Drawing.Image img = new System.Drawing.Bitmap(fullPath);
                        ImageFormat format = img.RawFormat;

                        System.Drawing.Image thumb = Helpers.ImageHelper.ResizeImage(img, maxWidth, maxHeight, Helpers.ImageResizeOption.MaintainAspectWidth);
                        // The source Bitmap is disposed before the delete, because GDI+ keeps a
                        // file opened by new Bitmap(path) locked until the image is disposed.
                        img.Dispose();

                        // The original upload is replaced by the thumbnail under the same path and
                        // name.
                        if (System.IO.File.Exists(fullPath)) { System.IO.File.Delete(fullPath); }
                        // Any other extension, or none, keeps the format the logo was read in.
                        string ext = Path.GetExtension(file.FileName);
                        switch (ext.ToLower())
                        {
                            case ".jpg": thumb.Save(fullPath, ImageFormat.Jpeg); break;
                            case ".png": thumb.Save(fullPath, ImageFormat.Png); break;
                            case ".gif": thumb.Save(fullPath, ImageFormat.Gif); break;
                            case ".bmp": thumb.Save(fullPath, ImageFormat.Bmp); break;
                            default: thumb.Save(fullPath, format); break;
                        }
                        thumb.Dispose();

                    }
                    catch (Exception ex)
                    {
                        // The original exception is kept as InnerException, and the prefixed
                        // message reaches ModelState through the outer catch.
                        throw new Exception("Error in create thumbnail: " + ex.Message, ex);
                    }

                    // assign value to logo Url property
                    vendorToCreate.LogoUrl = Url.Content("~/" + fLocation.Replace('\\', '/') + fName);
                
                }

                // When several files are posted, LogoUrl holds the URL of the last non-empty one.
                dc.Vendors.InsertOnSubmit(vendorToCreate);
                dc.SubmitChanges();

                // Without IsRedirectToView the saved vendor's form is shown again, empty.
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("Index");
                }

                return Redirect(Request.RawUrl);
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                // vendorToCreate goes back to the view with the bound values and any LogoUrl set
                // before the failure.
                return View(vendorToCreate);
            }
        }

        //
        // GET: /Vendor/Edit/5
        [Authorize(Roles = "Administrators")]
        public ActionResult Edit(int id)
        {
            return View(dc.Vendors.Single(v => v.VendorId == id));
        }

        //
        // POST: /Vendor/Edit/5
        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Edit(int id, Vendor vendorToEdit, FormCollection collection)
        {
            try
            {
                // The stored vendor replaces the bound parameter, so UpdateModel and SubmitChanges
                // act on the tracked record.
                vendorToEdit = dc.Vendors.Single(v => v.VendorId == id);

                string logoUrl = vendorToEdit.LogoUrl; // old thumbnail url
                // handle image upload
                foreach (string fileName in Request.Files)
                {
                    HttpPostedFileBase file = Request.Files[fileName];
                    if (file.ContentLength == 0) { continue; }

                    string fLocation = "Uploads/Images/Vendors/";
                    string absFolder = AppDomain.CurrentDomain.BaseDirectory + fLocation;
                    if (!Directory.Exists(absFolder))
                    {
                        Directory.CreateDirectory(absFolder);
                    }
                    string fName = Path.GetFileName(file.FileName);
                    string fullPath = Path.Combine(absFolder, fName);
                    string fileExtension = Path.GetExtension(file.FileName).ToLower();
                    Int32 counter = 0;
                    while (System.IO.File.Exists(Path.Combine(absFolder, fName)))
                    {
                        counter++;
                        fName = Path.GetFileNameWithoutExtension(file.FileName) + counter.ToString() + fileExtension;
                    }

                    fullPath = Path.Combine(absFolder, fName);
                    file.SaveAs(fullPath);


                    // generate and save thumbnail

                    Int32 maxWidth = 200;
                    Int32 maxHeight = 200;

                    fullPath = Path.Combine(absFolder, fName);
                    file.SaveAs(fullPath);

                    // Create thumbnail
                    try
                    {
                        System.Drawing.Image img = new System.Drawing.Bitmap(fullPath);
                        ImageFormat format = img.RawFormat;

                        System.Drawing.Image thumb = Helpers.ImageHelper.ResizeImage(img, maxWidth, maxHeight, Helpers.ImageResizeOption.MaintainAspectWidth);
                        img.Dispose();

                        if (System.IO.File.Exists(fullPath)) { System.IO.File.Delete(fullPath); }
                        string ext = Path.GetExtension(file.FileName);
                        switch (ext.ToLower())
                        {
                            case ".jpg": thumb.Save(fullPath, ImageFormat.Jpeg); break;
                            case ".png": thumb.Save(fullPath, ImageFormat.Png); break;
                            case ".gif": thumb.Save(fullPath, ImageFormat.Gif); break;
                            case ".bmp": thumb.Save(fullPath, ImageFormat.Bmp); break;
                            default: thumb.Save(fullPath, format); break;
                        }
                        thumb.Dispose();

                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error in create thumbnail: " + ex.Message, ex);
                    }

                    // delete the old one
                    FileInfo deleteMe = new FileInfo(Server.MapPath(vendorToEdit.LogoUrl));
                    // vendorToEdit.LogoUrl still holds the stored URL here, because the new URL is
                    // only kept in the local logoUrl. The previous logo is mapped to a disk path
                    // and deleted after the new thumbnail has been written.
                    if (deleteMe.Exists) { deleteMe.Delete(); }

                    // assign value to logo Url property
                    logoUrl = Url.Content("~/" + fLocation.Replace('\\', '/') + fName);

                }//foreach
              
                // UpdateModel copies the posted values onto the tracked record. It throws when
                // binding fails, which lands in the catch.
                UpdateModel(vendorToEdit);
                // Set after UpdateModel, so a LogoUrl posted with the form cannot replace the
                // stored URL or the newly uploaded one.
                vendorToEdit.LogoUrl = logoUrl;
                dc.SubmitChanges();

                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("Index");
                }

                return Redirect(Request.RawUrl);
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                // vendorToEdit is the stored record if Single succeeded, otherwise the bound
                // parameter.
                return View(vendorToEdit);
            }
        }

        //
        // POST: /Vendor/Delete/5
        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Delete(int id)
        {
            Vendor vendorToDelete;

            try
            {
                // Single throws when the id is missing, which leads to the Delete view; the logo
                // file is removed with the vendor.
                vendorToDelete = dc.Vendors.Single(v => v.VendorId == id);
                dc.Vendors.DeleteOnSubmit(vendorToDelete);
                dc.SubmitChanges();

                // The file is removed only after SubmitChanges succeeds, so a failed delete leaves
                // the logo on disk. Server.MapPath turns the app-relative LogoUrl into a disk
                // path.
                FileInfo logo = new FileInfo(Server.MapPath(vendorToDelete.LogoUrl));
                if (logo.Exists) { logo.Delete(); }

                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                return View();
            }
        }
    }
}
