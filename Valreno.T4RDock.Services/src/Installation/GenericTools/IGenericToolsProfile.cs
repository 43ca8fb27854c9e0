/*
 * Settable properties shared by every tool profile and by the provider, so matched values can be
 * copied across.
 */
namespace Valreno.T4RDock.Services.Installation.GenericTools;

public interface IGenericToolsProfile
{
    string AppGuid { get; set; }
    string PackageGuid { get; set; }
    string ComponentGuid { get; set; }
    string Copyright { get; set; }
    string AddinName { get; set; }
    string LicenseNameTranslationKey { get; set; }
    bool RestartAfterInstallRequired { get; set; }
}
