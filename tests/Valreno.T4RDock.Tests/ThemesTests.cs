/*
 * Checks the themes assembly and ConfigAppDomain. The compiled WPF resources must hold a
 * vendorinfo.baml for every listed vendor, containing the vendor key. The test also checks the
 * product guid map address. ConfigAppDomain must keep values between calls and replace empty input
 * with fixed defaults.
 */
using System.Collections;
using System.Linq;
using System.Resources;
using System.Text;
using Valreno.T4RDock.Themes;
using Xunit;

namespace Valreno.T4RDock.Tests
{
    public class ThemesTests
    {
        [Fact]
        public void EveryThemeHasItsCompiledVendorInfoHoldingTheVendorKey()
        {
            // Each vendor key must have its own theme folder in the resources.
            string[] vendors = { "AGA", "AgaTst", "IXSATO", "IxsatoAu", "IxsatoBeLx", "IxsatoCz", "IxsatoEs", "IxsatoFi", "IxsatoHu", "IxsatoNL", "IxsatoPL", "IxsatoPr", "IxsatoTr", "IxsatoUk", "IxsatoUS", "IxsatoExternal", "ITX", "CONTELOS", "PSS", "MFTECNICA", "Reseller" };
            var assembly = typeof(Theme).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Valreno.T4RDock.Themes.g.resources")))
            {
                // Maps each resource name to its stream, so each vendor is looked up directly; a
                // missing theme fails with KeyNotFoundException.
                var bamls = reader.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);
                foreach (string vendor in vendors)
                {
                    // Resource names are lower case, so "IxsatoUS" is looked up as
                    // "ixsatous/vendorinfo.baml".
                    var baml = (System.IO.Stream)bamls[vendor.ToLower() + "/vendorinfo.baml"];
                    var bytes = new byte[baml.Length];
                    baml.Read(bytes, 0, bytes.Length);
                    // The BAML is binary, but the strings it holds are plain enough to search
                    // after a UTF-8 decode; the vendor key is matched in its original case.
                    string text = Encoding.UTF8.GetString(bytes);
                    Assert.Contains("Vendor", text);
                    Assert.Contains(vendor, text);
                }
            }
        }

        [Fact]
        public void ProductGuidMapAddressIsTheVendorApis()
        {
            Assert.Equal("https://api.dock.vendor.example/public/common/guidmap", AppStoreSourceConstants.GetProductGuidMapUrl());
        }

        [Fact]
        public void DockSettingsAreKeptInTheProcessWithDefaultsForEmptyInput()
        {
            ConfigAppDomain.SetDesiredLanguage("de");
            Assert.Equal("de", ConfigAppDomain.GetDesiredLanguage("fr"));
            // A blank language gives "en", not the "fr" the caller passed as default.
            ConfigAppDomain.SetDesiredLanguage(" ");
            Assert.Equal("en", ConfigAppDomain.GetDesiredLanguage("fr"));

            ConfigAppDomain.SetSmartDockVendorPanelName("ITX Dock");
            Assert.Equal("ITX Dock", ConfigAppDomain.GetValue(ConfigAppDomain.SmartDockVendorPanelNameDomainKey, null));
            ConfigAppDomain.SetSmartDockVendorPanelName(null);
            // Null resets the panel name to "Partner Dock".
            Assert.Equal("Partner Dock", ConfigAppDomain.GetValue(ConfigAppDomain.SmartDockVendorPanelNameDomainKey, null));

            ConfigAppDomain.SetDockVendorDomainValue("ITX");
            Assert.Equal("ITX", ConfigAppDomain.GetValue(ConfigAppDomain.SmartDockVendorDomainKey, null));
            ConfigAppDomain.SetDockVendorDomainValue("");
            // An empty vendor value falls back to "AGA".
            Assert.Equal("AGA", ConfigAppDomain.GetValue(ConfigAppDomain.SmartDockVendorDomainKey, null));

            // A key that was never set returns the caller's default.
            Assert.Equal("none", ConfigAppDomain.GetValue("SmartDockUnsetKey", "none"));
        }
    }
}
