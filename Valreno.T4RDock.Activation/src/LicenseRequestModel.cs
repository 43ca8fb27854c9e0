/*
 * Holds the data of a license request: client information, activation key, license kind flags,
 * vendor and the requested features. The activation key and product GUID start as empty strings,
 * the feature list starts empty and the Revit version comes from AppInstallConstants. ValidUntil,
 * the flags and the remaining strings keep the language defaults.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Services.Logger;
using Valreno.MsiAppInstaller;

namespace Valreno.T4RDock.Activation
{
    public class LicenseRequestModel
    {
        /// <summary>
        /// _token is a public field and vendor is reached through Vendor; both start with fixed
        /// values that callers can overwrite.
        /// </summary>
        public string _token = "YOUR_API_TOKEN";
        private string vendor = "YOUR_VENDOR_ID";

        private ClientInfoModel _clientData;
        /// <summary>
        /// Read from AppInstallConstants when each instance is constructed.
        /// </summary>
        private string revitVersion = AppInstallConstants.CurrentRevitVersion;
        public string RevitVersion
        {
            get => revitVersion;
            set => revitVersion = value;
        }
        /// <summary>
        /// Starts as an empty list, so callers can add features without creating one; the setter
        /// can still replace it.
        /// </summary>
        private List<string> requestedFeatures = new List<string>();
        public List<string> RequestedFeatures
        {
            get => requestedFeatures;
            set => requestedFeatures = value;
        }

        private string _requestedFeaturesProductGuid = string.Empty ;
        public string RequestedFeaturesProductGuid
        {
            get { return _requestedFeaturesProductGuid; }
            set { _requestedFeaturesProductGuid = value; }
        }
        private string _activationKey = string.Empty;

        public string ActivationKey
        {
            get { return _activationKey; }
            set { _activationKey = value; }
        }
        public DateTime ValidUntil { get; set; }

        public bool IsTrial { get; set; }
        public bool IsSubscription { get; set; }

        public bool IsNetworkLicence { get; set; }

        public string LicenseType { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// Stays null unless set; LicenseMapper fills it from the client info repository.
        /// </summary>
        public ClientInfoModel ClientData
        {
            get { return _clientData; }
            set { _clientData = value; }
        }

        public string TrialType { get; set; }
        public string FreeToolName { get; set; }

        public string Vendor
        {
            get { return vendor; }
            set { vendor = value; }
        }
    }
}
