/*
 * Manages rows that tie a vendor, a community and an ad together, looked up by those three ids.
 * All actions require the Administrators role. Most actions read the current community from
 * Session["CommunityId"]; when it is missing, they send the user to SelectCommunity with the
 * current URL as returnUrl. Setup instead takes a comma-separated list of communities from the
 * form. Writes are queued with InsertOnSubmit or DeleteOnSubmit and sent by SubmitChanges. The
 * form views get a VendorCommunityAdsNewViewData holding the row, vendors sorted by name and ads
 * sorted by type.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Data.Linq;
using MVCWeb.Models;
using MVCWeb.Models.ViewData;

namespace MVCWeb.Controllers
{
    public class VendorCommunityAdsController : BaseController
    {
        // GET: /VendorCommunityAds
        [Authorize(Roles = "Administrators")]
        public ActionResult Index()
        {
            if (Session["CommunityId"] == null)
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });

            // Convert.ToInt32 takes the session value whether it holds a number or a numeric
            // string, and only rows of that community are listed.
            int communityId = Convert.ToInt32(Session["CommunityId"]);
        
            return View(dc.VendorCommunityAds.Where(c => c.CommunityId == communityId).ToList());
        }

        // GET: /VendorCommunityAds/Setup

        [Authorize(Roles = "Administrators")]
        public ActionResult Setup()
        {
            VendorCommunityAdsNewViewData data = new VendorCommunityAdsNewViewData();
        
            data.VendorCommunityAds = new VendorCommunityAds();
            // These two sorted lists feed the form's choices, and the same three-part loading is
            // repeated in each form action and error path.
            data.VendorList = dc.Vendors.OrderBy(v => v.VendorName).ToList();
            data.AdsList = dc.Ads.OrderBy(a => a.Type).ToList();

            return View(data);
        }

        // POST: /VendorCommunityAds/Setup
        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Setup(VendorCommunityAds vendorCommunityAdsToCreate, FormCollection collection)
        {
            try
            {
                // A value of "3,7" gives two rows, with CommunityId 3 and 7, that share the posted
                // vendor, ad, active flag and dates. A missing field makes Split throw, and an
                // empty entry such as in "3,,7" makes Convert.ToInt32 throw; both are reported by
                // the catch below.
                var communitySplit = collection["CommunityList"].Split(',');
                
                foreach (var communityId in communitySplit)
                {
                    VendorCommunityAds community = new VendorCommunityAds();
                    community.CommunityId = Convert.ToInt32(communityId);
                    community.VendorId = vendorCommunityAdsToCreate.VendorId;
                    community.AdsId = vendorCommunityAdsToCreate.AdsId;
                    community.Active = vendorCommunityAdsToCreate.Active;
                    community.Started = vendorCommunityAdsToCreate.Started;
                    community.Ended = vendorCommunityAdsToCreate.Ended;

                    dc.VendorCommunityAds.InsertOnSubmit(community);
                }

                // One SubmitChanges sends every queued insert, and LINQ to SQL runs them in a
                // single transaction, so one existing setup makes the whole list fail.
                dc.SubmitChanges();

                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                // Only a failed submit means a setup exists already; any other error, such as a
                // missing or non-numeric community list, is reported as it is.
                ModelState.AddModelError("", ex is System.Data.Common.DbException || ex is DuplicateKeyException ? "There are any setups is failed because it's exists" : ex.Message);

                // The form is rebuilt around a blank row, so the posted choices are not put back
                // into the model.
                VendorCommunityAdsNewViewData data = new VendorCommunityAdsNewViewData();
        
                data.VendorCommunityAds = new VendorCommunityAds();
                data.VendorList = dc.Vendors.OrderBy(v => v.VendorName).ToList();
                data.AdsList = dc.Ads.OrderBy(a => a.Type).ToList();

                return View(data);
            }
        }

        // GET: /VendorCommunityAds/Create
        [Authorize(Roles = "Administrators")]
        public ActionResult Create()
        {
            if (Session["CommunityId"] == null)
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });

            VendorCommunityAdsNewViewData data = new VendorCommunityAdsNewViewData();
        
            data.VendorCommunityAds = new VendorCommunityAds();
            data.VendorList = dc.Vendors.OrderBy(v => v.VendorName).ToList();
            data.AdsList = dc.Ads.OrderBy(a => a.Type).ToList();

            return View(data);
        }

        // POST: /VendorCommunityAds/Create
        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators")]
        public ActionResult Create(VendorCommunityAds vendorCommunityAdsToCreate, FormCollection collection)
        {
            try
            {
                // This action does not run without a selected community, unlike the Setup POST.
                if (Session["CommunityId"] == null)
                    return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });

                int sessionCommunityId = Convert.ToInt32(Session["CommunityId"]);

                try
                {
                    // Single throws both when no row matches and when several match; either
                    // exception lands in the empty catch below and the insert goes ahead, so this
                    // branch only runs when exactly one matching row exists. The check uses the
                    // session community, which the insert below stores.
                    VendorCommunityAds vendorCommunityAdsCheck = dc.VendorCommunityAds.Single(x => x.VendorId == vendorCommunityAdsToCreate.VendorId && x.CommunityId == sessionCommunityId && x.AdsId == vendorCommunityAdsToCreate.AdsId);
                    if (vendorCommunityAdsCheck != null)
                    {
                        ModelState.AddModelError("", "This setup is failed because it's exists");

                        VendorCommunityAdsNewViewData data = new VendorCommunityAdsNewViewData();
        
                        data.VendorCommunityAds = new VendorCommunityAds();
                        data.VendorList = dc.Vendors.OrderBy(v => v.VendorName).ToList();
                        data.AdsList = dc.Ads.OrderBy(a => a.Type).ToList();

                        return View(data);
                    }
                }
                catch { }

                // The posted community is replaced by the session one, so the new row belongs to
                // the community being managed.
                vendorCommunityAdsToCreate.CommunityId = sessionCommunityId;
                dc.VendorCommunityAds.InsertOnSubmit(vendorCommunityAdsToCreate);
                dc.SubmitChanges();

                // Without IsRedirectToView the form is shown again, empty, after the row is saved.
                if ("true".Equals(collection["IsRedirectToView"])) 
                    return RedirectToAction("Index");
                else
                    return Redirect(Request.RawUrl);
            }
            catch (Exception ex)
            {
                // Reached when the session value cannot be converted or SubmitChanges fails, for
                // example on a duplicate that the check above did not catch; the raw message is
                // shown.
                ModelState.AddModelError("", ex.Message);

                VendorCommunityAdsNewViewData data = new VendorCommunityAdsNewViewData();
        
                data.VendorCommunityAds = new VendorCommunityAds();
                data.VendorList = dc.Vendors.OrderBy(v => v.VendorName).ToList();
                data.AdsList = dc.Ads.OrderBy(a => a.Type).ToList();

                return View(data);
            }
        }

        // GET: /VendorCommunityAds/Edit/5
        [Authorize(Roles = "Administrators")]
        public ActionResult Edit(int vendorId, int communityId, int adsId)
        {
            if (Session["CommunityId"] == null)
                return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });

            VendorCommunityAdsNewViewData data = new VendorCommunityAdsNewViewData();

            // The route values pick the row, and Single throws if none matches; this GET action
            // does not catch that.
            data.VendorCommunityAds = dc.VendorCommunityAds.Single(x => x.VendorId == vendorId && x.CommunityId == communityId && x.AdsId == adsId);
            data.VendorList = dc.Vendors.OrderBy(v => v.VendorName).ToList();
            data.AdsList = dc.Ads.OrderBy(a => a.Type).ToList();

            return View(data);
        }

        // POST: /VendorCommunityAds/Edit/5
        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize(Roles = "Administrators")]
        public ActionResult Edit(int vendorId, int communityId, int adsId, VendorCommunityAds itemToEdit, FormCollection collection)
        {
            try
            {
                if (Session["CommunityId"] == null)
                    return RedirectToAction("Index", "SelectCommunity", new { returnUrl = Request.RawUrl });

                // The routed communityId is overwritten with the session value, so the lookup here
                // and the reload in the catch below both use the managed community.
                communityId = Convert.ToInt32(Session["CommunityId"]);

                // vId and aId pick the row to replace, while UpdateModel below reads the posted
                // fields. For example, with vId 2, aId 4 and a posted AdsId of 9, the row with
                // vendor 2 and ad 4 is deleted and a row with AdsId 9 is inserted.
                int vId = Convert.ToInt32(collection["vId"]);
                int aId = Convert.ToInt32(collection["aId"]);
                
                // If no row matches, Single throws before the connection is opened, and the outer
                // catch shows the view without a model.
                itemToEdit = dc.VendorCommunityAds.Single(x => x.VendorId == vId && x.CommunityId == communityId && x.AdsId == aId);

                // The old row is deleted before the replacement is inserted, because the key
                // columns themselves may change. Both run in one transaction, so if the insert
                // below fails, the old row is kept.
                dc.Connection.Open();
                dc.Transaction = dc.Connection.BeginTransaction();

                try
                {
                    dc.VendorCommunityAds.DeleteOnSubmit(itemToEdit);
                    // This first submit runs inside the open transaction, so the delete only
                    // becomes final at Commit.
                    dc.SubmitChanges();

                    VendorCommunityAds newItem = new VendorCommunityAds();

                    // UpdateModel copies the posted fields into the new row and throws if binding
                    // fails, which also leads to the rollback.
                    UpdateModel(newItem);
                    dc.VendorCommunityAds.InsertOnSubmit(newItem);
                    dc.SubmitChanges();
                    dc.Transaction.Commit();
                }
                catch
                {
                    // A failure in the delete, the binding or the insert lands here and is
                    // reported as an existing setup, whatever its cause. Clearing Transaction
                    // keeps later submits from using the rolled-back one.
                    dc.Transaction.Rollback();
                    dc.Transaction = null;
                    ModelState.AddModelError("", "This setup is failed because it's exists");

                    VendorCommunityAdsNewViewData data = new VendorCommunityAdsNewViewData();

                    // The failed edit is shown again by reloading the kept row from the route keys.
                    data.VendorCommunityAds = dc.VendorCommunityAds.Single(x => x.VendorId == vendorId && x.CommunityId == communityId && x.AdsId == adsId);
                    data.VendorList = dc.Vendors.OrderBy(v => v.VendorName).ToList();
                    data.AdsList = dc.Ads.OrderBy(a => a.Type).ToList();

                    return View(data);
                }
                finally
                {
                    // This runs after the catch has reloaded the row, so that query still has an
                    // open connection; on success it runs after Commit.
                    dc.Connection.Close();
                }

                // As in Create, a missing IsRedirectToView shows the form again after the
                // replacement row has been committed.
                if ("true".Equals(collection["IsRedirectToView"]))
                    return RedirectToAction("Index");
                else
                    return Redirect(Request.RawUrl);
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                // No model is passed here, unlike the other error paths.
                return View();
            }
        }

        // POST: /VendorCommunityAds/Delete/5
        [Authorize(Roles = "Administrators")]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Delete(int vendorId, int communityId, int adsId)
        {
            try
            {
                // A missing row makes Single throw, and the view is shown with the message and no
                // model.
                VendorCommunityAds setup = dc.VendorCommunityAds.Single(x => x.VendorId == vendorId && x.CommunityId == communityId && x.AdsId == adsId);

                dc.VendorCommunityAds.DeleteOnSubmit(setup);
                dc.SubmitChanges();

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
