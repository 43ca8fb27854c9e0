/*
 * Describes one extracted app as a generic tool and writes the two files its installation uses.
 * IsToolGeneric matches the app's AppGuid against the fixed profiles and, on a hit, copies that
 * profile's GUIDs, addin name, license key and restart flag into this object. SetAddinDllData
 * supplies the class and assembly names. CreateDtxFile writes an XML package description from all
 * these fields, and CreateAppIdTxtFile writes the component GUID. Both writers read state set by
 * the earlier calls, so calling them first leaves those values empty.
 */
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Services.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valreno.T4RDock.Services.Installation.GenericTools;

public class GenericToolsProvider : IGenericToolsProfile
{
    /// <summary>
    /// Set by the constructor; these feed the titles, names and version fields written by
    /// CreateDtxFile.
    /// </summary>
    private string _appShortName;
    private string _appName;
    private string _revitVersion;

    private string _dllFullPath;

    private string _className;
    private string _assemblyName;

    public string AppGuid { get; set; }
    public string PackageGuid { get; set; }
    public string ComponentGuid { get; set; }
    public string Copyright { get; set; }
    public string AddinName { get; set; }
    public string LicenseNameTranslationKey { get; set; }
    public bool RestartAfterInstallRequired { get; set; }

    /// <summary>
    /// Derives both names from an .addin path. For C:\Tools\Foo.addin the assembly name is Foo.dll
    /// and the class name is Foo, taken from the original path. Replace acts on every occurrence of
    /// .addin in the string, not only the extension.
    /// </summary>
    public void SetAddinDllData(string dllFullPath)
    {
        _dllFullPath = dllFullPath.Replace(".addin", ".dll");
        _assemblyName = Path.GetFileName(_dllFullPath);
        _className = Path.GetFileNameWithoutExtension(dllFullPath);
    }

    public GenericToolsProvider(AppModel extractedApp)
    {
        _appShortName = extractedApp.AppShortName;
        _appName = extractedApp.Name;
        _revitVersion = extractedApp.RevitVersion;
        AppGuid = extractedApp.Guid;
    }

    public GenericToolsProvider(string appShortName, string name, string revitVersion, string guid)
    {
        _appShortName = appShortName;
        _appName = name;
        _revitVersion = revitVersion;
        AppGuid = guid;
    }

    public List<IGenericToolsProfile> GetToolsList()
    {
        GenericToolsProfilesProvider provider = new GenericToolsProfilesProvider(_revitVersion);
        return provider.GetGenericToolsData();
    }

    /// <summary>
    /// Returns true when some profile shares this AppGuid. An exception is logged, and the method
    /// then returns whatever isGeneric held, which is false if the match check itself threw.
    /// </summary>
    public bool IsToolGeneric()
    {
        bool isGeneric = false;
        try
        {
            isGeneric = GetToolsList().Any(x => x.AppGuid == this.AppGuid);
            if (isGeneric)
            {
                IGenericToolsProfile tool = GetToolsList().FirstOrDefault(x => x.AppGuid == this.AppGuid);
                this.AppGuid = tool.AppGuid;
                this.ComponentGuid = tool.ComponentGuid;
                this.PackageGuid = tool.PackageGuid;
                this.AddinName = tool.AddinName;
                this.RestartAfterInstallRequired = tool.RestartAfterInstallRequired;
                this.LicenseNameTranslationKey = tool.LicenseNameTranslationKey;
            }

            return isGeneric;
        }
        catch (Exception ex)
        {
            LoggerInternal.WriteLine("ErrId:ad89f036-504f-4bb3-89c8-96edab7c0591\nUnexpected error occurred", ex);
        }

        return isGeneric;
    }

