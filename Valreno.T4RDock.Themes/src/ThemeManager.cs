/*
 * Holds the fixed set of vendor themes and gives both theme switching and per-key lookups from the
 * selected theme's resource dictionary. Each theme is loaded once with Application.LoadComponent
 * and cached by its Name. ApplyTheme merges a theme's dictionary into the application's or a
 * control's resources, replacing the one merged earlier for that owner. Lookups such as
 * GetVendorValue read from SelectedTheme, which ApplyTheme never changes, so the applied and the
 * queried theme can differ. Most lookups catch every exception and return a default value, so a
 * missing key or a failed load shows up as an empty or fallback string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Valreno.MsiAppInstaller;

namespace Valreno.T4RDock.Themes
{
    public static class ThemeManager
    {
        #region Theme Definitions
        public static Theme ITX = new Theme("ITX theme", new Uri("/Valreno.T4RDock.Themes;component/ITX/VendorInfo.xaml", UriKind.Relative));
        public static Theme AGA = new Theme("AGA theme", new Uri("/Valreno.T4RDock.Themes;component/AGA/VendorInfo.xaml", UriKind.Relative));
        public static Theme AgaTst = new Theme("AgaTst theme", new Uri("/Valreno.T4RDock.Themes;component/AgaTst/VendorInfo.xaml", UriKind.Relative));
        public static Theme IXSATO = new Theme("IXSATO theme", new Uri("/Valreno.T4RDock.Themes;component/IXSATO/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoAu = new Theme("IxsatoAu theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoAu/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoBeLx = new Theme("IxsatoBeLx theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoBeLx/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoCz = new Theme("IxsatoCz theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoCz/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoEs = new Theme("IxsatoEs theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoEs/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoFi = new Theme("IxsatoFi theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoFi/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoHu = new Theme("IxsatoHU theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoHu/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoNL = new Theme("IxsatoNL theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoNL/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoPL = new Theme("IxsatoPL theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoPL/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoPr = new Theme("IxsatoPr theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoPr/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoTr = new Theme("IxsatoTr theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoTr/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoUk = new Theme("IxsatoUk theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoUk/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoUS = new Theme("IxsatoUS theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoUS/VendorInfo.xaml", UriKind.Relative));
        public static Theme IxsatoExternal = new Theme("IxsatoExternal theme", new Uri("/Valreno.T4RDock.Themes;component/IxsatoExternal/VendorInfo.xaml", UriKind.Relative));
        public static Theme CONTELOS = new Theme("CONTELOS theme", new Uri("/Valreno.T4RDock.Themes;component/CONTELOS/VendorInfo.xaml", UriKind.Relative));
        public static Theme PSS = new Theme("PSS theme", new Uri("/Valreno.T4RDock.Themes;component/PSS/VendorInfo.xaml", UriKind.Relative));
        public static Theme MFTECNICA = new Theme("MFTECNICA theme", new Uri("/Valreno.T4RDock.Themes;component/MFTECNICA/VendorInfo.xaml", UriKind.Relative));
        public static Theme Reseller = new Theme("Reseller theme", new Uri("/Valreno.T4RDock.Themes;component/Reseller/VendorInfo.xaml", UriKind.Relative));        
        /// <summary>
        /// Uses the same XAML file as AGA under a different Name, so the Name-keyed cache loads and
        /// keeps a second, separate dictionary instance for it.
        /// </summary>
        public static Theme AGAProgramFiles = new Theme("AGAProgramFiles theme", new Uri("/Valreno.T4RDock.Themes;component/AGA/VendorInfo.xaml", UriKind.Relative));

        /// <summary>
        /// Its order is the order callers see when enumerating. ApplyTheme compares themes by
        /// reference, so only these exact instances pass its check while AvailableThemes still
        /// holds this array.
        /// </summary>
        public static IEnumerable<Theme> MyThemes = new[] { AGA, AgaTst, IXSATO, IxsatoAu, IxsatoBeLx, IxsatoCz, IxsatoEs, IxsatoFi, IxsatoHu, IxsatoNL, IxsatoPL, IxsatoPr, IxsatoTr, IxsatoUk, IxsatoUS, IxsatoExternal, ITX, CONTELOS, PSS, MFTECNICA, Reseller, AGAProgramFiles };
        #endregion

        #region Theme Resources
        /// <summary>
        /// Maps each owner (the Application or a control) to the dictionary last merged into its
        /// resources, so the next apply can remove exactly that one.
        /// </summary>
        private static readonly IDictionary<DispatcherObject, ResourceDictionary> CurrentThemes = new Dictionary<DispatcherObject, ResourceDictionary>();
        /// <summary>
        /// Cache keyed by Theme.Name. A null result from a failed cast is cached as well.
        /// </summary>
        private static readonly IDictionary<string, ResourceDictionary> LoadedThemes = new Dictionary<string, ResourceDictionary>();
        #endregion

        private static Theme _selectedTheme = AGA;
        public static Theme SelectedTheme
        {
            get
            {
                return _selectedTheme;
            }
            set
            {
                _selectedTheme = value;
            }
        }

        /// <summary>
        /// Loads on first use, then comes from the cache. A null SelectedTheme throws inside
        /// LoadTheme, and the catching getters below turn that into their defaults.
        /// </summary>
        private static ResourceDictionary SelectedThemeResources => LoadTheme(SelectedTheme);

        public static string VendorLogo
        {
            get
            {
                return GetVendorLogo();
            }
        }

        public static string GetVendorLogo()
        {
            string result = "";
            try
            {
                // A missing key gives null from the dictionary indexer, so ToString throws and the
                // method returns "".
                result = SelectedThemeResources["LogoResourceName"].ToString();
            }
            catch { }
            return result;
        }

        public static string GetValue(string key)
        {
            try
            {
                // Missing keys and null values become string.Empty through the null-conditional
                // operator. Only exceptions, such as a failed load, reach the catch.
                return SelectedThemeResources[key]?.ToString() ?? string.Empty;
            }
            catch { }
            return "";
        }

        public static string GetVendorValue()
        {
            string result;

            string fallbackValue = "AGA";
            try
            {
                // A missing Vendor key makes ToString throw, and the catch returns "AGA". A
                // present but blank value also becomes "AGA", so the result is never empty.
                string resourceValue = SelectedThemeResources["Vendor"].ToString();

                result = string.IsNullOrWhiteSpace(resourceValue) ? fallbackValue : resourceValue;
            }
            catch
            {
                return fallbackValue;
            }
            return result;
        }

        /// <summary>
        /// Returns the value of the "VendorSuiteName" resource if defined in the VendorInfo.xaml,
        /// otherwise returns the default "T4R Suite".
        /// Enables vendors to brand their suite without affecting the default.
        /// </summary>
        public static string GetVendorSuiteName()
        {
            string result = "T4R Suite";
            try
            {
                // The Contains check keeps a missing key from throwing, and blank values leave the
                // default in place.
                if (SelectedThemeResources.Contains("VendorSuiteName"))
                {
                    string value = SelectedThemeResources["VendorSuiteName"].ToString();
                    if (!string.IsNullOrWhiteSpace(value))
                        result = value;
                }
            }
            catch { }
            return result;
        }

        public static string GetSupportRequestUrl()
        {
            string result = "";
            try
            {
                // GetValue already catches its own exceptions. The blank check below is what
                // routes missing or empty values to the fixed constant.
                result = GetValue("SupportRequest");
            }
            catch { }

            if (string.IsNullOrWhiteSpace(result))
                result = AppStoreSourceConstants.SupportRequestUrl;

            return result;
        }

        public static string GetContentURL()
        {
            string result = "";
            try
            {
                result = SelectedThemeResources["ContentTabURL"]?.ToString();

                // The fallback is assigned only inside the try. If loading the theme throws first,
                // the method returns "" rather than the fallback.
                if (string.IsNullOrWhiteSpace(result))
                    result = "http://appstore.vendor.example/2014/Content/ContentTab.xml";
            }
            catch { }
            return result;
        }

        internal static string GetGettingStartedLink()
        {
            string result = "";
            try
            {
                result = SelectedThemeResources["GettingStartedURL"]?.ToString();

                if (string.IsNullOrWhiteSpace(result))
                    result = "http://www.reseller.example/";
            }
            catch { }
            return result;
        }

        internal static string GetXPATH()
        {
            string result = "";
            try
            {
                result = SelectedThemeResources["RssNewsFeedXPATH"]?.ToString();

                if (string.IsNullOrWhiteSpace(result))
                    result = "//item";
            }
            catch { }
            return result;
        }

        public static int GetValueInt(string key)
        {
            // GetValue returns "" for a missing key, and int.Parse then throws FormatException.
            // Nothing here catches it, so callers get the exception.
            return int.Parse(GetValue(key));
        }

        public static bool GetValueBoolean(string key)
        {
            try
            {
                // bool.Parse accepts "True" or "false" in any letter case, with surrounding
                // whitespace. Other text, a missing key or a failed load gives false.
                return bool.Parse(SelectedThemeResources[key].ToString());
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Settable from outside. Because All returns true on an empty sequence, a null or empty
        /// value makes ApplyTheme reject every theme.
        /// </summary>
        public static IEnumerable<Theme> AvailableThemes { get; set; } = MyThemes;

        public static void ApplyTheme(Theme theme)
        {
            try
            {
                // The ArgumentException thrown here is caught by the catch below, so an unknown
                // theme leaves the application's resources unchanged without any signal to the
                // caller.
                if ((AvailableThemes ?? Enumerable.Empty<Theme>()).All(x => x != theme))
                    throw new ArgumentException("Unknown theme!");
                
                ApplyThemeImpl(Application.Current, Application.Current.Resources, theme);
            }
            catch { }
        }

        public static void ApplyTheme(FrameworkElement control, Theme theme)
        {
            // Unlike the application overload, this one lets ArgumentException, and any failure
            // while applying, reach the caller.
            if ((AvailableThemes ?? Enumerable.Empty<Theme>()).All(x => x != theme))
                throw new ArgumentException("Unknown theme!");
            ApplyThemeImpl(control, control.Resources, theme);
        }

        private static void ApplyThemeImpl(DispatcherObject owner, ResourceDictionary resources, Theme theme)
        {
            ResourceDictionary currentResource;
            // Removing before adding keeps at most one theme dictionary merged per owner. Without
            // it, each switch would stack another dictionary, and the later ones would win on
            // duplicate keys.
            if (CurrentThemes.TryGetValue(owner, out currentResource))
            {
                resources.MergedDictionaries.Remove(currentResource);
            }

            // A null theme or Uri still removes the previous dictionary, so the owner is left
            // without a theme dictionary merged.
            if (theme != null && theme.Uri != null)
            {
                ResourceDictionary themeResource = LoadTheme(theme);
                if (themeResource != null)
                {
                    resources.MergedDictionaries.Add(themeResource);
                    // Recorded only when a dictionary was actually added, so the next call removes
                    // what is really merged.
                    CurrentThemes[owner] = themeResource;
                }
            }
        }

        private static ResourceDictionary LoadTheme(Theme theme)
        {
            // Lookup is by Name, not by Uri. Two themes sharing a Uri but differing in Name are
            // loaded and cached separately.
            if (LoadedThemes.ContainsKey(theme.Name))
            {
                return LoadedThemes[theme.Name];
            }
            // The as cast yields null when the XAML root is not a ResourceDictionary. That null is
            // cached, so later calls return it without loading again.
            ResourceDictionary resource = Application.LoadComponent(theme.Uri) as ResourceDictionary;
            LoadedThemes.Add(theme.Name, resource);

            return resource;
        }

        internal static void ApplyCurrentTheme(FrameworkElement control)
        {
        }
    }
}
