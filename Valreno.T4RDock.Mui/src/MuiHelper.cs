/*
 * Looks up localized text by key through Ac.Mui.Localization, falling back to the given default,
 * for this library's own assembly.
 */
using System.Reflection;

namespace Valreno.T4RDock.Mui
{
    public class MuiHelper
    {
        public static string TranslateText(string key, string defaultValue)
        {
            return Ac.Mui.Localization.GetString(Assembly.GetExecutingAssembly(), key, defaultValue, null, false, false);
        }
    }
}
