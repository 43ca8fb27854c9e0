using System.Collections.Generic;

namespace Valreno.T4RDock.Services.Installation.GenericTools.Profiles;

public class GenericToolProfileIxsatoExternalApp2 : GenericToolsProfileBase
{
    private static List<GenericToolGuidsModel> _guidList = new List<GenericToolGuidsModel>();

    public GenericToolProfileIxsatoExternalApp2(string revitVersion) : base(revitVersion, GetGuidList())
    {
        InitializeData();
    }
    
    private void InitializeData()
    {
        this.AppGuid = "b6b5bb4a-4c09-43be-9d7b-ee4bdd895aff";
        this.Copyright = "Ixsato Systems CZ s.r.o.";
        this.AddinName = "Tools4BimDock.IxsatoExternalApp2.addin";
        this.LicenseNameTranslationKey = "labelValrizoLicense";
        this.RestartAfterInstallRequired = true;
    }

    /// <summary>
    /// Clearing first keeps the list at five entries across repeated constructions. The method runs
    /// before the base constructor because its result is a base-constructor argument.
    /// </summary>
    private static List<GenericToolGuidsModel> GetGuidList()
    {
        _guidList.Clear();
        _guidList.Add(new() { RevitVersion = "2020", PackageGuid = "26d2efe9-82bc-454a-bd7a-52fd0667f0c9", ComponentGuid = "27162858-45be-4343-9f11-20ec63353e73" });
        _guidList.Add(new() { RevitVersion = "2021", PackageGuid = "edf7cf5f-5596-4105-ae14-f40e113527c0", ComponentGuid = "fa7f964f-e3a4-4417-b38c-31528a47f32b" });
        _guidList.Add(new() { RevitVersion = "2022", PackageGuid = "d2fb6c0e-e43e-46d5-9a55-23d1cea5d8f0", ComponentGuid = "e518afe1-1bab-4203-b9ac-ba758037a7c5" });
        _guidList.Add(new() { RevitVersion = "2023", PackageGuid = "7e9cdc6e-66e6-4eb0-a1c0-bfe89b4371c6", ComponentGuid = "3e70eb70-0674-49f1-88fb-81e04199d09f" });
        _guidList.Add(new() { RevitVersion = "2024", PackageGuid = "5aa061f2-41ed-49fd-8234-c793f58fecd3", ComponentGuid = "6c2e7cb4-d72e-44b1-8d5d-a30e74e65cbc" });
        return _guidList;
    }
}
