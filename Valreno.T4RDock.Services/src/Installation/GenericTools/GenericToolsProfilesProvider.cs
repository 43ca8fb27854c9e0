/*
 * Builds a new list of the three known tool profiles, each constructed for the Revit version given
 * at construction, so every call returns fresh instances with GUIDs chosen for that version.
 */
using Valreno.T4RDock.Services.Installation.GenericTools.Profiles;
using System.Collections.Generic;

namespace Valreno.T4RDock.Services.Installation.GenericTools;

public class GenericToolsProfilesProvider
{
    private string _revitVersion;

    public GenericToolsProfilesProvider(string revitVersion)
    {
        _revitVersion = revitVersion;
    }

    public List<IGenericToolsProfile> GetGenericToolsData()
    {
        return new List<IGenericToolsProfile>
        {
            new GenericToolProfileIxsatoExternalApp2(_revitVersion),
            new GenericToolProfileValrizoT4RBronzeSilverSuite(_revitVersion),
            new GenericToolProfilePelvodorIcs(_revitVersion),
        };
    }
}