    /// <summary>
    /// Writes Package.dtx into the given folder. File.Create first creates or empties the file, so
    /// the appending StreamWriter writes into an empty file. Null fields, such as the class and
    /// assembly names before SetAddinDllData, are written as empty attribute values.
    /// </summary>
    public void CreateDtxFile(string path)
    {
        string fileName = "Package.dtx";
        string fullFilePath = Path.Combine(path, fileName);
        File.Create(fullFilePath).Close();
        if (File.Exists(fullFilePath))
        {
            using StreamWriter file = new StreamWriter(fullFilePath, true);
            file.WriteLine("<?xml version=\"1.0\"?>");
            file.WriteLine("<Package Title=\"" + _appShortName + "\" VersionMinor=\"15\" VersionBuild=\"11026\">");
            // VersionMajor drops the first two characters of the version, so 2024 becomes 24; a
            // version shorter than two characters makes Substring throw.
            file.WriteLine("  <Definition Id=\"" + PackageGuid + "\" Owner=\"PELRELIA\" Solution=\"Tools 4 Revit\" Name=\"" + _appName + "\" VersionMajor=\"" + _revitVersion.Substring(2) + "\" />");
            file.WriteLine("  <Parameters>");
            file.WriteLine("    <Parameter Key=\"ContactSupportEmail\" Value=\"support@vendor.example\" />");
            file.WriteLine("    <Parameter Key=\"CopyrightLabel\" Value=\"" + Copyright + "\" />");
            file.WriteLine("    <Parameter Key=\"ContactResellersUrl\" Value=\"www.vendor.example\" />");
            file.WriteLine("    <Parameter Key=\"tools4RevitLogo\" Value=\"False\" />");
            file.WriteLine("    <Parameter Key=\"ContactWebUrl\" Value=\"www.vendor.example\" />");
            file.WriteLine("    <Parameter Key=\"LogoFileName\" Value=\"\" />");
            file.WriteLine("    <Parameter Key=\"RegistrationEmail\" Value=\"activate@vendor.example\" />");
            file.WriteLine("    <Parameter Key=\"ContactEmail\" Value=\"info@vendor.example\" />");
            file.WriteLine("  </Parameters>");
            file.WriteLine("  <Components>");
            file.WriteLine("    <Component Title=\"" + _appShortName + "\" VersionMinor=\"15\" VersionBuild=\"11026\">");
            file.WriteLine("      <Definition Id=\"" + ComponentGuid + "\" Name=\"" + _appName + "\" VersionMajor=\"" + _revitVersion.Substring(2) + "\" />");
            file.WriteLine("      <Parameters>");
            file.WriteLine("        <Parameter Key=\"RibbonTabName\" Value=\"Not In Use\" />");
            file.WriteLine("        <Parameter Key=\"AppShortName\" Value=\"" + _appShortName + "\" />");
            file.WriteLine("        <Parameter Key=\"AppGuid\" Value=\"" + AppGuid + "\" />");
            file.WriteLine("        <Parameter Key=\"DocableMenuClass\" Value=\"\" />");
            file.WriteLine("        <Parameter Key=\"ClassName\" Value=\"" + _className + "\" />");
            file.WriteLine("        <Parameter Key=\"Assembly\" Value=\"" + _assemblyName + "\" />");
            file.WriteLine("        <Parameter Key=\"DocableIcon\" Value=\"\" />");
            // Status joins Release directly with the full version, giving Release2024 for 2024.
            file.WriteLine("        <Parameter Key=\"Status\" Value=\"Release" + _revitVersion + "\" />");
            file.WriteLine("      </Parameters>");
            file.WriteLine("    </Component>");
            file.WriteLine("  </Components>");
            file.WriteLine("</Package>");
        }
    }


    /// <summary>
    /// Creates or empties AppId.txt in the folder and writes ComponentGuid followed by a line
    /// break. Writing string.Empty adds nothing, and a null ComponentGuid leaves only the line
    /// break.
    /// </summary>
    public void CreateAppIdTxtFile(string path)
    {
        string fileName = "AppId.txt";
        string fullFilePath = Path.Combine(path, fileName);
        File.Create(fullFilePath).Close();
        if (File.Exists(fullFilePath))
        {
            using StreamWriter file = new StreamWriter(fullFilePath, true);
            {
                file.Write(string.Empty);
                file.WriteLine(ComponentGuid);
            }
        }
    }
}
