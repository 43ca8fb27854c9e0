/*
 * Holds one app of a product together with the licence state worked out for it: activation status,
 * licence type, validity and maintenance dates, and the key in use.
 */
using System;

namespace Valreno.T4RDock.Models
{
    public class AppModel
    {
        public string Name { get; set; }
        public string AppShortName { get; set; }
        /// <summary>
        /// This is the short name in lower case, or null while AppShortName is null.
        /// </summary>
        public string AppShortNameInternal => AppShortName?.ToLower();
        public string Guid { get; set; }
        public string RevitVersion { get; set; }
        public AppCommercialType AppCommerceType { get; set; }
        public AppActivationStatus ActivationStatus { get; set; }
        public LicenseType LicenseType { get; set; }
        public DateTime ValidUntil { get; set; }
        public DateTime MaintenanceValidUntil { get; set; }
        public string ActiveLicenseKey { get; set; }

        /// <summary>
        /// Only the FreeTool commerce type counts here, so an app of type Free gives false.
        /// </summary>
        public bool IsFree()
        {
            return AppCommerceType == AppCommercialType.FreeTool;
        }
    }
}
