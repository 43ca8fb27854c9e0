/*
 * Keeps a per-version file of deactivated license keys under the common application data folder.
 * Keys are stored back to back with dashes removed. Reading cuts the text into 25-character keys
 * and restores the dashes, adding appends to the text, and removing deletes by string replacement.
 */
using Valreno.MsiAppInstaller;
using Valreno.T4RDock.Services.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valreno.T4RDock.Services.Utils;

public static class DeactivationUtils
{
    private static readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PELRELIA", AppInstallConstants.FolderDockTools, AppInstallConstants.CurrentRevitVersion, $"{AppInstallConstants.CurrentRevitVersion}.dat");

    public static List<string> GetDeactivatedLicensesKeys()
    {
        List<string> list = new();
        try
        {
            if (!File.Exists(path))
            {
                return list;
            }

            string licensesKeys = File.ReadAllText(path);
            if (string.IsNullOrEmpty(licensesKeys))
            {
                return list;
            }

            // Text whose length is not a multiple of 25 is rejected as a whole: the error is
            // logged and an empty list is returned. A 50-character text yields two keys shaped
            // like ABCDE-FGHIJ-KLMNO-PQRST-UVWXY.
            if (licensesKeys.Length % 25 == 0)
            {
                foreach (string item in SplitStringToGroups(licensesKeys, 25))
                {
                    string key = string.Join("-", SplitStringToGroups(item, 5));
                    list.Add(key);
                }
            }
            else
            {
                LoggerInternal.WriteLine("ErrId:96f46ac0-34e4-4ce1-82a9-65a0da391a77\nError in creating Deactivated licenses list");
            }
        }
        catch (Exception exception)
        {
            LoggerInternal.WriteLine("ErrId:6a2688ab-ebad-41e4-8c87-908bae32e85e\nError when creating Deactivated licenses list", exception);
        }

        return list;
    }

    private static IEnumerable<string> SplitStringToGroups(string str, int chunkSize)
    {
        // Integer division drops any tail shorter than chunkSize; a 12-character string with size
        // 5 yields two chunks.
        return Enumerable.Range(0, str.Length / chunkSize).Select(i => str.Substring(i * chunkSize, chunkSize));
    }

    /// <summary>
    /// Creates the file if it is absent and appends the undashed key, so a key already present is
    /// added again. File.Create throws if the version folder does not exist.
    /// </summary>
    public static void AddLicenseKeyToFile(string licenseKey)
    {
        if (!File.Exists(path))
        {
            File.Create(path).Close();
        }

        string existingText = File.ReadAllText(path);
        string data = existingText + licenseKey.Replace("-", "");
        if (File.Exists(path))
        {
            File.WriteAllText(path, data);
        }
    }

    public static void RemoveLicenseKeyFromFile(string licenseKey)
    {
        if (!File.Exists(path))
        {
            return;
        }

        string existingText = File.ReadAllText(path);
        if (File.Exists(path))
        {
            // Replace removes every occurrence of the undashed key, not only the first.
            File.WriteAllText(path, existingText.Replace(licenseKey.Replace("-", ""), string.Empty));
        }
    }
}
