/*
 * Holds one licence: its key, granted features and tags, validity and maintenance dates, trial,
 * subscription and network flags, a type name and a lifecycle status.
 */
using System;
using System.Collections.Generic;

namespace Valreno.T4RDock.Models
{
    public class LicenseItemModel
    {
        public string ActivationKey { get; set; }
        /// <summary>
        /// Features and Tags start as empty collections rather than null.
        /// </summary>
        public List<string> Features { get; set; } = new List<string>();
        public Dictionary<string, string> Tags { get; set; } = new Dictionary<string, string>();
        public DateTime ValidUntil { get; set; }
        public DateTime MaintenanceValidUntil { get; set; }
        public bool IsTrial { get; set; }
        public bool IsSubscription { get; set; }
        public bool IsNetworkLicence { get; set; }
        public string LicenseType { get; set; }
        public AppActivationStatus LicenseLifeCycle { get; set; }
    }
}
