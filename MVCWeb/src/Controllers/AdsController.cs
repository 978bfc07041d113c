/*
 * Serves the pages for listing, creating, editing and deleting Ads records, read and written
 * through dc; every action except Details requires the Administrators role. Each POST action saves
 * first, then picks its redirect from the IsRedirectToView form field. Any exception is added to
 * ModelState as a model-level error, and the view is shown again instead of redirecting.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using MVCWeb.Models;
using MVCWeb.Models.ViewData;
using MVCWeb.Helpers;
using System.Drawing.Imaging;
using System.Net.Mail;
using System.Security.Cryptography;

namespace MVCWeb.Controllers
{
    public class AdsController : BaseController
    {
        //
        // GET: /Ads/

        [Authorize(Roles = "Administrators")]
        public ActionResult Index()
        {
            // Lists every ad in ascending AdsId order.
            return View(dc.Ads.OrderBy(a => a.AdsId).ToList());
        }

        //
        // GET: /Ads/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }

        //
        // GET: /Ads/Create
        [Authorize(Roles = "Administrators")]
        public ActionResult Create()
        {
            Ads newAds = new Ads();
            // A new Ads object gives the Create view default values to bind its fields to.
            return View(newAds);
        } 

        //
        // POST: /Ads/Create
        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Create(Ads adsToCreate, FormCollection collection)
        {
            try
            {
                // adsToCreate is filled by model binding from the posted form. InsertOnSubmit only
                // queues the insert, and nothing reaches the store until SubmitChanges.
                dc.Ads.InsertOnSubmit(adsToCreate);
                dc.SubmitChanges();

                // Without IsRedirectToView the saved ad's form is shown again, empty.
                if ("true".Equals(collection["IsRedirectToView"]))
                {
                    return RedirectToAction("Index");
                }

                // Redirecting to RawUrl makes the browser issue a GET for the same address, so
                // refreshing the page does not post the form again.
                return Redirect(Request.RawUrl);
            }
            catch (Exception ex)
            {
                // The empty key makes this a model-level error for a validation summary, not an
                // error on a field. The posted object is returned so the user can correct it.
                ModelState.AddModelError("", ex.Message);
                return View(adsToCreate);
            }
        }
        
        //
        // GET: /Ads/Edit/5
        [Authorize(Roles = "Administrators")]
        public ActionResult Edit(int id)
        {
            Ads ads = dc.Ads.Single(a => a.AdsId == id);
            return View(ads);
        }

        //
        // POST: /Ads/Edit/5
        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Edit(int id, Ads adsToEdit, FormCollection collection)
        {
            try
            {
                // The bound parameter is replaced by the stored record, so UpdateModel copies
                // posted values onto the tracked entity and SubmitChanges writes those changes.
                // Single throws for an unknown id, which lands in the catch.
                adsToEdit = dc.Ads.Single(a => a.AdsId == id);
                UpdateModel(adsToEdit);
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
                // If Single threw, adsToEdit is still the bound object with the posted values; if
                // a later step threw, it is the stored record.
                return View(adsToEdit);
            }
        }

        //
        // POST: /Ads/Delete/5
        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Delete(int id)
        {
            Ads adsToDelete;

            try
            {
                // Single throws for an unknown id, which is caught and returns the Delete view
                // with the error.
                adsToDelete = dc.Ads.Single(a => a.AdsId == id);
                dc.Ads.DeleteOnSubmit(adsToDelete);
                dc.SubmitChanges();

                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                // No model is passed, so the view receives only the error in ModelState.
                return View();
            }
        }
    }
}
