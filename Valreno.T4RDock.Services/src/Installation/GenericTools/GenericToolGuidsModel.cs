/*
 * Pairs a Revit version string with its package and component GUIDs.
 */
namespace Valreno.T4RDock.Services.Installation.GenericTools;

public class GenericToolGuidsModel
{
    public string RevitVersion { get; set; }
    public string PackageGuid { get; set; }
    public string ComponentGuid { get; set; }
}
