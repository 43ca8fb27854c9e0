using System.Collections.Generic;

namespace Valreno.T4RDock.Services.Installation.GenericTools.Profiles;

public class GenericToolProfileValrizoT4RBronzeSilverSuite : GenericToolsProfileBase
{
    private static List<GenericToolGuidsModel> _guidList = new List<GenericToolGuidsModel>();
    public GenericToolProfileValrizoT4RBronzeSilverSuite(string revitVersion) : base(revitVersion, GetGuidList())
    {
        InitializeData();
    }

    private void InitializeData()
    {
        this.AppGuid = "06e0ca9d-18ed-43e8-9eb7-db1a3110dd8a";
        this.Copyright = "Copyright © 2022 Ixsato Systems CZ s.r.o.";
        this.AddinName = "RevitTools.addin";
        this.LicenseNameTranslationKey = "labelValrizoLicense";
        this.RestartAfterInstallRequired = true;
        }

    /// <summary>
    /// Runs before the base constructor, as its argument. Clearing keeps exactly these five entries
    /// after repeated constructions.
    /// </summary>
    private static List<GenericToolGuidsModel> GetGuidList()
    {
        _guidList.Clear();
        _guidList.Add(new() { RevitVersion = "2020", PackageGuid = "f90c1a64-d3eb-4c44-94ea-8ea2e3ee5a20", ComponentGuid = "232d3bfb-3da4-4e58-9f69-65d5edf95a22" });
        _guidList.Add(new() { RevitVersion = "2021", PackageGuid = "54c3f5a0-d78e-4265-94be-c800a9be9158", ComponentGuid = "847c3886-d337-41f4-a695-f28a2f39fd37" });
        _guidList.Add(new() { RevitVersion = "2022", PackageGuid = "a13c7e52-c701-4648-89b7-b447cb17ca45", ComponentGuid = "714b748d-b0b1-45af-86da-71540400c430" });
        _guidList.Add(new() { RevitVersion = "2023", PackageGuid = "882b6168-410a-4a90-8a51-4e205d6f137a", ComponentGuid = "26e42c35-b402-42b6-8665-7cf3738ed5d2" });
        _guidList.Add(new() { RevitVersion = "2024", PackageGuid = "bb9b468e-dfe4-4cc3-b70b-113b2b408e1f", ComponentGuid = "41bffcf6-6bbb-416e-a5f6-37750910f8df" });
        return _guidList;
    }
}
