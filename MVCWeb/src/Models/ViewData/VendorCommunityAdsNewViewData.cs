using System.Collections.Generic;

namespace MVCWeb.Models.ViewData
{
    /// <summary>
    /// View data for linking a vendor and an ad to communities, with the vendors and ads to choose from.
    /// </summary>
    public class VendorCommunityAdsNewViewData : ViewDataBase
    {
        private VendorCommunityAds _vendorCommunityAds;
        private IList<Vendor> _vendorList;
        private IList<Ads> _adsList;

        #region Accessors

        public VendorCommunityAds VendorCommunityAds
        {
            set { _vendorCommunityAds = value; }
            get { return _vendorCommunityAds; }
        }
        public IList<Vendor> VendorList
        {
            set { _vendorList = value; }
            get { return _vendorList; }
        }
        public IList<Ads> AdsList
        {
            set { _adsList = value; }
            get { return _adsList; }
        }

        #endregion
    }
}
