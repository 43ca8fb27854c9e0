/*
 * Builds the vendor-specific web service addresses by joining one fixed base address, the vendor
 * key from ThemeManager.GetVendorValue and a path suffix. Each call reads the key again, so the
 * result follows whichever theme is selected at that moment.
 */
using Valreno.MsiAppInstaller;

namespace Valreno.T4RDock.Themes
{
    public class AppStoreSourceConstants
    {
        private static string AppStoreSourceUrl = "https://api.dock.vendor.example/public/vendors/";
        /// <summary>
        /// Public and writable. ThemeManager.GetSupportRequestUrl falls back to it when the
        /// selected theme defines no non-blank SupportRequest value.
        /// </summary>
        public static string SupportRequestUrl = "http://vendor.example/v1/products/dock/support";

        public static string GetAppStoreSourceUrl()
        {
            string key = ThemeManager.GetVendorValue();
            string currentRevitVersion = AppInstallConstants.CurrentRevitVersion;
            // For example, vendor key AGA and version 2024 give the base followed by
            // "AGA/products?year=2024".
            return AppStoreSourceUrl + key + "/products?year=" + currentRevitVersion;
        }

        public static string GetIntroUrl()
        {
            string key = ThemeManager.GetVendorValue();
            return AppStoreSourceUrl + key + "/intro";
        }

        public static string GetProductGuidMapUrl()
        {
            return "https://api.dock.vendor.example/public/common/guidmap";
        }

        public static string GetMaintenanceDatesUrl()
        {
            string key = ThemeManager.GetVendorValue();
            return AppStoreSourceUrl + key + "/subscriptions?";
        }

        public static string GetNewsfeedUrl()
        {
            string key = ThemeManager.GetVendorValue();
            return AppStoreSourceUrl + key + "/feed";
        }
    }
}
