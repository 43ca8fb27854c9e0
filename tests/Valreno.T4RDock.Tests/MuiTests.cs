/*
 * Checks that MuiHelper and TranslateExtension return the translation for the current UI culture.
 * They fall back to the supplied default text when no translation exists, and to the key itself
 * when there is no default.
 */
using System.Globalization;
using System.Threading;
using Valreno.T4RDock.Mui;
using Xunit;

namespace Valreno.T4RDock.Tests
{
    public class MuiTests
    {
        [Fact]
        public void TextIsTranslatedForTheUiLanguageAndDefaultsWhereNoTranslationIs()
        {
            // The UI culture is per thread and is restored in finally, so a failed assert cannot
            // leak "de-DE" into later tests.
            var previous = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal("Der Aktivierungsschlüssel hat nicht das richtige Format", MuiHelper.TranslateText("messageActivationKeyWrongFormat", "Activation key is not in the correct format"));
                Assert.Equal("See FAQ", MuiHelper.TranslateText("labelSeeFaqForMorInfo", "See FAQ"));
                // The postfix and upper-casing are applied to the translated text: "Error:"
                // becomes "FEHLER: ".
                Assert.Equal("FEHLER: ", new TranslateExtension("labelErrorMessage", "Error:") { Postfix = " ", ToUpper = true }.ProvideValue(null));
                // With no default given, the unknown key itself comes back, followed by the
                // postfix.
                Assert.Equal("labelUnknown!", new TranslateExtension { Key = "labelUnknown", Postfix = "!" }.ProvideValue(null));

                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                // The test expects no French entry for this key, so the default text is returned.
                Assert.Equal("Error:", MuiHelper.TranslateText("labelErrorMessage", "Error:"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }
    }
}
