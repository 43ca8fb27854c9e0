/*
 * Reads and writes string values under the current user's registry key for installed tools.
 */
using System.Linq;
using Microsoft.Win32;
using Valreno.MsiAppInstaller;

namespace Valreno.T4RDock.Services.Utils;

public static class RegistryUtils
{
    public static RegistryKey GetInstalledToolsRegistryKey()
    {
        // CreateSubKey opens the key for writing and creates it if it is missing. The caller gets
        // an open key to dispose.
        return Registry.CurrentUser.CreateSubKey(@"Software\PELRELIA\" + AppInstallConstants.FolderDockTools + @"\InstalledTools");
    }

    public static string RetrieveRegisterValue(RegistryKey key, string name)
    {
        // A null key or a missing value gives null.
        return key?.GetValue(name)?.ToString();
    }

    public static void CreateUpdateValueKey(RegistryKey key, string name, string value)
    {
        key.SetValue(name, value);
    }

    public static string TransformGuidToHexBasedString(string guid)
    {
        // Writes each char's code as at least two lowercase hex digits. For example, "a1" gives
        // "6131", and null gives an empty string.
        return string.Concat((guid ?? string.Empty).Select(c => ((int)c).ToString("x2")));
    }
}
