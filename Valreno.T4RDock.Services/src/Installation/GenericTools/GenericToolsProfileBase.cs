/*
 * Base for the fixed tool profiles. Derived classes hand their per-version GUID table to the
 * constructor, which picks the package and component GUIDs before the derived constructor body
 * sets the other properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace Valreno.T4RDock.Services.Installation.GenericTools;

public class GenericToolsProfileBase : IGenericToolsProfile
{
    public string AppGuid { get; set; }
    public string PackageGuid { get; set; }
    public string ComponentGuid { get; set; }
    public string Copyright { get; set; }
    public string AddinName { get; set; }
    public string LicenseNameTranslationKey { get; set; }
    public bool RestartAfterInstallRequired { get; set; }
    private List<GenericToolGuidsModel> _guidList = new List<GenericToolGuidsModel>();

    public GenericToolsProfileBase(string revitVersion, List<GenericToolGuidsModel> guidList)
    {
        SetGuidsForCurrentRevitVersion(revitVersion, guidList);
    }

    public void SetGuidsForCurrentRevitVersion(string revitVersion, List<GenericToolGuidsModel> guidList)
    {
        GenericToolGuidsModel guidModel = guidList.FirstOrDefault(x => x.RevitVersion == revitVersion);
        // Matching uses exact string equality and takes the first hit; with no match both GUIDs
        // stay null.
        if (guidModel != null)
        {
            this.PackageGuid = guidModel.PackageGuid;
            this.ComponentGuid = guidModel.ComponentGuid;
        }
    }
}
