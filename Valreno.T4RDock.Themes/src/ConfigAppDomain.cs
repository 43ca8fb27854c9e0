/*
 * Keeps a few settings as string data slots on the current AppDomain, so any code running in the
 * same domain can read them by key. The setters replace blank input with a fixed default before
 * storing. The getters turn whatever object is stored into a string, or return the caller's
 * default when nothing is stored. Failures from the AppDomain calls are swallowed, so a set may
 * silently not happen and a get then returns the default. The parameterless vendor setter copies
 * the vendor key of ThemeManager's selected theme into its slot.
 */
using System;

namespace Valreno.T4RDock.Themes
{
    public class ConfigAppDomain
    {
        public static string SmartDockVendorPanelNameDomainKey = "SmartDockVendorPanelName";
        public static string DesiredLanguageDomainKey = "SmartDockDesiredLanguage";
        public static string SmartDockVendorDomainKey = "SmartDockVendorDomainValue";

        public static void SetValue(string code, string value)
        {
            try
            {
                AppDomain.CurrentDomain.SetData(code, value);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Any object stored under the key by other code is converted with ToString. A missing slot
        /// and a thrown exception both yield defaultValue.
        /// </summary>
        public static string GetValue(string code, string defaultValue)
        {
            try
            {
                object data = AppDomain.CurrentDomain.GetData(code);
                if (data != null)
                    return data.ToString();

                return defaultValue;
            }
            catch
            {
            }
            return defaultValue;
        }

        public static void SetDesiredLanguage(string twoLetterIsoLanguage)
        {
            // Blank, whitespace-only or null input becomes "en", so the slot never holds an empty
            // language.
            if (string.IsNullOrWhiteSpace(twoLetterIsoLanguage))
                twoLetterIsoLanguage = "en";

            SetValue(DesiredLanguageDomainKey, twoLetterIsoLanguage);
        }

        public static void SetSmartDockVendorPanelName(string panelName)
        {
            if (string.IsNullOrWhiteSpace(panelName))
                panelName = "Partner Dock";

            SetValue(SmartDockVendorPanelNameDomainKey, panelName);
        }

        public static string GetDesiredLanguage(string defaultValue)
        {
            return GetValue(DesiredLanguageDomainKey, defaultValue);
        }

        public static void SetDockVendorDomainValue(string owner)
        {
            if (string.IsNullOrWhiteSpace(owner))
                owner = "AGA";

            SetValue(SmartDockVendorDomainKey, owner);
        }

        public static void SetDockVendorDomainValue()
        {
            try
            {
                SetDockVendorDomainValue(ThemeManager.GetVendorValue());
            }
            catch
            {
            }
        }
    }
}
